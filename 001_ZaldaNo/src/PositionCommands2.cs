/*
 * Appends position escape sequences to a byte list that the caller owns. Each method clamps the
 * position to the range 0 to 1024 and writes it as a low byte followed by a high byte.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    class PositionCommands2
    {
        public static void SetHorizontalPosition(List<byte> commandsList, int position)
        {
            if (position < 0)
            {
                position = 0;
            }
            else if (position > 1024)
            {
                position = 1024;
            }

            // Splits the value into little-endian bytes. For example, 300 gives low 44 and high 1,
            // and the cap of 1024 gives 0 and 4.
            char low = (char)(position % 256);
            char high = (char)(position / 256);

            // Adds five bytes, 1B 1D 41, then the low byte and the high byte.
            commandsList.AddRange(new byte[] { 0x1b, 0x1d, 0x41, (byte)low, (byte)high });
        }

        public static void ResetPosition(List<byte> commandsList, int position)
        {
            
        }

        public static void SetAbsolutePosition(List<byte> commandsList, int position)
        {
            if (position < 0)
            {
                position = 0;
            }
            else if (position > 1024)
            {
                position = 1024;
            }

            char low = (char)(position % 256);
            char high = (char)(position / 256);

            // This is the four-byte form with no 0x1D: 1B 24, then the low byte and the high byte.
            commandsList.AddRange(new byte[] { 0x1b, 0x24, (byte)low, (byte)high });
        }
    }
}
