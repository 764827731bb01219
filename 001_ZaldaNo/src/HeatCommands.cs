/*
 * Appends byte commands that drive pulses on peripheral channels to a list the caller owns,
 * turning a time argument into clamped byte values; each method works on its own and sends nothing
 * itself.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    /// <summary>
    /// Pulse command to Printer
    /// </summary>
    internal class HeatCommands
    {
        public static void SetHeatingTime(List<byte> commandsList, PeripheralChannel channel, int time)
        {
            // time is divided by 10 and then clamped to 1 through 127, e.g. 500 gives 50, 5 gives
            // 1 and 2000 gives 127.
            time = time / 10;

            if (time < 1)
            {
                time = 1;
            }

            if (time > 127)
            {
                time = 127;
            }

            // Each channel maps to one trailing byte; a channel other than No1 or No2 throws
            // KeyNotFoundException.
            var channelPulse = new Dictionary<PeripheralChannel, byte>()
            {
                {PeripheralChannel.No1, 0x07},
                {PeripheralChannel.No2, 0x1A},
            };

            commandsList.AddRange(new byte[]{0x1B, 0x07, (byte)time, (byte)time});
            commandsList.AddRange(new byte[] { channelPulse[channel] });
        }

        public static void SetDirection(List<byte> commandsList, PeripheralChannel channel, int time)
        {
            var channelPulse = new Dictionary<PeripheralChannel, char>()
            {
                {PeripheralChannel.No1, '1'},
                {PeripheralChannel.No2, '2'},
            };

            // The channel is written as an ASCII digit, '1' or '2', and not as a raw number.
            commandsList.AddRange(new byte[] { 0x1b, 0x2a, 0x72, 0x44, (byte)channelPulse[channel], 0x00 });
        }

        public static void SendPulse(List<byte> commandsList, PeripheralChannel channel, int time)
        {
            // time is halved and then clamped to 1 through 255, e.g. 100 gives 50 and 1 gives 1;
            // the result fills both timing bytes.
            time = time / 2;

            if (time < 1)
            {
                time = 1;
            }

            if (time > 255)
            {
                time = 255;
            }

            var channelPulse = new Dictionary<PeripheralChannel, char>()
            {
                {PeripheralChannel.No1, '0'},
                {PeripheralChannel.No2, '1'},
            };

            commandsList.AddRange(new byte[] { 0x1b, 0x70, (byte)channelPulse[channel], (byte)time, (byte)time });
        }

        public static void SendReserved(List<byte> commandsList, PeripheralChannel channel, int time)
        {
        }
    }
}
