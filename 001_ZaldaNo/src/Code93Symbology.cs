/*
 * Turns a byte string into Code 93 output. Each input byte is mapped to one or two data codes
 * (0–46), framed by code 47 at both ends, and followed by two weighted modulo-47 check codes. Each
 * code is then mapped to one private-use character, and a final character is appended. The
 * character string and a width chosen from the BarcodeWidth mode go to AddCode93Bars. The raw
 * input bytes, framed by byte 128 on each side, go to AddCode93ItfText.
 */
using System.Collections.Generic;
using System.Linq;

using Windows.Storage.Streams;
using System.Runtime.InteropServices.WindowsRuntime;

namespace ZaldaNo
{
    /// <summary>
    /// Code93
    /// </summary>
    internal class Code93Symbology : BarcodeBase
    {
        /// <summary>
        /// 256-byte buffer created by the constructor and exposed through Lookup; nothing in this
        /// class writes into it.
        /// </summary>
        private byte[] m_barCodeData;
        /// <summary>
        /// Stays null until a caller assigns Marker.
        /// </summary>
        private byte[] m_textData;
        /// <summary>
        /// Both position fields start with the constructor's value; Position reads and writes this
        /// one, Offset the other.
        /// </summary>
        private int m_initPosition;
        private int m_position;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="position">position</param>
        public Code93Symbology(int position)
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
            // Must run first: it yields the framed, check-coded sequence, or null for empty input
            // or a byte above 0x7F. In that case Encode adds neither bars nor text.
            IBuffer otherDataWk = this.CnvCharCodeToDataCode(otherData);
            if (otherDataWk == null)
            {
                return;
            }
            // Text buffer: the caller's bytes unchanged, without the conversion or check codes,
            // wrapped in the byte 128 on each side. Input "AB" gives 128, 0x41, 0x42, 128.
            List<byte> barcodeData = new List<byte>();
            const byte NWStartStopCode = 128;
            barcodeData.Add(NWStartStopCode);
            for (int i = 0; i < otherData.Length; i++)
            {
                barcodeData.Add(otherData.ToArray()[i]);
            }
            barcodeData.Add(NWStartStopCode);

            // Converts the check-coded sequence, not the raw input, into one character per code
            // for the bars.
            string barcodeTextData = this.StandardCharCodeList(otherDataWk);
            if (barcodeTextData == null)
            {
                return;
            }
            // Bar width per mode: Mode1–Mode5 give 2–6, and Mode6–Mode9 give 1. Each ExtMode
            // matches the Mode of the same number. A width outside these 18 keys makes the indexer
            // throw KeyNotFoundException.
            Dictionary<BarcodeWidth, int> iniWide = new Dictionary<BarcodeWidth, int>()
                {
                    {BarcodeWidth.Mode1, 2},
                    {BarcodeWidth.Mode2, 3},
                    {BarcodeWidth.Mode3, 4},
                    {BarcodeWidth.Mode4, 5},
                    {BarcodeWidth.Mode5, 6},
                    {BarcodeWidth.Mode6, 1},
                    {BarcodeWidth.Mode7, 1},
                    {BarcodeWidth.Mode8, 1},
                    {BarcodeWidth.Mode9, 1},
                    {BarcodeWidth.ExtMode1, 2},
                    {BarcodeWidth.ExtMode2, 3},
                    {BarcodeWidth.ExtMode3, 4},
                    {BarcodeWidth.ExtMode4, 5},
                    {BarcodeWidth.ExtMode5, 6},
                    {BarcodeWidth.ExtMode6, 1},
                    {BarcodeWidth.ExtMode7, 1},
                    {BarcodeWidth.ExtMode8, 1},
                    {BarcodeWidth.ExtMode9, 1},
                };
            int iniWidth = iniWide[width];
            // Bars are added before text, both through base-class helpers.
            this.AddCode93Bars(barCodeText: barcodeTextData, iniWidth: iniWidth);
            this.AddCode93ItfText(barcodeData.ToArray().AsBuffer());
        }

