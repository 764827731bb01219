/*
 * Static helpers that append a position as a 16-bit little-endian pair, low byte then high byte.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    class PositionCommands
    {
        public static void SetHorizontalPosition(List<byte> commandsList, int position)
        {
            // For 300, nL = 44 and nH = 1, since 1 × 256 + 44 = 300; values from 0 to 65535 split
            // exactly into the two bytes.
            byte nL = (byte)(position % 256);
            byte nH = (byte)(position / 256);
            
            commandsList.AddRange(new List<byte> { 27, 29, 80, 52, nL, nH });

        }
        public static void Reserved(List<byte> commandsList, int position)
        {
        }

        /// <summary>
        /// Same split, after the two-byte prefix 29, 36 instead of the four-byte one.
        /// </summary>
        public static void SetAbsolutePosition(List<byte> commandsList, int position)
        {
            byte nL = (byte)(position % 256);
            byte nH = (byte)(position / 256);

            commandsList.AddRange(new List<byte> { 29, 36, nL, nH });
        }

        public static void Reserved2(List<byte> commandsList, int position)
        {
        }
    }
}
