/*
 * Appends printer setup sequences to a byte list that the caller owns: a plain initialize, an
 * initialize followed by further parameters, a block of ESC * r settings, and an end-raster
 * sequence.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    internal class InitCommands
    {
        public static void Initialize(List<byte> commandsList)
        {
            // ESC @ (0x40 is '@'); ResetPrinter appends exactly the same two bytes.
            commandsList.AddRange(new byte[] { 0x1B, 0x40 });
        }

        public static void ConfigureStandardMode(List<byte> commandsList)
        {
            // Three sequences in one array: ESC * r A, then ESC * r P with the text '0', then ESC
            // * r E with the text '1', and the last two each end with 0x00.
            commandsList.AddRange(new byte[] { 0x1B, 0x2A, 0x72, 0x41, 0x1B, 0x2A, 0x72, 0x50, 0x30, 0x00, 0x1B, 0x2A, 0x72, 0x45, 0x31, 0x00 });
        }

        public static void InitializeWithMotionUnits(List<byte> commandsList)
        {
            // Begins with the same ESC @ as Initialize, then GS P with two 0xB4 parameter bytes,
            // then FS C '1'.
            commandsList.AddRange(new byte[] { 0x1B, 0x40, 0x1D, 0x50, 0xB4, 0xB4, 0x1C, 0x43, 0x31 });
        }

        public static void ResetPrinter(List<byte> commandsList)
        {
            commandsList.AddRange(new byte[] { 0x1B, 0x40 });
        }
    }

    internal class RasterCommands2
    {
        public static void NoOperationFirst()
        {
        }

        public static void EndRasterMode(List<byte> commandsList)
        {
            // Appends ESC * r B, using the same ESC * r prefix as ConfigureStandardMode.
            commandsList.AddRange(new byte[] { 0x1B, 0x2A, 0x72, 0x42 });
        }

        public static void NoOperationSecond()
        {
        }
    }
}
