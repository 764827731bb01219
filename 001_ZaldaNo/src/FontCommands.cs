/*
 * Appends a font-selection command for FontStyle A or B to a byte list owned by the caller. Each
 * writing method looks the style up in its own two-entry table and sends a different form: 0x1B
 * 0x1E 0x46 plus a raw 0 or 1, 0x1B 0x4D plus the ASCII digit '0' or '1', or 0x1B plus a letter.
 * None and Skip append nothing.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    internal class FontCommands
    {
        public static void WriteFontSelectionByte(List<byte> commandsList, FontStyle type)
        {
            var lDictionary = new Dictionary<FontStyle, byte>
            {
                {FontStyle.A, 0},
                {FontStyle.B, 1},
            };

            commandsList.AddRange(new byte[] {0x1b, 0x1e, 0x46, lDictionary[type]});
        }

        public static void WriteFontSelectionNone(List<byte> commandsList, FontStyle type)
        {
        }

        public static void WriteFontSelectionDigit(List<byte> commandsList, FontStyle type)
        {
            var lDictionary = new Dictionary<FontStyle, char>
            {
                {FontStyle.A, '0'},
                {FontStyle.B, '1'},
            };

            commandsList.AddRange(new byte[] {0x1b, 0x4d, (byte) lDictionary[type]});
        }

        public static void WriteFontSelectionSkip(List<byte> commandsList, FontStyle type)
        {
        }

        public static void WriteFontSelectionLetter(List<byte> commandsList, FontStyle type)
        {
            var lDictionary = new Dictionary<FontStyle, char>
            {
                {FontStyle.A, 'M'},
                {FontStyle.B, 'P'},
            };

            // Example: FontStyle.B appends 0x1B 0x50, two bytes in all; a style missing from the
            // table throws KeyNotFoundException before anything is appended.
            commandsList.AddRange(new byte[] {0x1b, (byte) lDictionary[type]});
        }
    }
}
