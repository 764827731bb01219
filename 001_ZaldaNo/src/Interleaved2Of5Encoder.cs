/*
 * Encodes a string of ASCII digits as Interleaved 2 of 5. Input of odd length first gets a leading
 * '0'. Each digit pair is then merged into one pattern string: the first digit supplies bar
 * symbols, the second space symbols, taken alternately, between fixed start and stop strings.
 * Encode chooses wide and narrow widths from the BarcodeWidth mode. It passes the pattern to
 * AddItfBars and the original, unpadded input to AddCode93ItfText.
 */
using System.Collections.Generic;
using System.Linq;

using Windows.Storage.Streams;
using System.Runtime.InteropServices.WindowsRuntime;

namespace ZaldaNo
{
    /// <summary>
    /// Interleaved 2 of 5
    /// </summary>
    internal class Interleaved2Of5Encoder : BarcodeBase
    {
        /// <summary>
        /// 256-byte buffer exposed through Lookup; Marker's field stays null until assigned, and
        /// both position fields start with the constructor argument.
        /// </summary>
        private byte[] m_barCodeData;
        private byte[] m_textData;
        private int m_initPosition;
        private int m_position;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="position">position</param>
        public Interleaved2Of5Encoder(int position)
        {
            this.m_position = position;
            this.m_initPosition = position;
            this.m_barCodeData = new byte[256];
            this.m_textData = null;
        }

        /// <summary>
        /// create barcode data
        /// </summary>
        /// <param name="otherData">parameter</param>
        /// <param name="width">width</param>
        public override void Encode(IBuffer otherData, BarcodeWidth width)
        {
            // Empty input adds nothing to the barcode.
            if (otherData.Length <= 0)
            {
                //未入力は考慮しない
                return;
            }

            byte[] barcodeDataList = null;
            int dataLength = (int)otherData.Length;
            // Pairing needs an even count: "123" becomes "0123", giving the pairs ('0','1') and
            // ('2','3').
            if (otherData.Length % 2 != 0)
            {
                // odd number of digits gets a leading zero
                barcodeDataList = new byte[dataLength + 1];
                barcodeDataList[0] = 0x30;
                for (int i = 0; i < otherData.Length; i++)
                {
                    barcodeDataList[i + 1] = otherData.ToArray()[i];
                }
            }
            else
            {
                // Even-length input is used as is.
                barcodeDataList = otherData.ToArray();
            }

            // Null here means some byte is not an ASCII digit 0x30–0x39; then neither bars nor
            // text are added.
            string barcodeText = this.CnvCharCodeToDataCode(barcodeDataList.AsBuffer());
            if (barcodeText == null)
            {
                return;
            }
            // The wide and narrow tables are indexed by the same mode; Mode1 gives wide 5 and
            // narrow 2. Wide-to-narrow ratios are 2.5 for Mode1–Mode3, 2 for Mode4–Mode6 and 3 for
            // Mode7–Mode9. Each ExtMode repeats the Mode of the same number, and any other width
            // throws KeyNotFoundException.
            Dictionary<BarcodeWidth, int> iniWide = new Dictionary<BarcodeWidth, int>()
                        {
                            {BarcodeWidth.Mode1, 5},
                            {BarcodeWidth.Mode2, 10},
                            {BarcodeWidth.Mode3, 15},
                            {BarcodeWidth.Mode4, 4},
                            {BarcodeWidth.Mode5, 8},
                            {BarcodeWidth.Mode6, 12},
                            {BarcodeWidth.Mode7, 6},
                            {BarcodeWidth.Mode8, 9},
                            {BarcodeWidth.Mode9, 12},
                            {BarcodeWidth.ExtMode1, 5},
                            {BarcodeWidth.ExtMode2, 10},
                            {BarcodeWidth.ExtMode3, 15},
                            {BarcodeWidth.ExtMode4, 4},
                            {BarcodeWidth.ExtMode5, 8},
                            {BarcodeWidth.ExtMode6, 12},
                            {BarcodeWidth.ExtMode7, 6},
                            {BarcodeWidth.ExtMode8, 9},
                            {BarcodeWidth.ExtMode9, 12},
                        };
            Dictionary<BarcodeWidth, int> iniNarrow = new Dictionary<BarcodeWidth, int>()
                        {
                            {BarcodeWidth.Mode1, 2},
                            {BarcodeWidth.Mode2, 4},
                            {BarcodeWidth.Mode3, 6},
                            {BarcodeWidth.Mode4, 2},
                            {BarcodeWidth.Mode5, 4},
                            {BarcodeWidth.Mode6, 6},
                            {BarcodeWidth.Mode7, 2},
                            {BarcodeWidth.Mode8, 3},
                            {BarcodeWidth.Mode9, 4},
                            {BarcodeWidth.ExtMode1, 2},
                            {BarcodeWidth.ExtMode2, 4},
                            {BarcodeWidth.ExtMode3, 6},
                            {BarcodeWidth.ExtMode4, 2},
                            {BarcodeWidth.ExtMode5, 4},
                            {BarcodeWidth.ExtMode6, 6},
                            {BarcodeWidth.ExtMode7, 2},
                            {BarcodeWidth.ExtMode8, 3},
                            {BarcodeWidth.ExtMode9, 4},
                        };
            int wideWidth = iniWide[width];
            int narrowWidth = iniNarrow[width];
            this.AddItfBars(barcodeText, wideWidth, narrowWidth);
            // The text uses the caller's bytes, so the padding '0' never appears in it.
            this.AddCode93ItfText(otherData);
        }

