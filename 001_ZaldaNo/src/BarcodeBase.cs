using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using Windows.Storage.Streams;

namespace ZaldaNo
{
    /// <summary>
    /// Base of the 1-D barcode encoders of the raster emulation. An encoder turns the data into
    /// per-symbol tokens and calls one bar builder and one text builder. The bar builder draws one
    /// row of bars (Header, bit-packed, most significant bit first) from the start position to
    /// Length dots; the text builder draws the human-readable line as 24 rows of the same width
    /// (Payload). Each encoder keeps both in the properties it names.
    /// </summary>
    internal abstract class BarcodeBase : IDataBlock
    {
        /// <summary>Rows of the human-readable line.</summary>
        const int TextRows = 24;

        /// <summary>A 5x7 font for the characters 0x20-0x5A: five columns a character, bit 0 at the top.</summary>
        static readonly byte[] Font =
        {
            0x00,0x00,0x00,0x00,0x00, 0x00,0x00,0x5F,0x00,0x00, 0x00,0x07,0x00,0x07,0x00, 0x14,0x7F,0x14,0x7F,0x14,
            0x24,0x2A,0x7F,0x2A,0x12, 0x23,0x13,0x08,0x64,0x62, 0x36,0x49,0x55,0x22,0x50, 0x00,0x05,0x03,0x00,0x00,
            0x00,0x1C,0x22,0x41,0x00, 0x00,0x41,0x22,0x1C,0x00, 0x08,0x2A,0x1C,0x2A,0x08, 0x08,0x08,0x3E,0x08,0x08,
            0x00,0x50,0x30,0x00,0x00, 0x08,0x08,0x08,0x08,0x08, 0x00,0x60,0x60,0x00,0x00, 0x20,0x10,0x08,0x04,0x02,
            0x3E,0x51,0x49,0x45,0x3E, 0x00,0x42,0x7F,0x40,0x00, 0x42,0x61,0x51,0x49,0x46, 0x21,0x41,0x45,0x4B,0x31,
            0x18,0x14,0x12,0x7F,0x10, 0x27,0x45,0x45,0x45,0x39, 0x3C,0x4A,0x49,0x49,0x30, 0x01,0x71,0x09,0x05,0x03,
            0x36,0x49,0x49,0x49,0x36, 0x06,0x49,0x49,0x29,0x1E, 0x00,0x36,0x36,0x00,0x00, 0x00,0x56,0x36,0x00,0x00,
            0x00,0x08,0x14,0x22,0x41, 0x14,0x14,0x14,0x14,0x14, 0x41,0x22,0x14,0x08,0x00, 0x02,0x01,0x51,0x09,0x06,
            0x32,0x49,0x79,0x41,0x3E, 0x7E,0x11,0x11,0x11,0x7E, 0x7F,0x49,0x49,0x49,0x36, 0x3E,0x41,0x41,0x41,0x22,
            0x7F,0x41,0x41,0x22,0x1C, 0x7F,0x49,0x49,0x49,0x41, 0x7F,0x09,0x09,0x01,0x01, 0x3E,0x41,0x41,0x51,0x32,
            0x7F,0x08,0x08,0x08,0x7F, 0x00,0x41,0x7F,0x41,0x00, 0x20,0x40,0x41,0x3F,0x01, 0x7F,0x08,0x14,0x22,0x41,
            0x7F,0x40,0x40,0x40,0x40, 0x7F,0x02,0x04,0x02,0x7F, 0x7F,0x04,0x08,0x10,0x7F, 0x3E,0x41,0x41,0x41,0x3E,
            0x7F,0x09,0x09,0x09,0x06, 0x3E,0x41,0x51,0x21,0x5E, 0x7F,0x09,0x19,0x29,0x46, 0x46,0x49,0x49,0x49,0x31,
            0x01,0x01,0x7F,0x01,0x01, 0x3F,0x40,0x40,0x40,0x3F, 0x1F,0x20,0x40,0x20,0x1F, 0x7F,0x20,0x18,0x20,0x7F,
            0x63,0x14,0x08,0x14,0x63, 0x03,0x04,0x78,0x04,0x03, 0x61,0x51,0x49,0x45,0x43,
        };

        public int Length { get; set; }

        public byte[] Header { get; set; }

        public virtual byte[] Payload { get; set; }

        // The bar and text buffers and the start and end positions, under the names each encoder gives them.
        public virtual byte[] Pattern { get; set; }
        public virtual byte[] Extra { get; set; }
        public virtual byte[] Buffer { get; set; }
        public virtual byte[] Text { get; set; }
        public virtual byte[] Lookup { get; set; }
        public virtual byte[] Marker { get; set; }
        public virtual byte[] OutputBuffer { get; set; }
        public virtual int Offset { get; set; }
        public virtual int Position { get; set; }
        public virtual int Start { get; set; }
        public virtual int StartPosition { get; set; }
        public virtual int CurrentPosition { get; set; }

        public void Append(IBuffer otherData, BarcodeWidth width)
        {
            Encode(otherData, width);
        }

        public abstract void Encode(IBuffer otherData, BarcodeWidth width);

        #region Bar builders

