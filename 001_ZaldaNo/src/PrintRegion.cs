/*
 * PrintRegion holds an x, y, width and height set at construction, and PrintRegionCommands turns
 * one region plus an ImageRotation into a block of byte commands. Each method appends three
 * commands in order: a lead-in, a direction byte looked up from the rotation, and the region as
 * four 16-bit little-endian values in the order X, Y, Width, Height. The two methods differ only
 * in their prefixes, a four-byte 27, 29, 80 form or a shorter form starting with 27.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    internal sealed class PrintRegion : PageModeRegionBase
    {
        int x;
        int y;
        int width;
        int height;

        /// <summary>
        /// Arguments are stored as given, with no range check.
        /// </summary>
        public PrintRegion(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        // Readonly Properties - These values are available as Int32 getters.
        internal int Width { get { return this.width; } private set { this.width = value; } }
        /// <summary>
        /// The private setters mean only code inside this class can change the values after
        /// construction.
        /// </summary>
        internal int Height { get { return this.height; } private set { this.height = value; } }
        internal int X { get { return this.x; } private set { this.x = value; } }
        internal int Y { get { return this.y; } private set { this.y = value; } }
    }

    class PrintRegionCommands
    {
        public static void SetRotatedPrintRegion(List<byte> commandsList, PrintRegion printRegion, ImageRotation rotation)
        {
            // Maps Normal, Left90, Rotate180 and Right90 to ASCII '0' to '3' (48 to 51); any other
            // rotation makes the indexer throw before anything is appended.
            Dictionary<ImageRotation, char> invertRoateDictionary = new Dictionary<ImageRotation, char>
            {
                { ImageRotation.Normal, '0' },
                { ImageRotation.Left90, '1' },
                { ImageRotation.Rotate180, '2' },
                { ImageRotation.Right90, '3' }
            };

            commandsList.AddRange(new List<byte> { 27, 29, 80, 48 });
            commandsList.AddRange(new List<byte> { 27, 29, 80, 50, (byte)invertRoateDictionary[rotation] });  // Page Mode Print Direction
            // Each value becomes low byte then high byte: X 100, Y 0, Width 576, Height 300 give
            // 100, 0, 0, 0, 64, 2, 44, 1, since 576 = 2 × 256 + 64 and 300 = 1 × 256 + 44.
            commandsList.AddRange(new List<byte> { 27, 29, 80, 51, (byte)(printRegion.X % 256), (byte)(printRegion.X / 256),
                                                    (byte)(printRegion.Y % 256), (byte)(printRegion.Y / 256),
                                                    (byte)(printRegion.Width % 256), (byte)(printRegion.Width / 256),
                                                    (byte)(printRegion.Height % 256), (byte)(printRegion.Height / 256)});
        }

        public static void Reserved(List<byte> commandsList, PrintRegion printRegion, ImageRotation rotation)
        {
        }

        public static void SetPrintRegion(List<byte> commandsList, PrintRegion printRegion, ImageRotation rotation)
        {
            Dictionary<ImageRotation, char> invertRoateDictionary = new Dictionary<ImageRotation, char>
            {
                { ImageRotation.Normal, '0' },
                { ImageRotation.Left90, '1' },
                { ImageRotation.Rotate180, '2' },
                { ImageRotation.Right90, '3' }
            };

            // Same three-step order and region encoding as SetRotatedPrintRegion, with the
            // two-byte prefixes 27, 76, then 27, 84, then 27, 87.
            commandsList.AddRange(new List<byte> { 27, 76});
            commandsList.AddRange(new List<byte> { 27, 84, (byte)invertRoateDictionary[rotation] }); // Page Mode Print Direction
            commandsList.AddRange(new List<byte> { 27, 87, (byte)(printRegion.X % 256), (byte)(printRegion.X / 256),
                                                    (byte)(printRegion.Y % 256), (byte)(printRegion.Y / 256),
                                                    (byte)(printRegion.Width % 256), (byte)(printRegion.Width / 256),
                                                    (byte)(printRegion.Height % 256), (byte)(printRegion.Height / 256)});
        }

        public static void Reserved2(List<byte> commandsList, PrintRegion printRegion, ImageRotation rotation)
        {
        }
    }
}
