/*
 * Static helpers that append size-related byte commands to a caller's list, each first clamping
 * its count to 1..255. The LogoSize value becomes parameter bytes through small lookup tables
 * rebuilt on every call: ASCII digits '0' to '3' for the two size-prefixed commands, or separate
 * width and height multipliers for the scale command.
 */
using System;
using System.Collections.Generic;

namespace ZaldaNo
{
    class FontSizeCommands
    {
        /// <summary>
        /// Emits 27, 28, 112, then the clamped number as one raw byte, then the size digit;
        /// DoubleHeight with number 3 gives 27, 28, 112, 3, 50.
        /// </summary>
        public static void SetCharacterSizeWithNumber(List<byte> commandsList, LogoSize size, int number)
        {

            // The clamp keeps number in 1..255.
            number = Math.Max(number, 1);
            number = Math.Min(number, 255);

            Dictionary<LogoSize, char> fontSizeDictionary = new Dictionary<LogoSize, char>
            {
                { LogoSize.Normal, '0' },
                { LogoSize.DoubleWidth, '1' },
                { LogoSize.DoubleHeight, '2' },
                { LogoSize.DoubleWidthDoubleHeight, '3' }
            };

            commandsList.AddRange(new List<byte> { 27, 28, 112, (byte)number, (byte)fontSizeDictionary[size] });
        }

        /// <summary>
        /// Unlike the other size commands, the clamped number is encoded as two printable bytes
        /// rather than one raw byte.
        /// </summary>
        public static void SetCharacterScale(List<byte> commandsList, LogoSize size, int number)
        {

            number = Math.Max(number, 1);
            number = Math.Min(number, 255);
            Dictionary<LogoSize, byte> wParameter = new Dictionary<LogoSize, byte>
            {
                { LogoSize.Normal, 1 },
                { LogoSize.DoubleWidth, 2 },
                { LogoSize.DoubleHeight, 1 },
                { LogoSize.DoubleWidthDoubleHeight, 2 }
            };

            Dictionary<LogoSize, byte> hParameter = new Dictionary<LogoSize, byte>
            {
                { LogoSize.Normal, 1 },
                { LogoSize.DoubleWidth, 1 },
                { LogoSize.DoubleHeight, 2 },
                { LogoSize.DoubleWidthDoubleHeight, 2 }
            };

            if (number > 255) {
                number = 255;
            }

            byte n1, n2;

            // Below 100 the two bytes are ASCII decimal digits, so 42 gives 52, 50. From 100 up,
            // number minus 100 is split base 95 with offset 32: 255 becomes 155, so n1 = 32 + 1 =
            // 33 and n2 = 32 + 60 = 92.
            if (number < 100) {
                n1 = (byte)(48 + number / 10);
                n2 = (byte)(48 + number % 10);
            } else {
                number -= 100;
                n1 = (byte)(32 + number / 95);
                n2 = (byte)(32 + number % 95);
            }

            // Double-width variants select a width multiplier of 2 and double-height variants a
            // height multiplier of 2; every other case sends 1.
            commandsList.AddRange(new List<byte> { 27, 29, 40, 76, 0x06, 0x00, 48, 69, n1, n2, wParameter[size], hParameter[size] });
        }

        public static void Reserved(List<byte> commandsList, LogoSize size, int number)
        {
        }

        /// <summary>
        /// Produces the same bytes as SetCharacterSizeWithNumber without the leading 27.
        /// </summary>
        public static void SetCharacterSize(List<byte> commandsList, LogoSize size, int number)
        {

            number = Math.Max(number, 1);
            number = Math.Min(number, 255);

            Dictionary<LogoSize, char> fontSizeDictionary = new Dictionary<LogoSize, char>
            {
                { LogoSize.Normal, '0' },
                { LogoSize.DoubleWidth, '1' },
                { LogoSize.DoubleHeight, '2' },
                { LogoSize.DoubleWidthDoubleHeight, '3' }
            };

            commandsList.AddRange(new List<byte> { 28, 112, (byte)number, (byte)fontSizeDictionary[size] });
        }

        public static void FeedLinesWithNewLine(List<byte> commandsList, LogoSize size, int number)
        {

            number = Math.Max(number, 1);
            number = Math.Min(number, 255);
            // The decrement maps 1..255 to 0..254, so a request of 3 sends 2, and byte 0x0A always
            // follows.
            number--;
            commandsList.AddRange(new List<byte> { 27, 102, (byte)number, 0x0A });
        }
    }
}