        /// <summary>
        /// standard character code list
        /// </summary>
        /// <param name="barcodeData">barcode data</param>
        /// <returns>standard character code list</returns>
        private string StandardCharCodeList(IBuffer barcodeData)
        {
            // Maps each data code 0x00–0x2F to one private-use character. Every code
            // CnvCharCodeToDataCode can emit (0–46, plus 47 for the frame) has an entry here. The
            // table holds two keys, 0x1B and 0x22, with the same character.
            Dictionary<byte, string> barcodeTextDict = new Dictionary<byte, string>()
                        {
                            {(byte)0x00, ((char)0xE210).ToString()},
                            {(byte)0x01, ((char)0xE229).ToString()},
                            {(byte)0x02, ((char)0xE2F5).ToString()},
                            {(byte)0x03, ((char)0xE055).ToString()},
                            {(byte)0x04, ((char)0xE148).ToString()},
                            {(byte)0x05, ((char)0xE1F3).ToString()},
                            {(byte)0x06, ((char)0xE39E).ToString()},
                            {(byte)0x07, ((char)0xE08F).ToString()},
                            {(byte)0x08, ((char)0xE22D).ToString()},
                            {(byte)0x09, ((char)0xE3D0).ToString()},
                            {(byte)0x0A, ((char)0xE19E).ToString()},
                            {(byte)0x0B, ((char)0xE3AF).ToString()},
                            {(byte)0x0C, ((char)0xE0D7).ToString()},
                            {(byte)0x0D, ((char)0xE069).ToString()},
                            {(byte)0x0E, ((char)0xE0F8).ToString()},
                            {(byte)0x0F, ((char)0xE2AB).ToString()},
                            {(byte)0x10, ((char)0xE32A).ToString()},
                            {(byte)0x11, ((char)0xE2F6).ToString()},
                            {(byte)0x12, ((char)0xE367).ToString()},
                            {(byte)0x13, ((char)0xE160).ToString()},
                            {(byte)0x14, ((char)0xE25B).ToString()},
                            {(byte)0x15, ((char)0xE251).ToString()},
                            {(byte)0x16, ((char)0xE3F2).ToString()},
                            {(byte)0x17, ((char)0xE0DE).ToString()},
                            {(byte)0x18, ((char)0xE3C4).ToString()},
                            {(byte)0x19, ((char)0xE1CF).ToString()},
                            {(byte)0x1A, ((char)0xE3B4).ToString()},
                            {(byte)0x1B, ((char)0xE3C6).ToString()},
                            {(byte)0x1C, ((char)0xE2A7).ToString()},
                            {(byte)0x1D, ((char)0xE191).ToString()},
                            {(byte)0x1E, ((char)0xE168).ToString()},
                            {(byte)0x1F, ((char)0xE3B5).ToString()},
                            {(byte)0x20, ((char)0xE35E).ToString()},
                            {(byte)0x21, ((char)0xE1E1).ToString()},
                            {(byte)0x22, ((char)0xE3C6).ToString()},
                            {(byte)0x23, ((char)0xE29D).ToString()},
                            {(byte)0x24, ((char)0xE1CD).ToString()},
                            {(byte)0x25, ((char)0xE11C).ToString()},
                            {(byte)0x26, ((char)0xE0DA).ToString()},
                            {(byte)0x27, ((char)0xE315).ToString()},
                            {(byte)0x28, ((char)0xE2E2).ToString()},
                            {(byte)0x29, ((char)0xE0E5).ToString()},
                            {(byte)0x2A, ((char)0xE053).ToString()},
                            {(byte)0x2B, ((char)0xE3C9).ToString()},
                            {(byte)0x2C, ((char)0xE128).ToString()},
                            {(byte)0x2D, ((char)0xE22C).ToString()},
                            {(byte)0x2E, ((char)0xE1E5).ToString()},
                            {(byte)0x2F, ((char)0xE2E9).ToString()},
                        };
            // Starts as null; concatenating a string onto null yields that string, so the first
            // append needs no special case.
            string barcodeText = null;
            byte[] barcodeDataList = barcodeData.ToArray();
            for (int i = 0; i < barcodeData.Length; i++)
            {
                // The lookup is one character per code, so the result length is the sequence
                // length plus one.
                string barcodeTextValue = barcodeTextDict[barcodeDataList[i]];
                if (barcodeTextValue == null)
                {
                    return null;
                }
                barcodeText = barcodeText + barcodeTextValue;
            }
            // A fixed character is appended after the last mapped code, including the closing
            // frame code 47.
            barcodeText = barcodeText + ((char)0xE294).ToString();
            return barcodeText;
        }

