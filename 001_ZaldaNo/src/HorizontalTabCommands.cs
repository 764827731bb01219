/*
 * Builds the horizontal tab-stop command: 0x1B 0x44, then the stop columns as single bytes, then a
 * 0x00 terminator. Null or empty input sends just 0x1B 0x44 0x00, an empty stop list. The three
 * writing methods share this shape and differ only in how many stops they keep, while Reset and
 * None append nothing. ConvertPositionsToBytes turns the caller's integers into the stop bytes.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    internal class HorizontalTabCommands
    {
        /// <summary>
        /// Stop limits passed to ConvertPositionsToBytes. Stops past the limit are dropped after
        /// sorting, so the lowest columns are the ones kept.
        /// </summary>
        private const int MaxPositionsStandard = 16;
        private const int MaxPositionsExtended = 32;
        private const int MaxPositionsLegacy = 32;

        public static void WriteHorizontalTabs(List<byte> commandsList, int[] positions)
        {
            switch (positions)
            {
                case null:
                case { Length: 0 }:
                    commandsList.AddRange(new byte[] {0x1B, 0x44, 0x00});
                    return;

                default:
                {
                    // This conversion only decides whether the header is written. The stop bytes
                    // are produced again after the switch from the same arguments, so both results
                    // match.
                    var result = ConvertPositionsToBytes(positions, MaxPositionsStandard);
                    if (result.Length != 0)
                    {
                        commandsList.AddRange(new byte[] {0x1B, 0x44});
                        break;
                    }

                    return;
                }
            }

            // Example: {0, 300, 8, 8, 4} becomes 01 04 08 FF, so the full command is 1B 44 01 04
            // 08 FF 00.
            commandsList.AddRange(ConvertPositionsToBytes(positions, MaxPositionsStandard));
            commandsList.AddRange(new byte[] {0x00});
        }

        public static void WriteHorizontalTabsReset(List<byte> commandsList, int[] positions)
        {
        }

        public static void WriteHorizontalTabsExtended(List<byte> commandsList, int[] positions)
        {
            switch (positions)
            {
                case null:
                case { Length: 0 }:
                    commandsList.AddRange(new byte[] {0x1B, 0x44, 0x00});
                    return;

                default:
                {
                    var result = ConvertPositionsToBytes(positions, MaxPositionsExtended);
                    if (result.Length != 0)
                    {
                        commandsList.AddRange(new byte[] {0x1B, 0x44});
                        break;
                    }

                    return;
                }
            }

            commandsList.AddRange(ConvertPositionsToBytes(positions, MaxPositionsExtended));
            commandsList.AddRange(new byte[] {0x00});
        }

        public static void WriteHorizontalTabsNone(List<byte> commandsList, int[] positions)
        {
        }

        public static void WriteHorizontalTabsLegacy(List<byte> commandsList, int[] positions)
        {
            switch (positions)
            {
                case null:
                case { Length: 0 }:
                    commandsList.AddRange(new byte[] {0x1B, 0x44, 0x00});
                    return;

                default:
                {
                    var result = ConvertPositionsToBytes(positions, MaxPositionsLegacy);
                    if (result.Length != 0)
                    {
                        commandsList.AddRange(new byte[] {0x1B, 0x44});
                        break;
                    }

                    return;
                }
            }

            commandsList.AddRange(ConvertPositionsToBytes(positions, MaxPositionsLegacy));
            commandsList.AddRange(new byte[] {0x00});
        }

        /// <summary>
        /// Each value is clamped to 1..255 so it fits one byte. Duplicates are then removed through
        /// a HashSet, the rest is sorted ascending, and only the first validNumberOfPositions are
        /// kept. Input order and repeated values therefore never change the output.
        /// </summary>
        private static byte[] ConvertPositionsToBytes(int[] positionsSrc, int validNumberOfPositions)
        {
            var list = new List<int>();
            foreach (var i in positionsSrc)
            {
                if (i < 1)
                {
                    list.Add(1);
                }
                else if (i > 255)
                {
                    list.Add(255);
                }
                else
                {
                    list.Add(i);
                }
            }

            // Eliminate duplicate
            var dest = new List<int>(new HashSet<int>(list));

            // sort ascending
            dest.Sort();

            // With 20 distinct positions and a limit of 16, GetRange keeps the 16 smallest. At or
            // under the limit, the sorted list is used whole.
            var result = new List<int>();

            // Up to validNumberOfPositions
            if (dest.Count > validNumberOfPositions)
            {
                result = dest.GetRange(0, validNumberOfPositions);
            }
            else
            {
                result = dest;
            }

            byte[] bytes = new byte[result.Count];
            for (var i = 0; i < bytes.Length; i++)
            {
                // The cast loses nothing because every value was clamped to 1..255 above.
                bytes[i] = (byte) result[i];
            }

            return bytes;
        }
    }
}
