/*
 * Appends buzzer control commands to a caller-supplied byte list for channel 1 or 2. Both
 * AppendBuzzerPattern and AppendBuzzerSequence clamp their inputs, scale the drive and delay times
 * down to single bytes, and add two 7-byte commands: the first carries the drive and delay values
 * and the second carries the repeat count. Each call works only on its arguments, so calls can be
 * made in any order and their output accumulates in the list.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    class BuzzerCommands
    {
        public static void AppendBuzzerPattern(List<byte> commandsList, SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
            // Channels map to the ASCII digits '1' and '2'; a channel missing from this map makes
            // the indexer in the AddRange calls throw KeyNotFoundException.
            Dictionary<SoundChannel, char> cmd = new Dictionary<SoundChannel, char>(){ {SoundChannel.No1, '1'},{SoundChannel.No2, '2'}};

            if (driveTime < 0)
            {
                driveTime = 0;
            }
            if (driveTime > 5100)
            {
                driveTime = 5100;
            }
            if (delayTime < 0)
            {
                delayTime = 0;
            }
            if (delayTime > 5100)
            {
                delayTime = 5100;
            }

            // Integer division by 20 turns the clamped 0–5100 range into 0–255, so the value fits
            // in one byte: 1000 becomes 50, 5100 becomes 255 and 30 truncates to 1.
            driveTime = driveTime / 20;
            delayTime = delayTime / 20;

            // The repeat count is kept within 1–20 and sent as a raw byte, not as an ASCII digit.
            if (repeat < 1)
            {
                repeat = 1;
            }
            if (repeat > 20)
            {
                repeat = 20;
            }

            // The two commands differ only in their fourth byte: 0x11 carries drive and delay, and
            // 0x12 carries the repeat count followed by a zero byte.
            commandsList.AddRange(new byte[] { 0x1b, 0x1d, 0x19, 0x11, (byte)cmd[channel], (byte)driveTime, (byte)delayTime });
            commandsList.AddRange(new byte[] { 0x1b, 0x1d, 0x19, 0x12, (byte)cmd[channel], (byte)repeat, 0x00 });
        }

        public static void AppendBuzzerReserved(List<byte> commandsList, SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
        }

        public static void AppendBuzzerSequence(List<byte> commandsList, SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
            Dictionary<SoundChannel, char> cmd = new Dictionary<SoundChannel, char>(){ {SoundChannel.No1, '1'},{SoundChannel.No2, '2'}};

            if (driveTime < 0)
            {
                driveTime = 0;
            }
            if (driveTime > 5100)
            {
                driveTime = 5100;
            }
            if (delayTime < 0)
            {
                delayTime = 0;
            }
            if (delayTime > 5100)
            {
                delayTime = 5100;
            }

            // The same scaling applies here: for example, 100 becomes 5 and 5100 becomes 255.
            driveTime = driveTime / 20;
            delayTime = delayTime / 20;

            if (repeat < 1)
            {
                repeat = 1;
            }
            if (repeat > 20)
            {
                repeat = 20;
            }

            commandsList.AddRange(new byte[] { 0x1b, 0x1d, 0x19, 0x11, (byte)cmd[channel], (byte)driveTime, (byte)delayTime });
            commandsList.AddRange(new byte[] { 0x1b, 0x1d, 0x19, 0x12, (byte)cmd[channel], (byte)repeat, 0x00 });
        }

        public static void AppendBuzzerPlaceholder(List<byte> commandsList, SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
        }
    }
}
