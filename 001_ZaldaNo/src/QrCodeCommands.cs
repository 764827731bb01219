/*
 * Builds printer byte commands for two-dimensional barcodes and appends them to a list the caller
 * owns. WriteQrCode, WritePdf417Code and WriteBarcodeLabel clamp their sizing arguments and emit
 * the printer's own barcode commands with length-prefixed data. WriteRasterImage instead encodes
 * the data through QrEncoder, scales the symbol up and sends it as raster dot rows, using GetGray
 * to decide which pixels print. No method keeps state between calls, and each builds its own level
 * lookup, so the appended bytes follow the order the caller invokes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage.Streams;

namespace ZaldaNo
{
    /// <summary>
    /// QRCode command to Printer.
    /// </summary>
    internal class QrCodeCommands
    {
        /// <summary>
        /// Barcode raw command.
        /// </summary>
        /// <param name="commandsList">SendCommand</param>
        /// <param name="barcodeData">barcode data</param>
        /// <param name="line">barcode line</param>
        /// <param name="column">barcode column</param>
        /// <param name="level">error correction level</param>
        /// <param name="module">barcode module</param>
        /// <param name="aspect">barcode aspect</param>
        public static void WriteQrCode(List<byte> commandsList, IBuffer barcodeData, int line, int column, Pdf417Level level, int module, int aspect)
        {
            #region QRCodeLevel dictionary

            // Maps each Pdf417Level to a raw byte from 0 to 8; a level outside these nine keys
            // makes the lookup below throw KeyNotFoundException.
            var levelCommand = new Dictionary<Pdf417Level, byte>()
            {
                {Pdf417Level.ECC0, 0x00},
                {Pdf417Level.ECC1, 0x01},
                {Pdf417Level.ECC2, 0x02},
                {Pdf417Level.ECC3, 0x03},
                {Pdf417Level.ECC4, 0x04},
                {Pdf417Level.ECC5, 0x05},
                {Pdf417Level.ECC6, 0x06},
                {Pdf417Level.ECC7, 0x07},
                {Pdf417Level.ECC8, 0x08},
            };

            #endregion


            #region check QRCode parameter

            if (line < 3)
            {
                line = 0;
            }
            if (line > 90)
            {
                line = 90;
            }
            if (column < 1)
            {
                column = 0;
            }
            if (column > 30)
            {
                column = 30;
            }

            if (line == 0 && column == 0)
            {
                // Invalid value
                column = 1;
            }

            // Module and aspect are clamped to 2 through 8 inclusive before each is cast to a
            // single byte.
            if (module < 2)
            {
                module = 2;
            }
            if (module > 8)
            {
                module = 8;
            }

            if (aspect < 2)
            {
                aspect = 2;
            }
            if (aspect > 8)
            {
                aspect = 8;
            }

            #endregion


            #region set QRCode command

            // Sets the QRCode line and column count
            commandsList.AddRange(new byte[]
            {
                0x1b, 0x1d, 0x78, 0x53, 0x30, 0x01, (byte)line, (byte)column
            });

            // Sets the QRCode level
            commandsList.AddRange(new byte[]
            {
                0x1b, 0x1d, 0x78, 0x53, 0x31, levelCommand[level]
            });

            // Sets the QRCode model
            commandsList.AddRange(new byte[]
            {
                0x1b, 0x1d, 0x78, 0x53, 0x32, (byte)module
            });

            //Sets the QRCode barcode element area ratio (aspect ratio)
            commandsList.AddRange(new byte[]
            {
                0x1b, 0x1d, 0x78, 0x53, 0x33, (byte)aspect
            });


            #endregion

            #region send the command.

            // The data length is split into a little-endian pair, low byte length % 256 and high
            // byte length / 256, e.g. 300 bytes gives 44 and 1; the pair can express at most 65535
            // bytes.
            var length1 = (char)(barcodeData.Length % 256);
            var length2 = (char)(barcodeData.Length / 256);


            commandsList.AddRange(new byte[]
            {
                0x1b, 0x1d, 0x78, 0x44, (byte) length1, (byte) length2
            });


            // Data bytes are appended one at a time between the length header and the closing
            // sequence, so the header count must equal the buffer's length.
            var buffer = barcodeData.ToArray();
            for (var i = 0; i < buffer.Length; i++)
            {
                var data = buffer[i];
                commandsList.AddRange(new byte[] { data });
            }

            // This sequence is appended last, after every setting and data byte.
            commandsList.AddRange(new byte[] { 0x1b, 0x1d, 0x78, 0x50 });


            #endregion
        }

        /// <summary>
        /// Barcode as raster image.
        /// </summary>
        /// <param name="commandsList">SendCommand</param>
        /// <param name="barcodeData">QRCode data</param>
        /// <param name="line">QRCode line</param>
        /// <param name="column">QRCode column</param>
        /// <param name="level">QRCode level</param>
        /// <param name="module">QRCode module</param>
        /// <param name="aspect">QRCode aspect</param>
        /// <param name="position">QRCode position</param>
        public static void WriteRasterImage(List<byte> commandsList, IBuffer barcodeData, int line, int column, Pdf417Level level, int module, int aspect, int position)
        {
            #region QRCodeLevel Dictionary

            // Levels map to the ints 0 through 8 for QrEncoder.ErrorLevel; a level outside these
            // keys throws KeyNotFoundException.
            var levelCommand = new Dictionary<Pdf417Level, int>()
            {
                {Pdf417Level.ECC0, 0x00},
                {Pdf417Level.ECC1, 0x01},
                {Pdf417Level.ECC2, 0x02},
                {Pdf417Level.ECC3, 0x03},
                {Pdf417Level.ECC4, 0x04},
                {Pdf417Level.ECC5, 0x05},
                {Pdf417Level.ECC6, 0x06},
                {Pdf417Level.ECC7, 0x07},
                {Pdf417Level.ECC8, 0x08},
            };

            #endregion


            #region check QRCode parameter

            if (line < 3)
            {
                line = 0;
            }
            if (line > 90)
            {
                line = 90;
            }

            if (column < 1)
            {
                column = 0;
            }
            if (column > 30)
            {
                column = 30;
            }

            if (module < 2)
            {
                module = 2;
            }
            if (module > 8)
            {
                module = 8;
            }

            if (aspect < 2)
            {
                aspect = 2;
            }
            if (aspect > 8)
            {
                aspect = 8;
            }

            #endregion


            // The encoder is set up from the clamped values and the whole buffer; isEncoded later
            // decides whether any dots are drawn.
            var encoder = new QrEncoder();
            encoder.Mode = 0;
            encoder.Rows = line;
            encoder.Columns = column;
            encoder.ErrorLevel = levelCommand[level];
            encoder.ModuleSize = (byte)module;
            encoder.AspectRatio = aspect;
            encoder.Data = barcodeData.ToArray();
            encoder.DataLength = (int)barcodeData.Length;
            bool isEncoded = encoder.Encode();

            // The encoder's two-dimensional Matrix is flattened row by row, so entry [row, col]
            // lands at row * matrixColumns + col.
            int matrixRows = encoder.Matrix.GetLength(0);
            int matrixColumns = encoder.Matrix.GetLength(1);
            int[] matrixData = new int[matrixRows * matrixColumns];
            for (int row = 0; row < matrixRows; row++)
            {
                for (int col = 0; col < matrixColumns; col++)
                {
                    matrixData[matrixColumns * row + col] = encoder.Matrix[row, col];
                }
            }


            int imageDataWidth = encoder.Width;
            int imageDataHeight = encoder.Height;

            int widthMultiple, heightMultiple;

            float rateOfSizeWidth, rateOfSizeHeight;

            byte[] convertPixelData;
            int dataPosition;

            // The output image is the encoder's Width by Height, scaled by ModuleSize in each
            // direction, e.g. a 25 by 25 symbol with module 4 becomes 100 by 100 pixels.
            widthMultiple = imageDataWidth * encoder.ModuleSize;
            heightMultiple = imageDataHeight * encoder.ModuleSize;
            uint[] imageData = new uint[widthMultiple * heightMultiple];

            // Both ratios equal 1 / ModuleSize, which maps each output pixel back to its source
            // pixel.
            rateOfSizeWidth = (float)imageDataWidth / (float)widthMultiple;
            rateOfSizeHeight = (float)imageDataHeight / (float)heightMultiple;

            // printYPixel / 8 = 74 is the row stride used when reading matrixData, so row y starts
            // at entry y * 74.
            int printYPixel = 592;
            int imageposition = 0;
            uint[] pixelData;

            pixelData = new uint[imageDataHeight * imageDataWidth];

            // When encoding fails, pixelData and imageData stay all zero and no pixel matches the
            // black value, so every row below is blank and no raster row is emitted.
            if (isEncoded)
            {
                for (int y = 0; y < imageDataHeight; y++)
                {
                    int maskData = (y * (printYPixel / 8));

                    for (int x = 0; x < imageDataWidth; x++)
                    {
                        // Column x is tested as bit 0x80 >> (x % 8) of entry x / 8 in the row,
                        // most significant bit first; a set bit becomes opaque black and a clear
                        // bit opaque white.
                        if ((matrixData[maskData + (x / 8)] & (0x80 >> (x % 8))) != 0)
                        {
                            pixelData[imageposition] = 0xFF000000;
                        }
                        else
                        {
                            pixelData[imageposition] = 0xFFFFFFFF;
                        }
                        imageposition++;
                    }
                }

                imageposition = 0;

                // Nearest-neighbour upscaling: each output pixel copies the source pixel at the
                // truncated scaled position, e.g. with module 4, output x 10 reads source x 2 (10
                // * 0.25 = 2.5).
                for (int y = 0; y < heightMultiple; y++)
                {
                    for (int x = 0; x < widthMultiple; x++)
                    {
                        float srcX = x * rateOfSizeWidth;
                        float srcY = y * rateOfSizeHeight;

                        int iSrcX = (int)srcX;
                        int iSrcY = (int)srcY;

                        imageData[imageposition++] = pixelData[iSrcY * imageDataWidth + iSrcX];
                    }
                }
            }

            // Each pixel becomes four bytes that start as 0xFF; only black pixels have their first
            // three bytes zeroed, which GetGray reads as B, G and R.
            convertPixelData = Enumerable.Repeat((byte)0xFF, heightMultiple * widthMultiple * 4).ToArray();
            dataPosition = 0;

            for (int i = 0; i < heightMultiple * widthMultiple; i++)
            {
                if (imageData[i] == 0xFF000000)
                {
                    convertPixelData[dataPosition] = 0x00;
                    convertPixelData[dataPosition + 1] = 0x00;
                    convertPixelData[dataPosition + 2] = 0x00;
                }
                dataPosition += 4;
            }

            int printImageDataWidth = widthMultiple;
            int printImageDataHeight = heightMultiple;
            byte[] pixels = convertPixelData;

            #region check parameter

            // set maxcount
            if (printImageDataWidth > 1024)
            {
                printImageDataWidth = 1024;
            }

            // position is clamped to 0 through 1024, and the width is cut so that position plus
            // width never passes 1024 dots, e.g. position 1000 with width 100 leaves 24 dots.
            if (position < 0)
            {
                position = 0;
            }
            if (position > 1024)
            {
                position = 1024;
            }
            if ((position + printImageDataWidth) > 1024)
            {
                printImageDataWidth = 1024 - position;
            }

            #endregion


            // Since there is a limit to the amount of data that one command can send.
            // Several commands are called here.

            int nFeed = 0;

            // Raster rows and feed commands are collected here in order and joined into one buffer
            // after the loop.
            List<byte[]> commandSet = new List<byte[]>();


            for (int y = 0; y < printImageDataHeight; y++)
            {
                // Each row starts with 0x62 and a little-endian count of (position + width + 7) /
                // 8 data bytes, e.g. position 3 and width 100 give 13, so the array holds 16
                // bytes.
                byte[] rasterGraphics = new byte[3 + (position + printImageDataWidth + 7) / 8];

                rasterGraphics[0] = 0x62;
                rasterGraphics[1] = (byte)(((position + printImageDataWidth + 7) / 8) % 256);
                rasterGraphics[2] = (byte)(((position + printImageDataWidth + 7) / 8) / 256);



                int p = 3;
                int nReDataPos = -1;

                // Writes one zero byte for each started group of 8 offset dots, i.e. ceil(position
                // / 8) bytes, e.g. 1 byte for position 3.
                for (long i = 0; i < position; i += 8)
                {
                    rasterGraphics[p++] = 0x00;
                }

                int i2 = 0;
                int n1 = 0;

                // When position is not a multiple of 8, p steps back onto the last zero byte,
                // which is rebuilt from the first 8 - position % 8 pixels shifted into its low
                // bits; for position 3, five pixels fill bits 4 to 0 and the top three bits stay
                // clear as offset.
                if (position % 8 > 0)
                {
                    i2 = 8 - position % 8;
                    p--;

                    byte temp = 0x00;

                    for (int i = 0; i < i2; i++)
                    {
                        temp <<= 1;
                        if (n1 < printImageDataWidth)
                        {
                            // A pixel becomes a dot when the mean of its B, G and R is below 0x7F,
                            // so black pixels (gray 0) print and white pixels (gray 255) do not.
                            if (GetGray((uint)widthMultiple, (uint)y, pixels, n1) < 0x7F)
                            {
                                temp |= 0x01;
                            }
                            n1++;
                        }
                    }
                    if (temp != 0x00)
                    {
                        nReDataPos = p;
                    }
                    rasterGraphics[p++] = temp;
                }
                // Packs the remaining pixels eight per byte, most significant bit first; once n1
                // reaches the width, the remaining shifts pad the last byte with zero bits. i2
                // counts the dots already covered, starting after any partial first byte.
                while (i2 < printImageDataWidth)
                {
                    byte temp = 0x00;

                    for (int j = 0; j < 8; j++)
                    {
                        temp <<= 1;
                        if (n1 < printImageDataWidth)
                        {
                            if (GetGray((uint)widthMultiple, (uint)y, pixels, n1) < 0x7F)
                            {
                                temp |= 0x01;
                            }
                            n1++;
                        }
                    }
                    // nReDataPos holds the index of the last byte with a dot, which is used to
                    // trim trailing empty bytes from the row.
                    if (temp != 0x00)
                    {
                        nReDataPos = p;
                    }

                    rasterGraphics[p++] = temp;

                    i2 += 8;
                }

                if (nReDataPos != -1)
                {
                    if (true)
                    {
                        // The row is cut just after its last nonzero byte, and the header count is
                        // rewritten to p - 3, the number of data bytes kept.
                        p = nReDataPos + 1;

                        rasterGraphics[1] = (byte)((p - 3) % 256);
                        rasterGraphics[2] = (byte)((p - 3) / 256);
                    }

                    // Blank rows before this one were counted in nFeed instead of being sent. They
                    // are flushed as feed commands carrying three ASCII digits: 100 per command
                    // while at least 100 remain, then the remainder, e.g. 123 gives "100" and then
                    // "023".
                    while (nFeed != 0)
                    {
                        byte[] graphicsFeed = new byte[] { 0x1B, 0x2A, 0x72, 0x59, 0x31, 0x30, 0x30, 0x00 };
                        if (nFeed >= 100)
                        {
                            nFeed -= 100;
                        }
                        else
                        {
                            graphicsFeed[4] = (byte)('0' + nFeed / 100); nFeed %= 100; // Hundred (e.g '1' for 100)
                            graphicsFeed[5] = (byte)('0' + nFeed / 10); nFeed %= 10; // Tens (.e.g '1' for 10)
                            graphicsFeed[6] = (byte)('0' + nFeed); nFeed = 0; // Units
                        }
                        commandSet.Add(graphicsFeed.ToArray());
                    }
                    commandSet.Add(rasterGraphics.ToArray());
                }
                else
                {
                    // A row with no dots is not sent and only adds one to the pending feed count;
                    // blank rows after the last row with dots never become a feed command.
                    nFeed++;
                }
            }

            // The total length is summed first so that every command can be copied into a single
            // array in the order it was collected.
            int bufferLength = 0;
            foreach (byte[] command in commandSet)
            {
                bufferLength += command.Length;
            }

            byte[] sendBuffer = new byte[bufferLength];
            int offset = 0;
            foreach (byte[] command in commandSet)
            {
                Array.Copy(command, 0, sendBuffer, offset, command.Length);
                offset += command.Length;
            }
            commandsList.AddRange(sendBuffer.ToArray());
        }

        /// <summary>
        /// Gets the gray value from the position of the image buffer if it is specified in the color specification of 32 bits
        /// Ignore the alpha value and convert it to a gray scale (256 values) from the remaining RGB
        /// </summary>
        /// <param name="width">Image width (number of pixels)</param>
        /// <param name="height">Row of the pixel</param>
        /// <param name="pixels">Image buffer</param>
        /// <param name="count">Column of the pixel</param>
        /// <returns></returns>
        private static int GetGray(uint width, uint height, byte[] pixels, int count)
        {
            // The initial address where the pixel data begins in the pixels array: Calculates height x width + the number of rows from the beginning
            int position = (int)(height * width + count) * 4;

            // The byte offset is (row * width + column) * 4, so width must be the full image width
            // widthMultiple and not the trimmed print width; e.g. row 2, column 5 in a
            // 100-pixel-wide image starts at byte 820.
            byte b = pixels[position];     // B
            byte g = pixels[position + 1]; // G
            byte r = pixels[position + 2]; // R
            byte a = pixels[position + 3];

            // Returns the integer mean of the three channels, from 0 to 255, so white gives 255
            // and black gives 0.
            return (r + g + b) / 3;
        }


        /// <summary>
        /// Barcode command (GS ( k).
        /// </summary>
        /// <param name="commandsList"></param>
        /// <param name="barcodeData"></param>
        /// <param name="line"></param>
        /// <param name="column"></param>
        /// <param name="level"></param>
        /// <param name="module"></param>
        /// <param name="aspect"></param>
        public static void WritePdf417Code(List<byte> commandsList, IBuffer barcodeData, int line, int column, Pdf417Level level, int module, int aspect)
        {
            #region QRCodeLevel dictionary

            // Levels are sent as the ASCII digits '0' to '8' rather than as raw bytes.
            var levelCommand = new Dictionary<Pdf417Level, char>()
            {
                {Pdf417Level.ECC0, '0'},
                {Pdf417Level.ECC1, '1'},
                {Pdf417Level.ECC2, '2'},
                {Pdf417Level.ECC3, '3'},
                {Pdf417Level.ECC4, '4'},
                {Pdf417Level.ECC5, '5'},
                {Pdf417Level.ECC6, '6'},
                {Pdf417Level.ECC7, '7'},
                {Pdf417Level.ECC8, '8'},
            };

            #endregion

            #region check QRCode parameter

            // Clamping matches WriteQrCode: a line below 3 becomes 0, a column below 1 becomes 0,
            // and both at 0 forces column to 1.
            if (line < 3)
            {
                line = 0;
            }
            if (line > 90)
            {
                line = 90;
            }

            if (column < 1)
            {
                column = 0;
            }
            if (column > 30)
            {
                column = 30;
            }

            if (line == 0 && column == 0)
            {
                // Invalid value
                column = 1;
            }


            if (module < 2)
            {
                module = 2;
            }
            if (module > 8)
            {
                module = 8;
            }

            if (aspect < 2)
            {
                aspect = 2;
            }
            if (aspect > 8)
            {
                aspect = 8;
            }

            #endregion


            // Set QRCode Column
            commandsList.AddRange(new byte[]
            {
                0x1D, 0x28, 0x6B, 0x03, 0x00,
                0x30, 0x41, (byte)column
            });
            // Set QRCode Line
            commandsList.AddRange(new byte[]
            {
                0x1D, 0x28, 0x6B, 0x03, 0x00,
                0x30, 0x42, (byte)line
            });
            // Set QRCode Module
            commandsList.AddRange(new byte[]
            {
                0x1D, 0x28, 0x6B, 0x03, 0x00,
                0x30, 0x43, (byte)module
            });
            // Set QRCode Aspect
            commandsList.AddRange(new byte[]
            {
                0x1D, 0x28, 0x6B, 0x03, 0x00,
                0x30, 0x44, (byte)aspect
            });

            // Set QRCode Level
            commandsList.AddRange(new byte[]
            {
                0x1D, 0x28, 0x6B, 0x04, 0x00,
                0x30, 0x45, 0x30, (byte)levelCommand[level]
            });

            // The GS ( k length pair counts the three function bytes 0x30 0x50 0x30 plus the data,
            // low byte first, e.g. 10 data bytes give 13 and 0.
            var lenghtOfDataByte = (char)((3 + barcodeData.Length) % 256);
            var lenghtOfDataQuotient = (char)((3 + barcodeData.Length) / 256);

            commandsList.AddRange(new byte[]
            {
                0x1D, 0x28, 0x6B,
                (byte)lenghtOfDataByte,
                (byte)lenghtOfDataQuotient,
                0x30, 0x50, 0x30
            });


            // Data follows the store header directly, so its byte count must equal the length
            // given there.
            var data = barcodeData.ToArray();

            for (var i = 0; i < data.Length; i++)
            {
                var byteData = data[i];
                commandsList.AddRange(new byte[] { byteData });
            }


            // Run print QRCode
            commandsList.AddRange(new byte[]
            {
                0x1D, 0x28, 0x6B, 0x03,
                0x00, 0x30, 0x51, 0x30
            });
        }


        /// <summary>
        /// Barcode command (ESC Z).
        /// </summary>
        /// <param name="commandsList"></param>
        /// <param name="barcodeData"></param>
        /// <param name="line"></param>
        /// <param name="column"></param>
        /// <param name="level"></param>
        /// <param name="module"></param>
        /// <param name="aspect"></param>
        public static void WriteBarcodeLabel(List<byte> commandsList, IBuffer barcodeData, int line, int column, Pdf417Level level, int module, int aspect)
        {
            #region QRCodeLevel dictionary

            // Raw level bytes from 0 to 8, sent as the second parameter of the ESC Z command.
            var levelCommand = new Dictionary<Pdf417Level, byte>()
            {
                {Pdf417Level.ECC0, 0x00},
                {Pdf417Level.ECC1, 0x01},
                {Pdf417Level.ECC2, 0x02},
                {Pdf417Level.ECC3, 0x03},
                {Pdf417Level.ECC4, 0x04},
                {Pdf417Level.ECC5, 0x05},
                {Pdf417Level.ECC6, 0x06},
                {Pdf417Level.ECC7, 0x07},
                {Pdf417Level.ECC8, 0x08},
            };

            #endregion

            #region check QRCode parameter

            // Unlike the other methods here, a column below 1 becomes 1 and not 0, and aspect has
            // its own range of 2 to 5.
            if (column < 1)
            {
                column = 1;
            }
            if (column > 30)
            {
                // Max is 30
                column = 30;
            }

            if (module < 2)
            {
                module = 2;
            }
            if (module > 8)
            {
                // Max is 8
                module = 8;
            }

            if (aspect < 2)
            {
                aspect = 2;
            }
            if (aspect > 5)
            {
                // Max is 5
                aspect = 5;
            }

            #endregion


            // Select Model(Cell size, error correction level)
            commandsList.AddRange(new byte[]
            {
                0x1d, 0x5a, 0x00,
            });

            // Set Cell size
            commandsList.AddRange(new byte[]
            {
                0x1d, 0x77, (byte)module,
            });

            // Low and high bytes of the data length, e.g. 520 bytes gives 8 and 2; they are placed
            // after column, level and aspect.
            var dataLengthLower = (char)(barcodeData.Length % 256);
            var dataLengthHight = (char)(barcodeData.Length / 256);

            commandsList.AddRange(new byte[]
            {
                0x1b, 0x5a, (byte)column, levelCommand[level], (byte)aspect,
                (byte)dataLengthLower, (byte)dataLengthHight
            });


            var data = barcodeData.ToArray();

            for (var i = 0; i < data.Length; i++)
            {
                var byteData = data[i];
                commandsList.AddRange(new byte[] { byteData });
            }

            // The data is followed by a single 0x0a byte.
            commandsList.AddRange(new byte[] { 0x0a });
        }

        public static void WritePlaceholder(List<byte> commandsList, IBuffer barcodeData, int line, int column, Pdf417Level level, int module, int aspect)
        {
        }
    }
}
