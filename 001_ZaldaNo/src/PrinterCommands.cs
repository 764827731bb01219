/*
 * Builds printer command bytes by appending fixed escape sequences (each starting 0x1b, 0x1e) to a
 * caller-owned List<byte>, picking each sequence by a BlackMarkType value. The methods keep no
 * state and only add to the end of the list, so the order of calls sets the order of bytes sent.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    class PrinterCommands
    {
        public static void AppendSensorMode(List<byte> commandsList, BlackMarkType type)
        {
            switch (type)
            {
                case BlackMarkType.Valid:
                    // The mode digit goes out as an ASCII character ('1' is 0x31), unlike the raw
                    // 0x01 value byte used by AppendPrintMode.
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, (byte)'m', (byte)'1' });
                    break;
                case BlackMarkType.ValidWithDetection:
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, (byte)'m', (byte)'2' });
                    break;
                // Any type not matched above, including Invalid, falls back to the '0' sequence.
                default:
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, (byte)'m', (byte)'0' });
                    break;
            }
        }

        public static void AppendPrintMode(List<byte> commandsList, BlackMarkType type)
        {
            switch (type)
            {
                case BlackMarkType.Valid:
                    // Two sequences go out per type: a 'z' command with a raw value byte, then an
                    // 'm' command carrying the same value plus a trailing 0x00.
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, (byte)'z', 0x01 });
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, (byte)'m', 0x01, 0x00 });
                    break;
                case BlackMarkType.ValidWithDetection:
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, (byte)'z', 0x02 });
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, (byte)'m', 0x02, 0x00 });
                    break;
                case BlackMarkType.Invalid:
                // Invalid and unmatched values share this branch, so both send 0x00 as the value.
                default:
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, (byte)'z', 0x00 });
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, (byte)'m', 0x00, 0x00 });
                    break;
            }
        }

        public static void AppendIdleCommand(List<byte> commandsList, BlackMarkType type)
        {
        }

        /// <summary>
        /// Emits exactly the same bytes as AppendSensorMode for every type.
        /// </summary>
        public static void AppendDetectionMode(List<byte> commandsList, BlackMarkType type)
        {
            switch (type)
            {
                case BlackMarkType.Valid:
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, (byte)'m', (byte)'1' });
                    break;
                case BlackMarkType.ValidWithDetection:
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, (byte)'m', (byte)'2' });
                    break;
                default:
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, (byte)'m', (byte)'0' });
                    break;
            }
        }

        public static void AppendStandbyCommand(List<byte> commandsList, BlackMarkType type)
        {
        }
    }
}
