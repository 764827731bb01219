/*
 * Static helpers that append a print-direction command whose last byte is ASCII '0' to '3', chosen
 * from an ImageRotation.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    class RotationCommands
    {
        public static void SetRotation(List<byte> commandsList, ImageRotation rotation)
        {
            // An ImageRotation outside the four listed keys makes the indexer throw
            // KeyNotFoundException before anything is appended.
            Dictionary<ImageRotation, char> invertRoateDictionary = new Dictionary<ImageRotation, char>
            {
                { ImageRotation.Normal, '0' },
                { ImageRotation.Left90, '1' },
                { ImageRotation.Rotate180, '2' },
                { ImageRotation.Right90, '3' }
            };

            // Uses the same four-byte prefix 27, 29, 80, 50 as the direction step of
            // PrintRegionCommands.SetRotatedPrintRegion; Rotate180 sends 50.
            commandsList.AddRange(new List<byte> { 27, 29, 80, 50, (byte)invertRoateDictionary[rotation] });  // Page Mode Print Direction
        }

        public static void Reserved(List<byte> commandsList, ImageRotation rotation)
        {
        }

        public static void SetRotationLegacy(List<byte> commandsList, ImageRotation rotation)
        {
            Dictionary<ImageRotation, char> invertRoateDictionary = new Dictionary<ImageRotation, char>
            {
                { ImageRotation.Normal, '0' },
                { ImageRotation.Left90, '1' },
                { ImageRotation.Rotate180, '2' },
                { ImageRotation.Right90, '3' }
            };

            // Uses the two-byte prefix 27, 84, the same as the direction step of
            // PrintRegionCommands.SetPrintRegion.
            commandsList.AddRange(new List<byte> { 27, 84, (byte)invertRoateDictionary[rotation] }); // Page Mode Print Direction
        }

        public static void Reserved2(List<byte> commandsList, ImageRotation rotation)
        {
        }
    }
}
