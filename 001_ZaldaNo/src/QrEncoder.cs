using System.Collections.Generic;
using System.Text;
using ZXing;
using ZXing.PDF417;
using ZXing.PDF417.Internal;

namespace ZaldaNo
{
    /// <summary>
    /// Encodes data as a PDF417 symbol (through ZXing) for the raster emulation. Matrix holds one
    /// entry of 8 modules (most significant bit first, set = dark) per column group, 74 groups
    /// (592 modules) a row; each symbol row is repeated AspectRatio times.
    /// </summary>
    internal sealed class QrEncoder
    {
        const int MatrixColumns = 74;

        public int Mode { get; set; }
        public int Rows { get; set; }
        public int Columns { get; set; }
        public int ErrorLevel { get; set; }
        public byte ModuleSize { get; set; }
        public int AspectRatio { get; set; }
        public byte[] Data { get; set; }
        public int DataLength { get; set; }

        /// <summary>The width of the symbol in modules.</summary>
        public int Width { get; private set; }

        /// <summary>The height of the symbol in modules.</summary>
        public int Height { get; private set; }

        public int[,] Matrix { get; private set; } = new int[0, MatrixColumns];

        /// <summary>Encodes Data; false when it cannot be encoded in the rows and columns asked for.</summary>
        public bool Encode()
        {
            var hints = new Dictionary<EncodeHintType, object>
            {
                { EncodeHintType.MARGIN, 0 },
                { EncodeHintType.ERROR_CORRECTION, ErrorLevel },
                { EncodeHintType.PDF417_COMPACTION, Compaction.BYTE },
                { EncodeHintType.CHARACTER_SET, "ISO-8859-1" },
                { EncodeHintType.PDF417_ASPECT_RATIO, PDF417AspectRatio.A1 },
            };
            if (Rows > 0 || Columns > 0)
            {
                hints[EncodeHintType.PDF417_DIMENSIONS] = new Dimensions(Columns > 0 ? Columns : 1, Columns > 0 ? Columns : 30, Rows > 0 ? Rows : 3, Rows > 0 ? Rows : 90);
            }
            ZXing.Common.BitMatrix symbol;
            try
            {
                symbol = new PDF417Writer().encode(Encoding.GetEncoding("ISO-8859-1").GetString(Data, 0, DataLength), BarcodeFormat.PDF_417, 0, 0, hints);
            }
            catch (WriterException)
            {
                return false;
            }
            int repeat = AspectRatio > 0 ? AspectRatio : 1;
            if (symbol.Width > MatrixColumns * 8)
            {
                return false;
            }
            Width = symbol.Width;
            Height = symbol.Height * repeat;
            Matrix = new int[Height, MatrixColumns];
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    if (symbol[x, y / repeat])
                    {
                        Matrix[y, x / 8] |= 0x80 >> (x % 8);
                    }
                }
            }
            return true;
        }
    }
}
