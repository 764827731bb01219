/*
 * Appends a four-byte printable-area command to a list the caller owns. SendSelection, SendChoice,
 * SendOption, SendSetting and SendVariant all route to WriteArea, so each emits the same bytes for
 * the same type, and no state is kept between calls.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    /// <summary>
    /// Printable area command to Printer
    /// </summary>
    internal class TypeCommands
    {
        public static void SendSelection(List<byte> commandsList, PrintableArea type)
        {
            WriteArea(commandsList, type);
        }

        public static void SendChoice(List<byte> commandsList, PrintableArea type)
        {
            WriteArea(commandsList, type);
        }

        public static void SendOption(List<byte> commandsList, PrintableArea type)
        {
            WriteArea(commandsList, type);
        }

        public static void SendSetting(List<byte> commandsList, PrintableArea type)
        {
            WriteArea(commandsList, type);
        }

        public static void SendReserved(List<byte> commandsList, PrintableArea type)
        {
        }

        public static void SendVariant(List<byte> commandsList, PrintableArea type)
        {
            WriteArea(commandsList, type);
        }

        /// <summary>
        /// Set printable area
        /// </summary>
        /// <param name="commandsList">SendCommand</param>
        /// <param name="type">Area type</param>
        private static void WriteArea(List<byte> commandsList, PrintableArea type)
        {
            // Type1 to Type4 send 0x01 to 0x04 as the last byte; any other value, including an
            // out-of-range enum cast, falls to default and sends 0x00, so this method never throws
            // for an unknown type.
            switch (type)
            {
                case PrintableArea.Type1:
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, 0x41, 0x01 });
                    return;

                case PrintableArea.Type2:
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, 0x41, 0x02 });
                    return;

                case PrintableArea.Type3:
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, 0x41, 0x03 });
                    return;

                case PrintableArea.Type4:
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, 0x41, 0x04 });
                    return;

                default:
                    commandsList.AddRange(new byte[] { 0x1b, 0x1e, 0x41, 0x00 });
                    return;
            }
        }
    }
}
