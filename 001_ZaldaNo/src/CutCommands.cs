/*
 * Appends paper-cut sequences for a CommandAction to a byte list that the caller owns, in three
 * alternative encodings plus a line-feed helper. Each method only appends, so its bytes land after
 * any text already queued, and none of them sends anything.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    internal class CutCommands
    {
        public static void CutWithEscD(List<byte> commandsList, CommandAction action)
        {
            Dictionary<CommandAction, char> typelist = new Dictionary<CommandAction, char>() {
                {CommandAction.FullCut, '0'},
                {CommandAction.PartialCut, '1'},
                {CommandAction.FullCutWithFeed, '2'},
                {CommandAction.PartialCutWithFeed, '3'} };
            // Starts with a line feed (0x0A), then ESC 'd', then the action as an ASCII digit:
            // PartialCutWithFeed gives '3', so 0A 1B 64 33 is appended. An action outside the four
            // keys throws KeyNotFoundException before anything is added.
            commandsList.AddRange(new byte[] { 0x0A, 0x1B, (byte)'d', (byte)typelist[action] });
        }

        public static void CutWithEscStar(List<byte> commandsList, CommandAction action)
        {
            // The parameter is written as ASCII digits ended by a 0x00 byte, so PartialCut appends
            // "12" as two bytes. An action outside the four cases appends nothing in either
            // switch, yet the two ESC 0x0C sequences after the switches are still added.
            switch (action)
            {
                case CommandAction.FullCut: commandsList.AddRange(new byte[] { 0x1B, 0x2A, (byte)'r', (byte)'e', (byte)'8', 0x00 }); break;
                case CommandAction.PartialCut: commandsList.AddRange(new byte[] { 0x1B, 0x2A, (byte)'r', (byte)'e', (byte)'1', (byte)'2', 0x00 }); break;
                case CommandAction.FullCutWithFeed: commandsList.AddRange(new byte[] { 0x1B, 0x2A, (byte)'r', (byte)'e', (byte)'9', 0x00 }); break;
                case CommandAction.PartialCutWithFeed: commandsList.AddRange(new byte[] { 0x1B, 0x2A, (byte)'r', (byte)'e', (byte)'1', (byte)'3', 0x00 }); break;
            }
            commandsList.AddRange(new byte[] { 0x1B, 0x0C, 0x19 });
            // Repeats the first switch with 'F' in place of 'e', using the same digit strings.
            switch (action)
            {
                case CommandAction.FullCut: commandsList.AddRange(new byte[] { 0x1B, 0x2A, (byte)'r', (byte)'F', (byte)'8', 0x00 }); break;
                case CommandAction.PartialCut: commandsList.AddRange(new byte[] { 0x1B, 0x2A, (byte)'r', (byte)'F', (byte)'1', (byte)'2', 0x00 }); break;
                case CommandAction.FullCutWithFeed: commandsList.AddRange(new byte[] { 0x1B, 0x2A, (byte)'r', (byte)'F', (byte)'9', 0x00 }); break;
                case CommandAction.PartialCutWithFeed: commandsList.AddRange(new byte[] { 0x1B, 0x2A, (byte)'r', (byte)'F', (byte)'1', (byte)'3', 0x00 }); break;
            }
            commandsList.AddRange(new byte[] { 0x1B, 0x0C, 0x00 });
        }

        public static void CutWithGsV(List<byte> commandsList, CommandAction action)
        {
            Dictionary<CommandAction, char> typelist = new Dictionary<CommandAction, char>() {
                {CommandAction.FullCut, '0'},
                {CommandAction.PartialCut, '1'},
                {CommandAction.FullCutWithFeed, 'A'},
                {CommandAction.PartialCutWithFeed, 'B'} };
            // Example: FullCutWithFeed maps to 'A', so 0A 1D 56 41 00 is appended; 0x1D is the
            // group separator code and 'V' is 0x56.
            commandsList.AddRange(new byte[] { 0x0A, 0x1D, (byte)'V', (byte)typelist[action], 0x00 });
        }

        public static void FeedBeforeCut(List<byte> commandsList, CommandAction action)
        {
            // Actions with feed get four line feeds and every other value, including unlisted
            // ones, gets one; the ESC 'z' ESC 'y' pair (0x7A, 0x79) follows in both cases.
            switch (action)
            {
                case CommandAction.FullCutWithFeed:
                case CommandAction.PartialCutWithFeed:
                    {
                        commandsList.AddRange(new byte[] { 0x0A, 0x0A, 0x0A, 0x0A });
                        break;
                    }
                default:
                    {
                        commandsList.AddRange(new byte[] { 0x0A });
                        break;
                    }
            }

            commandsList.AddRange(new byte[] { 0x1B, 0x7A, 0x1B, 0x79 });
        }
    }
}
