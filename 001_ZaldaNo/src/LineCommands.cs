/*
 * Static helpers that append line feeds and small numeric line commands to a caller's list.
 */
using System;
using System.Collections.Generic;

namespace ZaldaNo
{
    class LineCommands
    {
        public static void LineFeed(List<byte> commandsList)
        {
            commandsList.AddRange(new List<byte> { 10 });
        }

        public static void Reserved(List<byte> commandsList)
        {
        }

        public static void CarriageReturnLineFeed(List<byte> commandsList)
        {
            commandsList.AddRange(new List<byte> { 10 }); // LineFeed
        }

        /// <summary>
        /// Negative values become 0, and 0 returns without appending anything; 1 to 127 are sent as
        /// given after 27, 97, and larger values as 127.
        /// </summary>
        public static void SetJustification(List<byte> commandsList, int line)
        {
            line = Math.Max(line, 0);

            if (line == 0) {
                return;
            }

            if (line > 127) {
                line = 127;
            }

            commandsList.AddRange(new List<byte> { 27, 97, (byte)line });
        }

        public static void Reserved2(List<byte> commandsList, int line)
        {
        }

        /// <summary>
        /// Unlike SetJustification, 0 is still emitted: the count is clamped to 0..255 and sent
        /// after 27, 100, so -5 sends 0 and 300 sends 255.
        /// </summary>
        public static void FeedLines(List<byte> commandsList, int line)
        {
            line = Math.Max(line, 0);

            if (line > 255)
            {
                line = 255;
            }

            commandsList.AddRange(new List<byte> { 27, 100, (byte)line });
        }
    }
}
