/*
 * Writes the top-margin command after clamping the margin into one byte.
 */
using System.Collections.Generic;
namespace ZaldaNo
{
    internal class TopMarginCommands
    {
        /// <summary>
        /// Values below 0 become 0 and values above 255 become 255, so the cast to byte never
        /// wraps; for example, 300 is sent as 255 and -7 as 0. The four bytes are appended even
        /// when the margin is 0.
        /// </summary>
        public static void AppendTopMarginBytes(List<byte> commandsList, int margin)
        {
            int original = margin;
            int minimum = 0;
            int fallback = 0;
            int maximum = 255;
            switch (original)
            {
                case int loadingVariable when loadingVariable < minimum:
                    margin = fallback;
                    break;
                case int loadingVariable when loadingVariable > maximum:
                    margin = maximum;
                    break;
            }
            commandsList.AddRange(new byte[]{0x1b, 0x1e, 0x54, (byte)margin});
        }

        public static void SetTopMargin(List<byte> commandsList, int margin)
        {
        }

        public static void AppendTopMarginLegacy(List<byte> commandsList, int margin)
        {
        }

        public static void AppendTopMargin(List<byte> commandsList, int margin)
        {
        }

        public static void AppendTopMarginVariant(List<byte> commandsList, int margin)
        {
        }
    }
}