        /// <summary>
        /// conversion interleaved 2 of 5 barcode
        /// </summary>
        /// <param name="barcodeData">barcode data</param>
        /// <returns>barcode text</returns>
        private string CnvCharCodeToDataCode(IBuffer barcodeData)
        {
            // Bar pattern per digit, used for the first digit of each pair.
            Dictionary<byte, string> barPattern = new Dictionary<byte, string>()
                {
                    {(byte)0x30, StringLookup.Get("", 62669)},
                    {(byte)0x31, StringLookup.Get("", 57412)},
                    {(byte)0x32, StringLookup.Get("", 59862)},
                    {(byte)0x33, StringLookup.Get("", 57523)},
                    {(byte)0x34, StringLookup.Get("", 59509)},
                    {(byte)0x35, StringLookup.Get("", 63105)},
                    {(byte)0x36, StringLookup.Get("", 61383)},
                    {(byte)0x37, StringLookup.Get("", 62992)},
                    {(byte)0x38, StringLookup.Get("", 60559)},
                    {(byte)0x39, StringLookup.Get("", 62292)}
                };
            // Space pattern per digit, used for the second digit of each pair; both tables need at
            // least five characters per entry for the Substring calls below.
            Dictionary<byte, string> spacePattern = new Dictionary<byte, string>()
                {
                    {(byte)0x30, StringLookup.Get("", 61963)},
                    {(byte)0x31, StringLookup.Get("", 57540)},
                    {(byte)0x32, StringLookup.Get("", 62502)},
                    {(byte)0x33, StringLookup.Get("", 63305)},
                    {(byte)0x34, StringLookup.Get("", 60187)},
                    {(byte)0x35, StringLookup.Get("", 61475)},
                    {(byte)0x36, StringLookup.Get("", 58686)},
                    {(byte)0x37, StringLookup.Get("", 62332)},
                    {(byte)0x38, StringLookup.Get("", 62777)},
                    {(byte)0x39, StringLookup.Get("", 58589)}
                };

            byte[] barcodeDataList = barcodeData.ToArray();
            // start
            string barcodeText = StringLookup.Get("", 58763);
            // dataPosition advances twice per pass, matching the step of 2 in i; the even length
            // set up by Encode keeps the second read in bounds.
            int dataPosition = 0;
            for (int i = 0; i < barcodeData.Length; i += 2)
            {
                // TryGetValue leaves the value null for a non-digit byte, which the check below
                // turns into a null result.
                barPattern.TryGetValue(barcodeDataList[dataPosition++], out string barValue);
                spacePattern.TryGetValue(barcodeDataList[dataPosition++], out string spaceValue);
                if (barValue == null || spaceValue == null)
                {
                    return null;
                }
                // interleave bars and spaces of the digit pair
                for (int j = 0; j < 5; j++)
                {
                    // Alternates bar and space symbols: bar j, then space j, for j = 0 to 4. Each
                    // pair therefore adds ten symbols.
                    barcodeText = barcodeText + barValue.Substring(j, 1);
                    barcodeText = barcodeText + spaceValue.Substring(j, 1);
                }
            }
            // stop
            barcodeText = barcodeText + StringLookup.Get("", 61911);
            // Result: start string, ten symbols per digit pair, then the stop string.
            return barcodeText;
        }

        #region getter/setter

        /// <summary>
        /// barcode data
        /// </summary>
        public override byte[] Lookup
        {
            get { return this.m_barCodeData; }
            set { this.m_barCodeData = value; }
        }
        /// <summary>
        /// barcode text data
        /// </summary>
        public override byte[] Marker
        {
            get { return this.m_textData; }
            set { this.m_textData = value; }
        }
        /// <summary>
        /// init position
        /// </summary>
        public override int Position
        {
            // Position returns the field set as the initial position; Offset returns the other
            // position field.
            get { return this.m_initPosition; }
            set { this.m_initPosition = value; }
        }
        /// <summary>
        /// position
        /// </summary>
        public override int Offset
        {
            get { return this.m_position; }
            set { this.m_position = value; }
        }

        #endregion getter/setter
    }
}
