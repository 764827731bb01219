/*
 * Builds underline commands by mapping the flag to an ASCII digit character and appending it after
 * a two-byte prefix.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    internal class UnderlineCommands
    {
        /// <summary>
        /// The dictionary holds both bool keys, so the lookup cannot miss. false gives the
        /// character '0' (byte 0x30) and true gives '1' (byte 0x31).
        /// </summary>
        public static void AppendUnderlineBytes(List<byte> commandsList, bool underLine)
        {
            Dictionary<bool, char> underlineModes = new Dictionary<bool, char>();
            underlineModes.Add(false, '0');
            underlineModes.Add(true, '1');
            Dictionary<bool, char> modes = underlineModes;
            commandsList.AddRange(new byte[]{0x1b, 0x2d, (byte)modes[underLine]});
        }

        public static void AppendUnderline(List<byte> commandsList, bool underLine)
        {
        }

        /// <summary>
        /// Maps true to '2' instead of '1' and writes two three-byte sequences that differ only in
        /// their first byte, six bytes in all.
        /// </summary>
        public static void SetUnderline(List<byte> commandsList, bool underLine)
        {
            Dictionary<bool, char> underlineModes = new Dictionary<bool, char>();
            underlineModes.Add(false, '0');
            underlineModes.Add(true, '2');
            Dictionary<bool, char> modes = underlineModes;
            commandsList.AddRange(new byte[]{0x1b, 0x2d, (byte)modes[underLine]});
            commandsList.AddRange(new byte[]{0x1c, 0x2d, (byte)modes[underLine]});
        }

        /// <summary>
        /// Same '0'/'2' mapping as SetUnderline, but only the first three-byte sequence is written.
        /// </summary>
        public static void AppendUnderlineBytesAlt(List<byte> commandsList, bool underLine)
        {
            Dictionary<bool, char> underlineModes = new Dictionary<bool, char>();
            underlineModes.Add(false, '0');
            underlineModes.Add(true, '2');
            Dictionary<bool, char> modes = underlineModes;
            commandsList.AddRange(new byte[]{0x1b, 0x2d, (byte)modes[underLine]});
        }
    }
}
