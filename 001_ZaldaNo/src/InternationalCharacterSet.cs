/*
 * Static helpers that append a three-byte command, 27, 82 plus a table value chosen from an
 * InternationalType. The three variants share this shape and differ only in their lookup tables,
 * which are rebuilt on every call. Because the value comes from the Dictionary indexer, any
 * InternationalType missing from a table throws KeyNotFoundException before anything is appended.
 */
using System.Collections.Generic;

namespace ZaldaNo
{
   class InternationalCharacterSet
    {
        /// <summary>
        /// Sends USA through Ireland as 0 to 14, in table order, and Legal as 64.
        /// </summary>
        public static void SelectCountry(List<byte> commandsList, InternationalType type)
        {
            Dictionary<InternationalType, int> chardic = new Dictionary<InternationalType, int>
            {
                { InternationalType.USA, 0 },
                { InternationalType.France, 1 },
                { InternationalType.Germany, 2 },
                { InternationalType.UK, 3 },
                { InternationalType.Denmark, 4 },
                { InternationalType.Sweden, 5 },
                { InternationalType.Italy, 6 },
                { InternationalType.Spain, 7 },
                { InternationalType.Japan, 8 },
                { InternationalType.Norway, 9 },
                { InternationalType.Denmark2, 10 },
                { InternationalType.Spain2, 11 },
                { InternationalType.LatinAmerica, 12 },
                { InternationalType.Korea, 13 },
                { InternationalType.Ireland, 14 },
                { InternationalType.Legal, 64 }
            };

            // Every table value fits in one byte, so the cast keeps it unchanged.
            commandsList.AddRange(new List<byte> { 27, 82, (byte)chardic[type] });
        }

        public static void Reserved(List<byte> commandsList, InternationalType type)
        {
        }

        /// <summary>
        /// Matches SelectCountry except that Ireland and Legal both send 0, the same byte as USA,
        /// so the output never exceeds 13.
        /// </summary>
        public static void SelectCountryWithIrelandFallback(List<byte> commandsList, InternationalType type)
        {
            Dictionary<InternationalType, int> chardic = new Dictionary<InternationalType, int>
            {
                { InternationalType.USA, 0 },
                { InternationalType.France, 1 },
                { InternationalType.Germany, 2 },
                { InternationalType.UK, 3 },
                { InternationalType.Denmark, 4 },
                { InternationalType.Sweden, 5 },
                { InternationalType.Italy, 6 },
                { InternationalType.Spain, 7 },
                { InternationalType.Japan, 8 },
                { InternationalType.Norway, 9 },
                { InternationalType.Denmark2, 10 },
                { InternationalType.Spain2, 11 },
                { InternationalType.LatinAmerica, 12 },
                { InternationalType.Korea, 13 },
                { InternationalType.Ireland, 0 },
                { InternationalType.Legal, 0 }
            };

            commandsList.AddRange(new List<byte> { 27, 82, (byte)chardic[type] });
        }

        /// <summary>
        /// Keeps the values 1, 2, 3 and 5 to 10 from the first table. Denmark, Spain2,
        /// LatinAmerica, Korea, Ireland and Legal all send 0, so in the output those six cannot be
        /// told apart from USA.
        /// </summary>
        public static void SelectCountryWithZeroFallback(List<byte> commandsList, InternationalType type)
        {
            Dictionary<InternationalType, int> chardic = new Dictionary<InternationalType, int>
            {
                { InternationalType.USA, 0 },
                { InternationalType.France, 1 },
                { InternationalType.Germany, 2 },
                { InternationalType.UK, 3 },
                { InternationalType.Denmark, 0 },
                { InternationalType.Sweden, 5 },
                { InternationalType.Italy, 6 },
                { InternationalType.Spain, 7 },
                { InternationalType.Japan, 8 },
                { InternationalType.Norway, 9 },
                { InternationalType.Denmark2, 10 },
                { InternationalType.Spain2, 0 },
                { InternationalType.LatinAmerica, 0 },
                { InternationalType.Korea, 0 },
                { InternationalType.Ireland, 0 },
                { InternationalType.Legal, 0 }
            };

            commandsList.AddRange(new List<byte> { 27, 82, (byte)chardic[type] });
        }
    }
}
