/*
 * Appends feed commands after clamping the amount to 0..255: negatives become 0 and anything above
 * 255 becomes 255. Three of the four methods put the amount in a single byte.
 * AppendRasterLineFeedBytes instead spells it out as ASCII decimal digits inside a fixed
 * eight-byte command.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
    internal class UnitFeedCommands
    {
        /// <summary>
        /// After clamping, an amount of 0 writes nothing, so a zero or negative feed leaves the
        /// list unchanged; 400 is sent as 255.
        /// </summary>
        public static void AppendLineFeedUnitBytes(List<byte> commandsList, int unit)
        {
            int original = unit;
            int minimum = 0;
            int fallback = 0;
            int maximum = 255;
            switch (original)
            {
                case int loadingVariable when loadingVariable < minimum:
                    unit = fallback;
                    break;
                case int loadingVariable when loadingVariable > maximum:
                    unit = maximum;
                    break;
            }
            switch (unit)
            {
                case 0:
                    break;
                default:
                    commandsList.AddRange(new byte[]{0x1b, 0x49, (byte)unit});
                    break;
            }
        }

        public static void AppendRasterLineFeedBytes(List<byte> commandsList, int unit)
        {
            int original = unit;
            int minimum = 0;
            int fallback = 0;
            int maximum = 255;
            switch (original)
            {
                case int loadingVariable when loadingVariable < minimum:
                    unit = fallback;
                    break;
                case int loadingVariable when loadingVariable > maximum:
                    unit = maximum;
                    break;
            }
            // An amount of 0, including a clamped negative, adds no bytes at all.
            if (unit == 0)
            {
                return;
            }
            // The digits go into slots 4 to 6, and any unused slot stays 0x00. All eight bytes are
            // appended however many digits were written.
            byte[] command = new byte[]{0x1b, 0x2a, 0x72, 0x59, 0x00, 0x00, 0x00, 0x00};
            // Adding 0x30 turns a digit from 0 to 9 into its ASCII character. For example, 123
            // gives '1','2','3' then 0x00; 45 gives '4','5',0x00,0x00; and 7 gives '7' followed by
            // three 0x00 bytes.
            if (unit >= 100)
            {
                command[4] = (byte)(unit / 100 + 0x30);
                unit %= 100;
                command[5] = (byte)(unit / 10 + 0x30);
                unit %= 10;
                command[6] = (byte)(unit + 0x30);
            }
            else if (unit >= 10)
            {
                command[4] = (byte)(unit / 10 + 0x30);
                unit %= 10;
                command[5] = (byte)(unit + 0x30);
            }
            else
            {
                command[4] = (byte)(unit + 0x30);
            }
            commandsList.AddRange(command);
        }

        /// <summary>
        /// Unlike AppendLineFeedUnitBytes, this appends its three bytes even when the amount is 0.
        /// </summary>
        public static void AppendFormFeedBytes(List<byte> commandsList, int unit)
        {
            int original = unit;
            int minimum = 0;
            int fallback = 0;
            int maximum = 255;
            switch (original)
            {
                case int loadingVariable when loadingVariable < minimum:
                    unit = fallback;
                    break;
                case int loadingVariable when loadingVariable > maximum:
                    unit = maximum;
                    break;
            }
            commandsList.AddRange(new byte[]{0x1b, 0x4a, (byte)unit});
        }

        /// <summary>
        /// Produces the same three bytes as AppendFormFeedBytes for the same input, including the
        /// same clamping.
        /// </summary>
        public static void AppendPageFeedBytes(List<byte> commandsList, int unit)
        {
            int original = unit;
            int minimum = 0;
            int fallback = 0;
            int maximum = 255;
            switch (original)
            {
                case int loadingVariable when loadingVariable < minimum:
                    unit = fallback;
                    break;
                case int loadingVariable when loadingVariable > maximum:
                    unit = maximum;
                    break;
            }
            commandsList.AddRange(new byte[]{0x1b, 0x4a, (byte)unit});
        }
    }
}
