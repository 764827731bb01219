/*
 * Appends a command that sets the priority order of CJK ideograph fonts. GetFontCodes maps each
 * requested language to a one-byte code, and SelectCjkFonts writes a fixed seven-byte header
 * followed by exactly four code bytes.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZaldaNo
{
    /// <summary>
    /// Sets the commands for the font to be used of a particular language when the CJK unified ideograph font is set.
    /// </summary>
    internal class CjkFontCommands
    {
        public static void SelectCjkFonts(List<byte> commandsList, params CjkFont[] fonts)
        {
            byte[] bytes = CjkFontCommands.GetFontCodes(fonts);

            commandsList.AddRange(new byte[] { 27, (byte)29, 41, 85, 5, 0, 65 });
            commandsList.AddRange(bytes);
        }

        public static void ConfigureFontsB(List<byte> sendBuffer, params CjkFont[] fonts)
        {
        }

        public static void ConfigureFontsC(List<byte> sendBuffer, params CjkFont[] fonts)
        {
        }

        public static void ConfigureFontsD(List<byte> sendBuffer, params CjkFont[] fonts)
        {
        }

        private static byte[] GetFontCodes(params CjkFont[] fonts)
        {
            // Language-to-code map built on each call. A font that is not listed here makes the
            // lookup below throw KeyNotFoundException.
            var value = new Dictionary<CjkFont, byte>
            {
                { CjkFont.Japanese, 1 },
                { CjkFont.SimplifiedChinese, 2 },
                { CjkFont.TraditionalChinese, 3 },
                { CjkFont.Hangul, 4 },
            };
            // There are always four slots. Slots left unfilled stay 0, so an empty call sends 0,
            // 0, 0, 0 and a single Hangul sends 4, 0, 0, 0.
            byte[] bytes = new byte[4];
            // Distinct drops repeats and keeps the first occurrence in order, so Hangul, Japanese,
            // Hangul gives 4, 1, 0, 0.
            CjkFont[] array = fonts.Distinct().ToArray();
            for (int i = 0; i < array.Length; i++)
            {
                bytes[i] = value[array[i]];
            }
            return bytes;
        }
    }
}
