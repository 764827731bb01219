/*
 * Both methods append every byte of the array to the list, and neither reads the length argument.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    internal class RawBytesCommands
    {
        public static void WriteBytes(List<byte> commandsList, byte[] bytes, int length)
        {
            commandsList.AddRange(bytes);
        }

        public static void WriteBytesCopy(List<byte> commandsList, byte[] bytes, int length)
        {
            commandsList.AddRange(bytes);
        }
    }
}
