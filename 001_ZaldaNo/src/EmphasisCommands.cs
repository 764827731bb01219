/*
 * Appends emphasis on/off sequences to a byte list in two encodings: a two-byte legacy form, and a
 * three-byte form with an explicit parameter byte.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    internal class EmphasisCommands
    {
        public static void SetEmphasisLegacy(List<byte> commandsList, bool emphasis)
        {
            Dictionary<bool, char> typelist = new Dictionary<bool, char>() {
                {false, 'F'},
                {true, 'E'} };
            // True gives ESC 'E' and false gives ESC 'F'; no parameter byte follows.
            commandsList.AddRange(new byte[] { 0x1B, (byte)typelist[emphasis] });
        }

        public static void ClearEmphasis(List<byte> commandsList, bool emphasis)
        {
        }

        public static void SetEmphasis(List<byte> commandsList, bool emphasis)
        {
            Dictionary<bool, byte> typelist = new Dictionary<bool, byte>() {
                {false, 0x00},
                {true, 0x01} };
            // 0x45 is 'E', so true appends 1B 45 01 and false appends 1B 45 00.
            commandsList.AddRange(new byte[] { 0x1B, 0x45, typelist[emphasis] });
        }
    }
}
