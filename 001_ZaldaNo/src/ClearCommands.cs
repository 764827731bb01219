/*
 * Static helpers that append fixed byte sequences to a caller-supplied list: ResetPrinterSettings
 * adds the four bytes 27, 29, 80, 55, and FormFeed adds the single byte 12.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    class ClearCommands
    {
        public static void ResetPrinterSettings(List<byte> commandsList)
        {
            commandsList.AddRange(new List<byte> { 27, 29, 80, 55 });
        }

        public static void Reserved(List<byte> commandsList)
        {
        }

        public static void FormFeed(List<byte> commandsList)
        {
            commandsList.AddRange(new List<byte> { 12 });
        }

        public static void Reserved2(List<byte> commandsList)
        {
        }
    }
}