        /// <summary>
        /// Code 39: the tokens are "{Len" + character code (or letter) + "}", framed by the
        /// start/stop token "{Len40}"; each character is drawn with ZXing's Code 39 patterns, a
        /// wide element <paramref name="wide"/> dots and a narrow one <paramref name="narrow"/>.
        /// </summary>
        protected void AddCode39Bars(string tokens, int wide, int narrow)
        {
            var text = new StringBuilder();
            var parts = tokens.Split(new[] { '{', '}' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2 || parts[0] != "Len40" || parts[parts.Length - 1] != "Len40")
            {
                return;
            }
            for (int i = 1; i < parts.Length - 1; i++)
            {
                var name = parts[i].Substring(3);
                text.Append(name.Length == 1 && char.IsLetter(name[0]) ? name[0] : (char)int.Parse(name));
            }
            var modules = new ZXing.OneD.Code39Writer().encode(text.ToString());
            int x = Offset;
            for (int i = 0; i < modules.Length;)
            {
                int run = 1;
                while (i + run < modules.Length && modules[i + run] == modules[i])
                {
                    run++;
                }
                int dots = run > 1 ? wide : narrow;
                if (modules[i])
                {
                    Bar(Pattern, x, dots);
                }
                x += dots;
                i += run;
            }
            Position = x;
            Header = Pattern;
            Length = x;
        }

        // The tokens of the other symbologies are masked literals or hidden text. They are not
        // decoded here, so these builders draw no bars: nothing is written for the barcode.

        /// <summary>Codabar: masked tokens, not decoded; no bars.</summary>
        protected void AddCodabarBars(string tokens, int wide, int narrow) => NoBars(Start, v => Position = v);

        /// <summary>EAN-8 and EAN-13: masked tokens, not decoded; no bars.</summary>
        protected void AddEanBars(string tokens, int module) => NoBars(Start, v => Position = v);

        /// <summary>Code 128: tokens from hidden tables, not decoded; no bars.</summary>
        protected void AddCode128Bars(string tokens, int module) => NoBars(Offset, v => Position = v);

        /// <summary>Code 93: masked tokens, not decoded; no bars.</summary>
        protected void AddCode93Bars(string barCodeText, int iniWidth) => NoBars(Offset, v => Position = v);

        /// <summary>Interleaved 2 of 5: tokens from hidden tables, not decoded; no bars.</summary>
        protected void AddItfBars(string tokens, int wide, int narrow) => NoBars(Offset, v => Position = v);

        /// <summary>UPC-A and UPC-E: masked tokens, not decoded; no bars.</summary>
        protected void AddUpcBars(string tokens, int module) => NoBars(StartPosition, v => CurrentPosition = v);

        void NoBars(int start, Action<int> end)
        {
            end(start);
            Length = start;
            Header = null;
        }

        static void Bar(byte[] row, int x, int dots)
        {
            for (int i = x; i < x + dots && i / 8 < row.Length; i++)
            {
                row[i / 8] |= (byte)(0x80 >> (i % 8));
            }
        }

        #endregion

        #region Text builders

        /// <summary>Code 39: the human-readable line with the start and stop characters.</summary>
        protected void AddCode39Text(IBuffer data) => Payload = TextLine("*" + Encoding.ASCII.GetString(data.ToArray()) + "*", Offset);

        /// <summary>Codabar, EAN-8 and EAN-13.</summary>
        protected void AddCodabarEanText(IBuffer data) => Extra = Payload = TextLine(Encoding.ASCII.GetString(data.ToArray()), Start);

        /// <summary>Code 128.</summary>
        protected void AddCode128Text(IBuffer data) => Text = Payload = TextLine(Encoding.ASCII.GetString(data.ToArray()), Offset);

        /// <summary>Code 93 and Interleaved 2 of 5.</summary>
        protected void AddCode93ItfText(IBuffer data) => Marker = Payload = TextLine(Encoding.ASCII.GetString(data.ToArray()), Offset);

        /// <summary>UPC-A and UPC-E.</summary>
        protected void AddUpcText(IBuffer data) => Pattern = Payload = TextLine(Encoding.ASCII.GetString(data.ToArray()), StartPosition);

        /// <summary>
        /// Draws <paramref name="text"/> three times the 5x7 font size (18 dots a character),
        /// centred under the bars from <paramref name="start"/> to Length; 24 rows of
        /// (Length + 7) / 8 bytes. Characters outside the font are left blank.
        /// </summary>
        byte[] TextLine(string text, int start)
        {
            int lineBytes = (Length + 7) / 8;
            var rows = new byte[TextRows * lineBytes];
            int x = start + Math.Max(0, (Length - start - text.Length * 18) / 2);
            foreach (char c in text)
            {
                int glyph = (c - 0x20) * 5;
                for (int column = 0; column < 15 && c >= 0x20 && glyph + 4 < Font.Length; column++)
                {
                    for (int row = 0; row < 21; row++)
                    {
                        int dot = x + column;
                        if ((Font[glyph + column / 3] & (1 << (row / 3))) != 0 && dot < Length)
                        {
                            rows[(row + 1) * lineBytes + dot / 8] |= (byte)(0x80 >> (dot % 8));
                        }
                    }
                }
                x += 18;
            }
            return rows;
        }

        #endregion
    }
}
