/*
 * Appends fixed-format spacing commands after clamping the requested spacing to 0 through 7. Each
 * method derives x1 equal to the clamped value and y1 from doubling it, then writes short escape
 * sequences that end in those values.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    /// <summary>
    /// This command sets the specified language standard character spacing.
    /// The value of the argument is input in dot units along the print direction.
    /// </summary>
    internal class SpacingCommands
    {
        public static void SetStandardSpacing(List<byte> commandsList, int space)
        {
            // Out-of-range input is clamped rather than rejected: -3 becomes 0 and 12 becomes 7,
            // so every value byte stays small.
            if (space < 0)
            {
                space = 0;
            }
            if (space > 7)
            {
                space = 7;
            }
            long x1 = space;
            // For example, space 5 gives x1 = 5 and y1 = 10, and the last sequence reuses x1.
            long y1 = space * 2;

            commandsList.AddRange(new byte[] { 0x1B, 0x20, (byte)x1 });
            commandsList.AddRange(new byte[] { 0x1B, 0x73, 0, (byte)y1 });

            commandsList.AddRange(new byte[] { 0x1B, 0x74, 0, (byte)x1 });
        }

        public static void ClearSpacing(List<byte> commandsList, int space)
        {
        }

        public static void SetKanjiSpacing(List<byte> commandsList, int space)
        {
            if (space < 0)
            {
                space = 0;
            }
            if (space > 7)
            {
                space = 7;
            }

            long x1 = space;
            // Same derivation, but y1 goes into a sequence starting with 0x1C, and no third
            // sequence follows.
            long y1 = space * 2;


            commandsList.AddRange(new byte[] { 0x1B, 0x20, (byte)x1 });
            commandsList.AddRange(new byte[] { 0x1C, 0x53, 0, (byte)y1 });
        }

        public static void SetSpacingWithOffset(List<byte> commandsList, int space)
        {
            if (space < 0)
            {
                space = 0;
            }
            if (space > 7)
            {
                space = 7;
            }

            long x1 = space;
            // The offset variant adds 4. Space 3 gives y1 = 10, and the final byte is x1 / 2 with
            // integer division, which is 1.
            long y1 = 4 + (space * 2);

            commandsList.AddRange(new byte[] { 0x1B, 0x20, (byte)x1 });
            commandsList.AddRange(new byte[] { 0x1B, 0x73, 0, (byte)y1 });

            commandsList.AddRange(new byte[] { 0x1B, 0x74, 0, (byte)(x1 / 2) });
        }

    }
}
