/*
 * Static helpers that append height and combined width/height byte commands to a caller's list.
 * Every method clamps its inputs to a fixed range and subtracts one, so the smallest accepted
 * value is sent as 0. Two encodings appear: a zero-based byte after a two-byte prefix, or one byte
 * packing width in the high nibble and height in the low nibble.
 */
using System;
using System.Collections.Generic;

namespace ZaldaNo
{
    class HeightCommands
    {
        /// <summary>
        /// Height is clamped to 1..6 and sent as 0..5 after 27, 104.
        /// </summary>
        public static void SetHeight(List<byte> commandsList, int height)
        {

            height = Math.Max(height, 1);
            height = Math.Min(height, 6);

            height--;
            commandsList.AddRange(new List<byte> { 27, 104, (byte)height});
        }

        public static void Reserved(List<byte> commandsList, int height)
        {
        }

        /// <summary>
        /// Packs a fixed width index of 0 into the high nibble and the zero-based height into the
        /// low nibble: height 3 gives (0 &lt;&lt; 4) | 2 = 2, and anything above 8 is sent as 7.
        /// </summary>
        public static void SetCharacterHeight(List<byte> commandsList, int height)
        {
            int minHeight = 1;
            height = Math.Max(height, minHeight);

            int maxHeight = 8;
            height = Math.Min(height, maxHeight);

            minHeight -= 1;
            height--;

            byte n = (byte)((minHeight << 4) | height);
            commandsList.AddRange(new List<byte> { 29, 33, n});

        }

        /// <summary>
        /// Accepts only 1 or 2, sent as 0 or 1 with the same prefix as SetHeight.
        /// </summary>
        public static void SetHeightAlternate(List<byte> commandsList, int height)
        {

            height = Math.Max(height, 1);
            height = Math.Min(height, 2);
            height--;
            commandsList.AddRange(new List<byte> { 27, 104, (byte)height });


        }
    }

    class WidthHeightCommands
    {
        /// <summary>
        /// Emits two separate commands, width first and then height, each clamped to 1..6 and sent
        /// zero-based.
        /// </summary>
        public static void SetWidthAndHeight(List<byte> commandsList, int width, int height)
        {
            width = Math.Max(width, 1);
            width = Math.Min(width, 6);

            height = Math.Max(height, 1);
            height = Math.Min(height, 6);

            width--;
            commandsList.AddRange(new List<byte> { 27, 87, (byte)width});

            height--;
            commandsList.AddRange(new List<byte> { 27, 104, (byte)height});

        }

        public static void Reserved(List<byte> commandsList, int width, int height)
        {
        }

        /// <summary>
        /// Width 8 and height 2 pack to (7 &lt;&lt; 4) | 1 = 0x71; the 1..8 clamp keeps each index
        /// within one nibble.
        /// </summary>
        public static void SetBarcodeSize(List<byte> commandsList, int width, int height)
        {
            width = Math.Max(width, 1);
            width = Math.Min(width, 8);

            height = Math.Max(height, 1);
            height = Math.Min(height, 8);

            width--;
            height--;

            byte n = (byte)((width << 4) | height);
            commandsList.AddRange(new List<byte> { 29, 33, n});
        }

        public static void SetSimpleSize(List<byte> commandsList, int width, int height)
        {
            width = Math.Max(width, 1);
            width = Math.Min(width, 2);

            height = Math.Max(height, 1);
            height = Math.Min(height, 2);

            width--;
            height--;

            commandsList.AddRange(new List<byte> { 27, 87, (byte)width });
            commandsList.AddRange(new List<byte> { 27, 104, (byte)height });
            // A third command, 27, 120, follows: it carries 1 when height was clamped to 1 and 0
            // when it was 2.
            if (height == 0)
            {
                byte n = 0x01;
                commandsList.AddRange(new List<byte> { 27, 120, n });
            }
            else
            {
                byte n = 0x00;
                commandsList.AddRange(new List<byte> { 27, 120, n });
            }
        }
    }
}
