/*
 * Writes the hold-print state command into a byte list owned by the caller. Cancel and Resume both
 * forward to WriteHoldPrintState, so the bytes depend only on the type argument and are the same
 * whichever of the two is called. None, Reserved, Stop and Idle append nothing.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    internal class HoldPrintCommands
    {
        public static void WriteHoldPrintCancel(List<byte> sendBuffer, HoldPrintType type)
        {
            WriteHoldPrintState(sendBuffer, type);
        }

        public static void WriteHoldPrintResume(List<byte> sendBuffer, HoldPrintType type)
        {
            WriteHoldPrintState(sendBuffer, type);
        }

        public static void WriteHoldPrintNone(List<byte> sendBuffer, HoldPrintType type)
        {
        }

        public static void WriteHoldPrintReserved(List<byte> sendBuffer, HoldPrintType type)
        {
        }

        public static void WriteHoldPrintStop(List<byte> sendBuffer, HoldPrintType type)
        {
        }

        public static void WriteHoldPrintIdle(List<byte> sendBuffer, HoldPrintType type)
        {
        }

        public static void WriteHoldPrintState(List<byte> sendBuffer, HoldPrintType type)
        {
            // A type other than Invalid, Valid or Default makes the indexer below throw
            // KeyNotFoundException, and nothing is appended.
            Dictionary<HoldPrintType, byte> dictionary = new Dictionary<HoldPrintType, byte>();
            dictionary.Add(HoldPrintType.Invalid, 0x00);
            dictionary.Add(HoldPrintType.Valid, 0x01);
            dictionary.Add(HoldPrintType.Default, 0xff);
            var byteList = dictionary;

            // Example: Valid appends 1B 16 13 01.
            sendBuffer.AddRange(new byte[4] {0x1B, 0x16, 0x13, byteList[type]});
        }
    }
}
