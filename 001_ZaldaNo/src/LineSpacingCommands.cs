/*
 * Static helpers that append line-spacing byte commands, either by snapping to one of two preset
 * spacings or by sending a clamped raw amount.
 */
using System;
using System.Collections.Generic;

namespace ZaldaNo
{
    class LineSpacingCommands
    {
        public static void SetLineSpacingMode(List<byte> commandsList, int lineSpace)
        {

            Dictionary<int, char> lineSpaceDictionary = new Dictionary<int, char>
            {
                { 24, '0' }, // 24/144 Inch
                { 32, '1' }  // 32/144 Inch
            };

            // Snapping first keeps the lookup on one of the table's two keys, so it cannot throw:
            // any value up to 24, negatives included, selects '0' (48), and anything above, such
            // as 25 or 100, selects '1' (49).
            if (lineSpace <= 24)
            {
                lineSpace = 24;
            }
            else
            {
                lineSpace = 32;
            }
            commandsList.AddRange(new List<byte> { 27, 122, (byte)lineSpaceDictionary[lineSpace] });
        }

        public static void Reserved(List<byte> commandsList, int lineSpace)
        {
        }

        /// <summary>
        /// Clamps to 0..127 and sends the value after 27, 51; SetDefaultLineSpacing produces the
        /// same bytes for the same input.
        /// </summary>
        public static void SetLineSpacing(List<byte> commandsList, int lineSpace)
        {
            lineSpace = Math.Max(lineSpace, 0);
            lineSpace = Math.Min(lineSpace, 127);

            commandsList.AddRange(new List<byte> { 27, 51, (byte)lineSpace });
        }

        public static void SetDefaultLineSpacing(List<byte> commandsList, int lineSpace)
        {
            lineSpace = Math.Max(lineSpace, 0);
            lineSpace = Math.Min(lineSpace, 127);

            commandsList.AddRange(new List<byte> { 27, 51, (byte)lineSpace });
        }

        /// <summary>
        /// Allows the full byte range 0..255 and uses the prefix 27, 121 instead.
        /// </summary>
        public static void SetExtendedLineSpacing(List<byte> commandsList, int lineSpace)
        {
            lineSpace = Math.Max(lineSpace, 0);
            lineSpace = Math.Min(lineSpace, 255);

            commandsList.AddRange(new List<byte> { 27, 121, (byte)lineSpace });
        }
    }
}
