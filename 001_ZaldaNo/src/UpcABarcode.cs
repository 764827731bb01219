/*
 * Encodes an 11- or 12-digit UPC-A value given as ASCII digit bytes. Encode appends a computed
 * check digit and turns the digits into a coded string through convertToASCII. It then maps the
 * width mode to a module width and passes the result to the inherited AddUpcBars and AddUpcText.
 * The four overridden properties simply expose the private fields, and the constructor must seed
 * the position fields before Encode runs.
 */
using System.Collections.Generic;
using System.Linq;
using Windows.Storage.Streams;
using System.Runtime.InteropServices.WindowsRuntime;

namespace ZaldaNo
{
    internal class UpcABarcode : BarcodeBase
    {
        /// <summary>
        /// Backing storage: _cbuffer for OutputBuffer, _cbuffer_sw for Pattern, _cbufferLength for
        /// StartPosition and _cbufferSwLength for CurrentPosition.
        /// </summary>
        byte[] _cbuffer = null;
        byte[] _cbuffer_sw = null;
        int _cbufferLength = 0;
        int _cbufferSwLength = 0;

        public UpcABarcode(int position)
        {
            // Both positions begin at the caller's position, the output buffer holds 256 bytes and
            // Pattern starts null.
            CurrentPosition = position;
            StartPosition = position;
            _cbuffer = new byte[256];
            _cbuffer_sw = null;
        }

        public override void Encode(IBuffer otherData, BarcodeWidth width)
        {
            // Any other length appends nothing and raises no error.
            if (otherData.Length == 11 || otherData.Length == 12)
            {
                byte[] sbuffer = new byte[13];

                byte[] dc = otherData.ToArray();

                int total = 0;

                // The first 11 digits are weighted 3 at even indexes and 1 at odd ones; for
                // "03600029145" that gives (0+6+0+2+1+5)*3 + (3+0+9+4) = 58.
                for (int index = 0; index < 11; index++)
                {
                    total += ((index % 2) == 0) ? (dc[index] - 0x30) * 3 : dc[index] - 0x30;
                }

                // The result is the ASCII check digit, so 58 gives (10-8)%10 = 2, which is byte
                // 0x32; a total ending in 0 yields '0' rather than 10.
                int dc_check = (10 - (total % 10)) % 10 + 0x30;

                for (int index = 0; index < otherData.Length; index++)
                {
                    sbuffer[index] = dc[index];
                }
                // With 11 input digits the check lands at index 11 and becomes the last right-hand
                // digit that is encoded.
                sbuffer[otherData.Length] = (byte)dc_check;

                string barcodeString = convertToASCII(sbuffer.AsBuffer());

                if (barcodeString != null)
                {
                    // Modes 1–5 and ExtModes 1–5 give module widths 2–6, and all others give 1; a
                    // width absent from this map throws KeyNotFoundException.
                    Dictionary<BarcodeWidth, int> sw = new Dictionary<BarcodeWidth, int>() { { BarcodeWidth.Mode1, 2 }, { BarcodeWidth.Mode2, 3 }, { BarcodeWidth.Mode3, 4 }, { BarcodeWidth.Mode4, 5 }, { BarcodeWidth.Mode5, 6 }, { BarcodeWidth.Mode6, 1 }, { BarcodeWidth.Mode7, 1 }, { BarcodeWidth.Mode8, 1 }, { BarcodeWidth.Mode9, 1 }, { BarcodeWidth.ExtMode1, 2 }, { BarcodeWidth.ExtMode2, 3 }, { BarcodeWidth.ExtMode3, 4 }, { BarcodeWidth.ExtMode4, 5 }, { BarcodeWidth.ExtMode5, 6 }, { BarcodeWidth.ExtMode6, 1 }, { BarcodeWidth.ExtMode7, 1 }, { BarcodeWidth.ExtMode8, 1 }, { BarcodeWidth.ExtMode9, 1 } };
                    int temp = sw[width];
                    AddUpcBars(barcodeString, temp);
                    // Only the first 11 bytes are passed as text, so the check digit is left out.
                    AddUpcText(sbuffer.AsBuffer(0, 11));
                }
            }
        }

        /// <summary>
        /// Builds the coded string from a fixed start marker, six left-half digit codes, a centre
        /// marker, six right-half codes and an end marker, with each digit mapped through its
        /// half's table.
        /// </summary>
        private string convertToASCII(IBuffer barcodeData)
        {
            Dictionary<byte, string> dic_l = new Dictionary<byte, string>() { { 0x30, "\x31\x30" }, { 0x31, "\x33\x33" }, { 0x32, "\x33\x31" }, { 0x33, "\x31\x32" }, { 0x34, "\x32\x39" }, { 0x35, "\x32\x37" }, { 0x36, "\x32\x34" }, { 0x37, "\x33\x37" }, { 0x38, "\x33\x36" }, { 0x39, "\x32\x35" } };
            Dictionary<byte, string> dic_r = new Dictionary<byte, string>() { { 0x30, "\x30\x39" }, { 0x31, "\x33\x38" }, { 0x32, "\x33\x33" }, { 0x33, "\x30\x38" }, { 0x34, "\x30\x37" }, { 0x35, "\x32\x37" }, { 0x36, "\x32\x32" }, { 0x37, "\x31\x31" }, { 0x38, "\x33\x35" }, { 0x39, "\x32\x36" } };

            string convertBarcode = null;
            byte[] bytes = barcodeData.ToArray();

            convertBarcode = "\x31\x43";

            foreach (byte d in bytes.Take<byte>(6))
            {
                dic_l.TryGetValue(d, out string bb);
                if (bb == null)
                {
                    // Any byte that is not an ASCII digit aborts the whole encoding, so Encode
                    // appends nothing.
                    return null;
                }
                convertBarcode += bb;
            }
            convertBarcode += "\x32\x44";

            foreach (byte d in bytes.Skip<byte>(6).Take<byte>(6))
            {
                dic_r.TryGetValue(d, out string bb);
                if (bb == null)
                {
                    return null;
                }
                convertBarcode += bb;
            }
            convertBarcode += "\x31\x43";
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
