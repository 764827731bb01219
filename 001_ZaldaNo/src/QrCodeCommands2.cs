/*
 * Appends QR code printer commands to a caller-supplied byte list in four encodings.
 * AppendQrStoredData, AppendQrGsCommands and AppendQrEscZCommands each pass the raw data bytes to
 * the printer together with model, error-correction level and cell size settings, using the ESC GS
 * y, GS ( k and ESC Z command families respectively. AppendQrRasterImage instead renders the
 * symbol with ZXing and converts each pixel row to a bit-image row command, replacing runs of
 * blank rows with counted skip commands; GetPixelCol supplies each pixel's grey level. Each method
 * clamps the cell size to 2–8 and holds no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using Windows.Storage.Streams;
using ZXing;

namespace ZaldaNo
{
    class QrCodeCommands2
    {
        /// <summary>
        /// Emits three ESC GS y S setting commands (model, level, cell size), then an ESC GS y D
        /// command whose two-byte length is followed by the data, and finally ESC GS y P.
        /// </summary>
        public static void AppendQrStoredData(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
            Dictionary<QrCodeModel, char> cmdModel = new Dictionary<QrCodeModel, char>()
                                                {
                                                    {QrCodeModel.No1, '1'},
                                                    {QrCodeModel.No2, '2'}
                                                };
            Dictionary<QrCodeLevel, char> cmdLevel = new Dictionary<QrCodeLevel, char>()
                                                         {
                                                             {QrCodeLevel.L, '0'},
                                                             {QrCodeLevel.M, '1'},
                                                             {QrCodeLevel.Q, '2'},
                                                             {QrCodeLevel.H, '3'}
                                                         };
            // The clamped cell size is later sent as a raw byte, so 2–8 go out as 0x02–0x08.
            if (cell < 2)
            {
                cell = 2;
            }
            if (cell > 8)
            {
                cell = 8;
            }

            commandsList.AddRange(new byte[] { 0x1b /* ESC */, 0x1d /* GS */, 0x79 /* y */, 0x53 /* S */, 0x30 /* '0' */, (byte)cmdModel[model] });
            commandsList.AddRange(new byte[] { 0x1b /* ESC */, 0x1d /* GS */, 0x79 /* y */, 0x53 /* S */, 0x31 /* '1' */, (byte)cmdLevel[level] });
            commandsList.AddRange(new byte[] { 0x1b /* ESC */, 0x1d /* GS */, 0x79 /* y */, 0x53 /* S */, 0x32 /* '2' */, (byte)cell });

            // The length is split into little-endian low and high bytes: 300 bytes gives L = 44
            // and H = 1. Only lengths up to 65535 fit, because the byte cast drops any higher
            // bits.
            byte L = (byte)(otherData.Length % 256);
            byte H = (byte)(otherData.Length / 256);
            commandsList.AddRange(new byte[] { 0x1b /* ESC */, 0x1d /* GS */, 0x79 /* y */, 0x44 /* D */, 0x31 /* '1' */, 0x00, L, H });

            byte[] dataArray = otherData.ToArray();
            for (int index = 0; index < dataArray.Length; index++)
            {
                byte data = dataArray[index];
                commandsList.AddRange(new byte[] { data });
            }
            // The closing ESC GS y P command follows the data bytes and carries no parameters.
            commandsList.AddRange(new byte[] { 0x1b /* ESC */, 0x1d /* GS */, 0x79 /* y */, 0x50 /* P */ });
        }

        /// <summary>
        /// Renders the data as a QR image with cell-by-cell pixels, then converts it to one raster
        /// row command per pixel row, with dark pixels as set bits. The image is shifted right by
        /// position dots within a 1024-dot limit, and rows with no dark pixels are emitted as skip
        /// counts instead of row data.
        /// </summary>
        public static void AppendQrRasterImage(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell, int position)
        {
            Dictionary<QrCodeLevel, ZXing.QrCode.Internal.ErrorCorrectionLevel> cmdLevel = new Dictionary<QrCodeLevel, ZXing.QrCode.Internal.ErrorCorrectionLevel>()
                                     {
                                         {QrCodeLevel.L, ZXing.QrCode.Internal.ErrorCorrectionLevel.L},
                                         {QrCodeLevel.M, ZXing.QrCode.Internal.ErrorCorrectionLevel.M},
                                         {QrCodeLevel.Q, ZXing.QrCode.Internal.ErrorCorrectionLevel.Q},
                                         {QrCodeLevel.H, ZXing.QrCode.Internal.ErrorCorrectionLevel.H}
                                     };

            if (cell < 2)
            {
                cell = 2;
            }
            if (cell > 8)
            {
                cell = 8;
            }

            // Create string
            byte[] dataArray = new byte[otherData.Length];

            // The buffer is read into bytes and decoded as UTF-8 text because the ZXing writer
            // takes a string; the CHARACTER_SET hint makes it encode that text back as UTF-8.
            using (DataReader dataReader = DataReader.FromBuffer(otherData))
            {
                dataReader.ReadBytes(dataArray);
            }

            string text = Encoding.UTF8.GetString(dataArray, 0, dataArray.Length);

            BarcodeWriterPixelData writer = new BarcodeWriterPixelData();
            writer.Format = ZXing.BarcodeFormat.QR_CODE;
            // With a requested size of 1 and no margin, ZXing enlarges the output to the symbol's
            // module count, so this first Write yields one pixel per module (for example, 21 × 21
            // for a version 1 symbol).
            writer.Options.Width = 1;
            writer.Options.Height = 1;
            writer.Options.Margin = 0;
            writer.Options.Hints.Add(EncodeHintType.ERROR_CORRECTION, cmdLevel[level]);
            writer.Options.Hints.Add(EncodeHintType.CHARACTER_SET, "UTF-8");
            var pixelData = writer.Write(text);

            // The second pass asks for module count times cell, so each module becomes a cell ×
            // cell square: 25 modules with cell 4 gives a 100 × 100 image.
            writer.Options.Width = pixelData.Width * cell;
            writer.Options.Height = pixelData.Height * cell;

            pixelData = writer.Write(text);

            byte[] pixels = pixelData.Pixels;
            int width = pixelData.Width;
            int height = pixelData.Height;

            bool useCompressionMode = true;
            // Width and position are both held within 1024 dots, and width is cut so the image
            // ends by dot 1024: position 900 with width 300 leaves width 124.
            if (width > 1024) width = 1024;
            if (position < 0) position = 0;
            if (position > 1024) position = 1024;
            if (position + width > 1024) width = 1024 - position;

            // repeatCount holds the number of consecutive blank rows that have been seen but not
            // yet emitted.
            int repeatCount = 0;
            List<byte[]> bitImageCommandList = new List<byte[]>();
            for (int row = 0; row < height; ++row) // line count
            {
                // Each row command is 'b', a little-endian byte count and then ceil((position +
                // width) / 8) data bytes: position 10 and width 20 give 4 data bytes and a 7-byte
                // array.
                byte[] bitImageCommands = new byte[3 + ((position + width + 7) / 8)];
                bitImageCommands[0] = 0x62;
                bitImageCommands[1] = (byte)(((position + width + 7) / 8) % 256);
                bitImageCommands[2] = (byte)(((position + width + 7) / 8) / 256);
                int commandIndex = 3;
                int beginIndexToSend = -1;
                // One zero byte is written for each started group of 8 leading dots: position 10
                // writes two zero bytes, covering dots 0–15.
                for (long i = 0; i < position; i += 8)
                {
                    bitImageCommands[commandIndex++] = 0x00;
                }
                int pixelCount = 0;
                int widthCount = 0;
                // When position is not a multiple of 8, the last leading zero byte is overwritten
                // with the first 8 − position % 8 pixels. For position 10, six pixels fill the low
                // six bits, and the top two bits stay clear for dots 8 and 9.
                if ((position % 8) > 0)
                {
                    pixelCount = 8 - (position % 8);
                    commandIndex--;

                    byte column = 0x00;
                    for (int i = 0; i < pixelCount; ++i)
                    {
                        column <<= 1;
                        if (widthCount < width)
                        {
                            // A pixel whose average of R, G and B is below 0x7F counts as dark and
                            // sets the newest low bit. Earlier pixels shift toward the most
                            // significant bit, so the leftmost pixel lands in the high bit.
                            if (GetPixelCol((uint)pixelData.Width, (uint)row, pixels, widthCount) < 0x7F)
                                column |= 0x01;
                            ++widthCount;
                        }
                    }

                    if (column != 0) beginIndexToSend = commandIndex;
                    bitImageCommands[commandIndex++] = column;
                }

                // Full bytes of 8 pixels follow. Once widthCount reaches width, the remaining
                // shifts add zero bits, which pads the right edge of the last byte.
                while (pixelCount < width)
                {
                    byte column = 0x00;
                    for (int i = 0; i < 8; ++i)
                    {
                        column <<= 1;
                        if (widthCount < width)
                        {
                            if (GetPixelCol((uint)pixelData.Width, (uint)row, pixels, widthCount) < 0x7F)
                                column |= 0x01;
                            ++widthCount;
                        }
                    }

                    // beginIndexToSend ends up as the index of the last non-zero byte in the row,
                    // or stays −1 if every byte is zero.
                    if (column != 0) beginIndexToSend = commandIndex;
                    bitImageCommands[commandIndex++] = column;
                    pixelCount += 8;
                }

                if (beginIndexToSend != -1)
                {
                    if (useCompressionMode)
                    {
                        // Trailing zero bytes are dropped by rewriting the byte count so it ends
                        // at the last non-zero byte: if that byte is at index 5, the count becomes
                        // 3.
                        commandIndex = beginIndexToSend + 1;
                        bitImageCommands[1] = (byte)((commandIndex - 3) % 256);
                        bitImageCommands[2] = (byte)((commandIndex - 3) / 256);
                    }

                    // Pending blank rows are flushed before this row as ESC * r Y commands, each
                    // with three ASCII digits and a terminating zero byte. For 234 rows the loop
                    // emits "100", "100" and then "034", because counts of 100 or more are sent as
                    // "100" and reduced by 100 each time.
                    while (repeatCount > 0)
                    {
                        byte[] cmd = { 0x1b, 0x2a, 0x72, 0x59, 0x31, 0x30, 0x30, 0x00 };
                        if (repeatCount >= 100)
                        {
                            repeatCount = repeatCount - 100;
                        }
                        else
                        {
                            cmd[4] = (byte)('0' + repeatCount / 100);
                            repeatCount = repeatCount % 100;
                            cmd[5] = (byte)('0' + repeatCount / 10);
                            repeatCount = repeatCount % 10;
                            cmd[6] = (byte)('0' + repeatCount);
                            repeatCount = 0;
                        }
                        bitImageCommandList.Add(cmd.ToArray());
                    }

                    // Take copies only the header plus the possibly reduced byte count, so the
                    // trimmed zero bytes are not sent.
                    bitImageCommandList.Add(bitImageCommands.Take(3 + bitImageCommands[1] + bitImageCommands[2] * 256).ToArray());
                }
                else
                {
                    // A row with no dark pixel emits nothing here; it only lengthens the run of
                    // blank rows.
                    ++repeatCount;
                }
            }

            // Blank rows at the bottom of the image are flushed the same way once every row has
            // been processed.
            while (repeatCount > 0)
            {
                byte[] cmd = { 0x1b, 0x2a, 0x72, 0x59, 0x31, 0x30, 0x30, 0x00 };
                if (repeatCount >= 100)
                {
                    repeatCount = repeatCount - 100;
                }
                else
                {
                    cmd[4] = (byte)('0' + repeatCount / 100);
                    repeatCount = repeatCount % 100;
                    cmd[5] = (byte)('0' + repeatCount / 10);
                    repeatCount = repeatCount % 10;
                    cmd[6] = (byte)('0' + repeatCount);
                    repeatCount = 0;
                }
                bitImageCommandList.Add(cmd.ToArray());
            }

            // The row and skip commands are joined into one array, sized by summing their lengths,
            // before being appended to the caller's list.
            int commandsLength = 0;
            foreach (byte[] list in bitImageCommandList)
            {
                commandsLength += list.Length;
            }

            byte[] commands = new byte[commandsLength];

            int index = 0;
            foreach (byte[] list in bitImageCommandList)
            {
                Array.Copy(list, 0, commands, index, list.Length);
                index += list.Length;
            }

            commandsList.AddRange(commands.ToArray());
        }

        /// <summary>
        /// Reads the pixel at column count of row height from pixels stored as 4 bytes each in B,
        /// G, R, A order. It returns the mean of the three colour bytes, from 0 to 255. For
        /// example, with width 100, row 2 and column 5, the read starts at index (2 × 100 + 5) × 4
        /// = 820.
        /// </summary>
        private static int GetPixelCol(uint width, uint height, byte[] pixels, int count)
        {
            int position = (int)(height * width + count) * 4;
            byte b = pixels[position + 0];
            byte g = pixels[position + 1];
            byte r = pixels[position + 2];
            byte a = pixels[position + 3];

            return (r + g + b) / 3;
        }

        /// <summary>
        /// Emits GS ( k commands for the model, error-correction level and cell size, then a store
        /// command carrying the data, and finally a closing 'Q' '0' command. Each command declares
        /// how many bytes follow its two length bytes.
        /// </summary>
        public static void AppendQrGsCommands(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
            Dictionary<QrCodeModel, char> cmdModel = new Dictionary<QrCodeModel, char>()
                                                {
                                                    {QrCodeModel.No1, '1'},
                                                    {QrCodeModel.No2, '2'}
                                                };
            Dictionary<QrCodeLevel, char> cmdLevel = new Dictionary<QrCodeLevel, char>()
                                                         {
                                                             {QrCodeLevel.L, '0'},
                                                             {QrCodeLevel.M, '1'},
                                                             {QrCodeLevel.Q, '2'},
                                                             {QrCodeLevel.H, '3'}
                                                         };
            if (cell < 2)
            {
                cell = 2;
            }
            if (cell > 8)
            {
                cell = 8;
            }

            // pL = 4 counts the four bytes '1', 'A', the model digit and the trailing zero.
            commandsList.AddRange(new byte[] { 0x1d /* GS */, 0x28 /* ( */, 0x6b /* k */, 0x04 /* pL */, 0x00 /* pH */, 0x31 /* '1' */, 0x41 /* 'A' */, (byte)cmdModel[model], 0x00 });

            commandsList.AddRange(new byte[] { 0x1d /* GS */, 0x28 /* ( */, 0x6b /* k */, 0x03 /* pL */, 0x00 /* pH */, 0x31 /* '1' */, 0x45 /* 'E' */, (byte)cmdLevel[level] });

            commandsList.AddRange(new byte[] { 0x1d /* GS */, 0x28 /* ( */, 0x6b /* k */, 0x03 /* pL */, 0x00 /* pH */, 0x31 /* '1' */, 0x43 /* 'C' */, (byte)cell });

            // The declared length adds 3 for the '1', 'P' and '0' bytes that come before the data:
            // 20 data bytes give L = 23 and H = 0.
            byte L = (byte)((otherData.Length + 3) % 256);
            byte H = (byte)((otherData.Length + 3) / 256);
            commandsList.AddRange(new byte[] { 0x1d /* GS */, 0x28 /* ( */, 0x6b /* k */, L, H, 0x31 /* '1' */, 0x50 /* 'P' */, 0x30 /* '0' */ });

            byte[] dataArray = otherData.ToArray();
            for (int index = 0; index < dataArray.Length; index++)
            {
                byte data = dataArray[index];
                commandsList.AddRange(new byte[] { data });
            }
            // This command has no data, so its length is 3 for '1', 'Q' and '0'.
            commandsList.AddRange(new byte[] { 0x1d /* GS */, 0x28 /* ( */, 0x6b /* k */, 0x03 /* pL */, 0x00 /* pH */, 0x31 /* '1' */, 0x51 /* 'Q' */, 0x30 /* '0' */ });
        }

        /// <summary>
        /// Emits GS Z 0x02, then an ESC Z command with the error-correction level, cell size and a
        /// two-byte data length, followed by the data and a line feed.
        /// </summary>
        public static void AppendQrEscZCommands(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
            // This encoding sends the level as the ASCII letters L, M, Q and H instead of digits.
            Dictionary<QrCodeLevel, char> cmdLevel = new Dictionary<QrCodeLevel, char>()
                                                         {
                                                             {QrCodeLevel.L, 'L'},
                                                             {QrCodeLevel.M, 'M'},
                                                             {QrCodeLevel.Q, 'Q'},
                                                             {QrCodeLevel.H, 'H'}
                                                         };
            if (cell < 2)
            {
                cell = 2;
            }
            if (cell > 8)
            {
                cell = 8;
            }

            commandsList.AddRange(new byte[] { 0x1d /* GS */, 0x5a /* Z */, 0x02 });

            byte L = (byte)(otherData.Length % 256);
            byte H = (byte)(otherData.Length / 256);
            // The level is an ASCII letter, the cell size is a raw byte and the length is
            // little-endian: 300 bytes gives L = 44 and H = 1.
            commandsList.AddRange(new byte[] { 0x1b /* ESC */, 0x5a /* Z */, 0x00, (byte)cmdLevel[level], (byte)cell, L, H });

            byte[] dataArray = otherData.ToArray();
            for (int index = 0; index < dataArray.Length; index++)
            {
                byte data = dataArray[index];
                commandsList.AddRange(new byte[] { data });
            }
            // A line feed follows the data bytes as the last byte of the sequence.
            commandsList.AddRange(new byte[] { 0x0a /* LF */ });
        }

        public static void AppendQrReserved(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
        }
    }
}
