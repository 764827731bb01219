/*
 * Encodes a UPC-E barcode from an 11- or 12-digit UPC-A value given as ASCII bytes. Encode first
 * compresses the value with convertToUpcAe into six digits plus a check digit. It then turns those
 * into a coded string with convertToASCII, choosing a code table per digit from the check digit.
 * It maps the width mode to a module width and hands the result to the inherited AddUpcBars and
 * AddUpcText. A value that cannot be compressed, or that contains a non-digit, appends nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Windows.Storage.Streams;
using System.Runtime.InteropServices.WindowsRuntime;

namespace ZaldaNo
{
    internal class UpcEBarcode : BarcodeBase
    {
        byte[] _cbuffer = null;
        byte[] _cbuffer_sw = null;
        int _cbufferLength = 0;
        int _cbufferSwLength = 0;

        public UpcEBarcode(int position)
        {
            CurrentPosition = position;
            StartPosition = position;
            _cbuffer = new byte[256];
            _cbuffer_sw = null;
        }

        /// <summary>
        /// Nothing is appended unless both the compression and the code lookup succeed.
        /// </summary>
        public override void Encode(IBuffer otherData, BarcodeWidth width)
        {
            IBuffer convert = this.convertToUpcAe(otherData);

            if (convert != null)
            {
                // This is the same width map as for UPC-A: modes 1–5 give widths 2–6 and the rest
                // give 1, while an unmapped width throws.
                Dictionary<BarcodeWidth, int> sw = new Dictionary<BarcodeWidth, int>() { { BarcodeWidth.Mode1, 2 }, { BarcodeWidth.Mode2, 3 }, { BarcodeWidth.Mode3, 4 }, { BarcodeWidth.Mode4, 5 }, { BarcodeWidth.Mode5, 6 }, { BarcodeWidth.Mode6, 1 }, { BarcodeWidth.Mode7, 1 }, { BarcodeWidth.Mode8, 1 }, { BarcodeWidth.Mode9, 1 }, { BarcodeWidth.ExtMode1, 2 }, { BarcodeWidth.ExtMode2, 3 }, { BarcodeWidth.ExtMode3, 4 }, { BarcodeWidth.ExtMode4, 5 }, { BarcodeWidth.ExtMode5, 6 }, { BarcodeWidth.ExtMode6, 1 }, { BarcodeWidth.ExtMode7, 1 }, { BarcodeWidth.ExtMode8, 1 }, { BarcodeWidth.ExtMode9, 1 } };
                int temp = sw[width];

                string convertCode = convertToASCII(convert);

                if (convertCode != null)
                {
                    AddUpcBars(convertCode, temp);
                    // Only the six compressed digits are printed as text, without the check digit.
                    AddUpcText(convert.ToArray(0, 6).AsBuffer());
                }
            }
        }

        /// <summary>
        /// Returns seven ASCII bytes, six suppressed digits and the check digit, or null when the
        /// input length or digit pattern fits none of the cases. The check digit is computed over
        /// the full 11 digits exactly as for UPC-A.
        /// </summary>
        private IBuffer convertToUpcAe(IBuffer otherData)
        {
            if (otherData.Length == 11 || otherData.Length == 12)
            {
                byte[] dc = otherData.ToArray();

                int total = 0;

                for (int index = 0; index < 11; index++)
                {
                    total += ((index % 2) == 0) ? (dc[index] - 0x30) * 3 : dc[index] - 0x30;
                }

                int dc_check = (10 - (total % 10)) % 10 + 0x30;

                // Compression needs '0' at indexes 0, 6 and 7. If indexes 4 and 5 are both '0' but
                // neither inner case matches, the result is null without trying the later branch.
                if (dc[0] == 0x30 && dc[6] == 0x30 && dc[7] == 0x30)
                {
                    if (dc[4] == 0x30 && dc[5] == 0x30)
                    {
                        // For example, "04210000526" has digit 3 = '1' and check 4, so it yields
                        // "4252614".
                        if (dc[3] >= 0x30 && dc[3] <= 0x32)
                        {
                            return new byte[] { dc[1], dc[2], dc[8], dc[9], dc[10], dc[3], (byte)dc_check }.AsBuffer();
                        }
                        else if (dc[8] == 0x30)
                        {
                            // When digit 3 is above '2', digit 8 must be '0' and a literal '3'
                            // marks this form.
                            return new byte[] { dc[1], dc[2], dc[3], dc[9], dc[10], 0x33, (byte)dc_check }.AsBuffer();
                        }
                    }
                    else if (dc[8] == 0x30 && dc[9] == 0x30)
                    {
                        if (dc[5] == 0x30)
                        {
                            // Here digits 8, 9 and 5 are '0', and a literal '4' marks the form.
                            return new byte[] { dc[1], dc[2], dc[3], dc[4], dc[10], 0x34, (byte)dc_check }.AsBuffer();
                        }
                        else if (dc[10] >= 0x35 && dc[10] <= 0x39)
                        {
                            // Only a last digit of '5'–'9' fits this form, where it serves as its
                            // own marker; '1'–'4' falls through to null.
                            return new byte[] { dc[1], dc[2], dc[3], dc[4], dc[5], dc[10], (byte)dc_check }.AsBuffer();
                        }
                    }
                }
            }
            return null;
        }

        private string convertToASCII(IBuffer barcodeData)
        {
            // conversionTable maps the check digit to a selection mask, while dic_l and dic_r hold
            // the two-character code for each digit in the two code sets.
            Dictionary<byte, byte> conversionTable = new Dictionary<byte, byte>() { { 0x30, 0x38 }, { 0x31, 0x34 }, { 0x32, 0x32 }, { 0x33, 0x31 }, { 0x34, 0x2C }, { 0x35, 0x26 }, { 0x36, 0x23 }, { 0x37, 0x2A }, { 0x38, 0x29 }, { 0x39, 0x25 } };
            Dictionary<byte, string> dic_l = new Dictionary<byte, string>() { { 0x30, "\x30\x38" }, { 0x31, "\x34\x32" }, { 0x32, "\x32\x38" }, { 0x33, "\x34\x31" }, { 0x34, "\x32\x35" }, { 0x35, "\x34\x37" }, { 0x36, "\x32\x30" }, { 0x37, "\x32\x31" }, { 0x38, "\x34\x35" }, { 0x39, "\x32\x33" } };
            Dictionary<byte, string> dic_r = new Dictionary<byte, string>() { { 0x30, "\x34\x45" }, { 0x31, "\x34\x30" }, { 0x32, "\x35\x31" }, { 0x33, "\x31\x36" }, { 0x34, "\x33\x39" }, { 0x35, "\x35\x44" }, { 0x36, "\x32\x44" }, { 0x37, "\x34\x43" }, { 0x38, "\x34\x38" }, { 0x39, "\x33\x31" } };

            string convertBarcode = null;
            byte[] bytes = barcodeData.ToArray();

            convertBarcode = "\x31\x43\x30\x30";

            // The lookup cannot fail for a value from convertToUpcAe, because its seventh byte is
            // always a check digit '0'–'9'.
            int checkData = conversionTable[bytes[6]];

            for (int index = 0; index < 6; index++)
            {
                string bb = null;
                // Bit 0x20 of the mask picks dic_r when set and dic_l when clear.
                if ((checkData & 0x20) == 0x20)
                    dic_r.TryGetValue(bytes[index], out bb);
                else
                    dic_l.TryGetValue(bytes[index], out bb);
                if (bb == null)
                {
                    return null;
                }
                convertBarcode += bb;
                // Shifting left brings the next lower mask bit into the 0x20 position, so bits
                // 0x20 down to 0x01 select the code set for digits 0 to 5 in order.
                checkData <<= 1;
            }
            convertBarcode += "\x32\x34\x30\x30\x31\x43";

            return convertBarcode;
        }

        public override byte[] OutputBuffer
        {
            get { return _cbuffer; }
            set { _cbuffer = value; }
        }

        public override byte[] Pattern
        {
            get { return _cbuffer_sw; }
            set { _cbuffer_sw = value; }
        }

        public override int StartPosition
        {
            get { return _cbufferLength; }
            set { _cbufferLength = value; }
        }

        public override int CurrentPosition
        {
            get { return _cbufferSwLength; }
            set { _cbufferSwLength = value; }
        }
    }
}
