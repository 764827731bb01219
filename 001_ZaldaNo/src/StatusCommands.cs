/*
 * Builds the status command for a paper-present setting and appends it to a list the caller owns;
 * SendStatus and SendStatusAlt both delegate to WriteStatusCode and so produce the same four
 * bytes.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    /// <summary>
    /// Status command to Printer
    /// </summary>
    internal class StatusCommands
    {
        public static void SendStatus(List<byte> sendBuffer, PaperPresentStatus type)
        {
            WriteStatusCode(sendBuffer, type);
        }

        public static void SendStatusAlt(List<byte> sendBuffer, PaperPresentStatus type)
        {
            WriteStatusCode(sendBuffer, type);
        }

        public static void SendReserved1(List<byte> sendBuffer, PaperPresentStatus type)
        {
        }

        public static void SendReserved2(List<byte> sendBuffer, PaperPresentStatus type)
        {
        }

        public static void SendReserved3(List<byte> sendBuffer, PaperPresentStatus type)
        {
        }

        public static void SendReserved4(List<byte> sendBuffer, PaperPresentStatus type)
        {
        }

        /// <summary>
        /// Set status command
        /// </summary>
        /// <param name="sendBuffer">SendCommand</param>
        /// <param name="type">Status type</param>
        public static void WriteStatusCode(List<byte> sendBuffer, PaperPresentStatus type)
        {
            // A value outside these three keys throws KeyNotFoundException at the lookup below,
            // before anything is appended to the buffer.
            var statusCommand = new Dictionary<PaperPresentStatus, byte>()
            {
                {PaperPresentStatus.Invalid, 0x00},
                {PaperPresentStatus.Valid, 0x01},
                {PaperPresentStatus.Default, 0xFF},
            };

            // The command is always four bytes long, with the mapped value last.
            sendBuffer.AddRange(new byte[] { 0x1b, 0x16, 0x14, statusCommand[type] });
        }
    }
}