        /// <summary>
        /// create code93 data codes with check codes
        /// </summary>
        /// <param name="otherData">parameter</param>
        /// <returns>data codes</returns>
        private IBuffer CnvCharCodeToDataCode(IBuffer otherData)
        {
            // Value 47 opens and closes the data-code sequence; it is outside the 0–46 range of
            // real codes.
            const byte NOmitsCode = 47;
            if (otherData.Length <= 0)
            {
                //未入力は考慮しない
                return null;
            }
            // ASCII 0x00–0x7F to Code 93 values. A value below 100 is one code, for example 'A'
            // (0x41) is 10 and '-' (0x2D) is 36. A value of 100 or more packs a prefix code and a
            // second code as hundreds and remainder. For example, 0x00 gives 4430, which becomes
            // 44 then 30.
            Dictionary<byte, int> standardCharCode93 = new Dictionary<byte, int>()
                        {
                            {(byte)0x00, 4430},
                            {(byte)0x01, 4310},
                            {(byte)0x02, 4311},
                            {(byte)0x03, 4312},
                            {(byte)0x04, 4313},
                            {(byte)0x05, 4314},
                            {(byte)0x06, 4315},
                            {(byte)0x07, 4316},
                            {(byte)0x08, 4317},
                            {(byte)0x09, 4318},
                            {(byte)0x0A, 4319},
                            {(byte)0x0B, 4320},
                            {(byte)0x0C, 4321},
                            {(byte)0x0D, 4322},
                            {(byte)0x0E, 4323},
                            {(byte)0x0F, 4324},
                            {(byte)0x10, 4325},
                            {(byte)0x11, 4326},
                            {(byte)0x12, 4327},
                            {(byte)0x13, 4328},
                            {(byte)0x14, 4329},
                            {(byte)0x15, 4330},
                            {(byte)0x16, 4331},
                            {(byte)0x17, 4332},
                            {(byte)0x18, 4333},
                            {(byte)0x19, 4334},
                            {(byte)0x1A, 4335},
                            {(byte)0x1B, 4410},
                            {(byte)0x1C, 4411},
                            {(byte)0x1D, 4412},
                            {(byte)0x1E, 4413},
                            {(byte)0x1F, 4414},
                            {(byte)0x20, 38},
                            {(byte)0x21, 4510},
                            {(byte)0x22, 4511},
                            {(byte)0x23, 4512},
                            {(byte)0x24, 39},
                            {(byte)0x25, 42},
                            {(byte)0x26, 4515},
                            {(byte)0x27, 4516},
                            {(byte)0x28, 4517},
                            {(byte)0x29, 4518},
                            {(byte)0x2A, 4519},
                            {(byte)0x2B, 41},
                            {(byte)0x2C, 4521},
                            {(byte)0x2D, 36},
                            {(byte)0x2E, 37},
                            {(byte)0x2F, 40},
                            {(byte)0x30, 0},
                            {(byte)0x31, 1},
                            {(byte)0x32, 2},
                            {(byte)0x33, 3},
                            {(byte)0x34, 4},
                            {(byte)0x35, 5},
                            {(byte)0x36, 6},
                            {(byte)0x37, 7},
                            {(byte)0x38, 8},
                            {(byte)0x39, 9},
                            {(byte)0x3A, 4535},
                            {(byte)0x3B, 4415},
                            {(byte)0x3C, 4416},
                            {(byte)0x3D, 4417},
                            {(byte)0x3E, 4418},
                            {(byte)0x3F, 4419},
                            {(byte)0x40, 4431},
                            {(byte)0x41, 10},
                            {(byte)0x42, 11},
                            {(byte)0x43, 12},
                            {(byte)0x44, 13},
                            {(byte)0x45, 14},
                            {(byte)0x46, 15},
                            {(byte)0x47, 16},
                            {(byte)0x48, 17},
                            {(byte)0x49, 18},
                            {(byte)0x4A, 19},
                            {(byte)0x4B, 20},
                            {(byte)0x4C, 21},
                            {(byte)0x4D, 22},
                            {(byte)0x4E, 23},
                            {(byte)0x4F, 24},
                            {(byte)0x50, 25},
                            {(byte)0x51, 26},
                            {(byte)0x52, 27},
                            {(byte)0x53, 28},
                            {(byte)0x54, 29},
                            {(byte)0x55, 30},
                            {(byte)0x56, 31},
                            {(byte)0x57, 32},
                            {(byte)0x58, 33},
                            {(byte)0x59, 34},
                            {(byte)0x5A, 35},
                            {(byte)0x5B, 4420},
                            {(byte)0x5C, 4421},
                            {(byte)0x5D, 4422},
                            {(byte)0x5E, 4423},
                            {(byte)0x5F, 4424},
                            {(byte)0x60, 4432},
                            {(byte)0x61, 4610},
                            {(byte)0x62, 4611},
                            {(byte)0x63, 4612},
                            {(byte)0x64, 4613},
                            {(byte)0x65, 4614},
                            {(byte)0x66, 4615},
                            {(byte)0x67, 4616},
                            {(byte)0x68, 4617},
                            {(byte)0x69, 4618},
                            {(byte)0x6A, 4619},
                            {(byte)0x6B, 4620},
                            {(byte)0x6C, 4621},
                            {(byte)0x6D, 4622},
                            {(byte)0x6E, 4623},
                            {(byte)0x6F, 4624},
                            {(byte)0x70, 4625},
                            {(byte)0x71, 4626},
                            {(byte)0x72, 4627},
                            {(byte)0x73, 4628},
                            {(byte)0x74, 4629},
                            {(byte)0x75, 4630},
                            {(byte)0x76, 4631},
                            {(byte)0x77, 4632},
                            {(byte)0x78, 4633},
                            {(byte)0x79, 4634},
                            {(byte)0x7A, 4635},
                            {(byte)0x7B, 4425},
                            {(byte)0x7C, 4426},
                            {(byte)0x7D, 4427},
                            {(byte)0x7E, 4428},
                            {(byte)0x7F, 4429}
                        };
            // The sequence holds the frame code at index 0; the check-code loops start at index 1
            // to leave it out.
            List<byte> barcodeData = new List<byte>();
            barcodeData.Add(NOmitsCode);            // add start code

            byte[] barcodeDataList = otherData.ToArray();

            // change parameter
            for (int i = 0; i < otherData.Length; i++)
            {
                // Any byte with no table entry, meaning anything above 0x7F, aborts the whole
                // conversion with null.
                if (!standardCharCode93.TryGetValue(barcodeDataList[i], out int keyValue))
                {
                    return null;
                }
                // Two-part values emit the prefix first: 4610 for 'a' adds 46, then 10 below.
                if (keyValue >= 100)
                {
                    barcodeData.Add((byte)(keyValue / 100));
                }
                barcodeData.Add((byte)(keyValue % 100));
            }

            // create check codes C1
            byte[] barcodeDataC1 = barcodeData.ToArray();
            // C1 is a weighted sum mod 47 over all data codes after the opening 47. The weight of
            // index i is ((Count-1-i) % 20) + 1, so the last code weighs 1 and weights climb
            // toward the front, wrapping after 20. The inner loop applies the weight by repeated
            // addition, taking mod 47 after each step.
            int barcodeDataC1Verify = 0;
            int barcodeDataC1Position = 0;
            barcodeDataC1Position++;

            // loop of data strings
            for (int i = 1; i < barcodeData.Count; i++)
            {
                // loop of data
                for (int j = (barcodeData.Count - i - 1) % 20 + 1; j > 0; j--)
                {
                    // Example: input "A" gives [47, 10], so Count is 2. At i=1 the weight is
                    // ((2-1-1)%20)+1 = 1, making C1 = 10.
                    barcodeDataC1Verify = barcodeDataC1Verify + barcodeDataC1[barcodeDataC1Position];
                    barcodeDataC1Verify = barcodeDataC1Verify % 47;
                }
                barcodeDataC1Position++;
            }
            // Adding C1 before computing C2 makes C1 the last and weight-1 term of C2, and shifts
            // every earlier code's weight by one.
            barcodeData.Add((byte)barcodeDataC1Verify);

            // create check codes C2
            byte[] barcodeDataC2 = barcodeData.ToArray();
            // C2 works the same way over the data codes plus C1, but weights wrap after 15 instead
            // of 20.
            int barcodeDataC2Verify = 0;
            int barcodeDataC2Position = 0;
            barcodeDataC2Position++;
            // loop of data strings
            for (int i = 1; i < barcodeData.Count; i++)
            {
                // loop of data
                for (int j = (barcodeData.Count - i - 1) % 15 + 1; j > 0; j--)
                {
                    // Continuing "A": the sequence is [47, 10, 10] and Count is 3. Index 1 weighs
                    // 2 and index 2 weighs 1, so C2 = (20 + 10) % 47 = 30.
                    barcodeDataC2Verify = barcodeDataC2Verify + barcodeDataC2[barcodeDataC2Position];
                    barcodeDataC2Verify = barcodeDataC2Verify % 47;
                }
                barcodeDataC2Position++;
            }
            barcodeData.Add((byte)barcodeDataC2Verify);

            // Final result for "A": 47, 10, 10, 30, 47.
            barcodeData.Add(NOmitsCode);   // add stop code
            return barcodeData.ToArray().AsBuffer();
        }

        #region getter/setteter

        /// <summary>
        /// barcode data
        /// </summary>
        public override byte[] Lookup
        {
            // Returns the array itself, so callers share the same buffer.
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
            // Position is backed by the field named for the initial position, Offset by the other
            // one.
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
