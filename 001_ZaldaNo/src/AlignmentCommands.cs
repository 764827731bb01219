/*
 * Appends alignment escape sequences to a byte list that the caller owns, so several calls can
 * build one command buffer in order. Each method maps the requested position to an ASCII digit and
 * adds that digit after a fixed prefix.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    class AlignmentCommands
    {
        public static void SetAlignmentExtended(List<byte> commandsList, AlignmentPosition position)
        {
            // Maps each position to the digits '0' to '2'. A position that is not in this map
            // makes the indexer throw KeyNotFoundException.
            var Align = new Dictionary<AlignmentPosition, char>
            {
                {AlignmentPosition.Left, '0'},
                {AlignmentPosition.Center, '1'},
                {AlignmentPosition.Right, '2'}
            };

            // Adds four bytes, ESC, 0x1D, 'a' and then the digit. For example, Center adds 1B 1D
            // 61 31.
            commandsList.AddRange(new byte[] { 0x1b, 0x1d, 0x61, (byte)Align[position] });
        }

        public static void ClearAlignment(List<byte> commandsList, AlignmentPosition position)
        {
            
        }

        public static void SetAlignment(List<byte> commandsList, AlignmentPosition position)
        {
            var Align = new Dictionary<AlignmentPosition, char>
            {
                {AlignmentPosition.Left, '0'},
                {AlignmentPosition.Center, '1'},
                {AlignmentPosition.Right, '2'}
            };

            // This is the three-byte form with no 0x1D. For example, Right adds 1B 61 32.
            commandsList.AddRange(new byte[] { 0x1b, 0x61, (byte)Align[position] });
        }
    }
}
