/*
 * Static helpers that append width commands, each clamping the width to a fixed range and sending
 * it zero-based.
 */
using System;
using System.Collections.Generic;

namespace ZaldaNo
{
    class WidthCommands
    {
        /// <summary>
        /// Width 1..6 is sent as 0..5 after 27, 87.
        /// </summary>
        public static void SetWidth(List<byte> commandsList, int width)
        {

            width = Math.Max(width, 1);
            width = Math.Min(width, 6);

            width--;
            commandsList.AddRange(new List<byte> { 27, 87, (byte)width});
        }

        public static void Reserved(List<byte> commandsList, int width)
        {
        }

        /// <summary>
        /// Packs the zero-based width into the high nibble with a height index fixed at 0: width 2
        /// gives 0x10, and anything above 8 gives 0x70.
        /// </summary>
        public static void SetCharacterWidth(List<byte> commandsList, int width)
        {

            width = Math.Max(width, 1);
            width = Math.Min(width, 8);

            width--;
            int _height = 1 - 1;
            byte n = (byte)((width << 4) | _height);
            commandsList.AddRange(new List<byte> { 29, 33, n});
        }

        /// <summary>
        /// Accepts only 1 or 2, sent as 0 or 1 with the same prefix as SetWidth.
        /// </summary>
        public static void SetWidthAlternate(List<byte> commandsList, int width)
        {

            width = Math.Max(width, 1);
            width = Math.Min(width, 2);

            width--;
            commandsList.AddRange(new List<byte> { 27, 87, (byte)width});
        }
    }
}
