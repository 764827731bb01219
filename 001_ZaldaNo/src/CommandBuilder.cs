/*
 * Builds a byte stream of commands for a 160 by 40 pixel display: each interface method appends
 * one command, text control code or raw block to a shared list, and nothing is sent from here.
 * Callers read the result either through GetCommands, which copies the list and keeps it, or
 * through PassThrouhCommands, which wraps the bytes in a length-prefixed header and empties the
 * list. Bitmaps take a longer path: they are dithered, averaged to grey, thresholded and packed
 * column by column into 800 bytes before being appended. Enum-based commands map each option to a
 * fixed code byte and fall back to a default code for any unlisted value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Storage.Streams;
using CodePageType = ZaldaNo.DisplayCodePageType;
using CursorMode = ZaldaNo.DisplayCursorMode;
using ContrastLevel = ZaldaNo.DisplayContrastMode;

namespace ZaldaNo
{
    internal class CommandBuilder : IDisplayCommandBuilder
    {
        /// <summary>
        /// Bitmap width in pixels; every image is dithered to this width, and it is also the number
        /// of packed columns.
        /// </summary>
        private static uint k_DISPLAY_MODEL_WIDTH_POSITION = 160;
        /// <summary>
        /// Bitmap height in pixels; must stay a multiple of 8 so that each column packs into whole
        /// bytes.
        /// </summary>
        private static uint k_DISPLAY_MODEL_HEIGHT_POSITION = 40;
        /// <summary>
        /// Bytes per pixel column: 40 / 8 = 5, so a full bitmap is 160 * 5 = 800 bytes.
        /// </summary>
        private static uint k_unitByte = k_DISPLAY_MODEL_HEIGHT_POSITION / 8;
        /// <summary>
        /// Accumulates every appended command in call order; it is only emptied when
        /// PassThrouhCommands is read.
        /// </summary>
        private List<byte> _commandArray;

        public CommandBuilder()
        {
            _commandArray = new List<byte>();
        }

        public IBuffer PassThrouhCommands
        {
            // Reading this property has a side effect: it takes a snapshot of the pending bytes
            // and then clears the list. A second read in a row therefore returns only the header
            // with a length of 0.
            get
            {
                List<byte> list = new List<byte>();
                IBuffer data = _commandArray.ToArray().AsBuffer();

                _commandArray.Clear();
                byte low = (byte)(data.Length % 256U);
                byte high = (byte)(data.Length / 256U);
                // Pass-through header is ESC GS B @ followed by the payload length as a 16-bit
                // little-endian value (low byte, then high byte). For example, 300 bytes gives low =
                // 44, high = 1. Payloads of 65536 bytes or more wrap the high byte and the stated
                // length no longer matches.
                list.AddRange(new byte[6]
                {
                    27,
                    29,
                    66,
                    64,
                    low,
                    high
                });
                list.AddRange(data.ToArray());

                return list.ToArray().AsBuffer();
            }
        }

        void IDisplayCommandBuilder.AppendByte(byte data)
        {
            var list = new byte[1] { data };

            _commandArray.AddRange(list);
        }

        /// <summary>
        /// Copies the whole buffer into the command list; an empty buffer adds nothing.
        /// </summary>
        void IDisplayCommandBuilder.AppendData(IBuffer otherData)
        {
            var array = new byte[otherData.Length];

            using (DataReader dataReader = DataReader.FromBuffer(otherData))
            {
                dataReader.ReadBytes(array);
            }

            _commandArray.AddRange(array);
        }

        void IDisplayCommandBuilder.AppendBytes(byte[] bytes)
        {
            _commandArray.AddRange(bytes);
        }

        /// <summary>
        /// Unlike PassThrouhCommands, this returns a copy and leaves the pending bytes in place, so
        /// later appends add to the same stream.
        /// </summary>
        IBuffer IDisplayCommandBuilder.GetCommands()
        {
            return _commandArray.ToArray().AsBuffer();
        }

        void IDisplayCommandBuilder.AppendBackSpace()
        {
            _commandArray.Add((byte)0x08);
        }

        void IDisplayCommandBuilder.AppendHorizontalTab()
        {
            _commandArray.Add((byte)0x09);
        }

        void IDisplayCommandBuilder.AppendLineFeed()
        {
            _commandArray.Add((byte)0x0a);
        }

        void IDisplayCommandBuilder.AppendCarriageReturn()
        {
            _commandArray.Add((byte)0x0d);
        }

        IAsyncAction IDisplayCommandBuilder.AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion)
        {
            return AppendBitmapAsync(bitmapDecoder, diffusion).AsAsyncAction();
        }

        /// <summary>
        /// The image is dithered first and then averaged to grey. Each of the 160 columns is packed
        /// into 5 bytes, top pixel first in the most significant bit. The result is appended after
        /// the two-byte bitmap prefix.
        /// </summary>
        private async Task AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion)
        {
            var ESC_BITMAP = new byte[] { 0x1b, 0x20 };
            var imageControl = new ImageDitherer();

            // 입력 받은 이미지의 크기가 지정된 크기와 일치하지 않는 경우 처리.
            if ((bitmapDecoder.PixelWidth != k_DISPLAY_MODEL_WIDTH_POSITION) || (bitmapDecoder.PixelHeight != k_DISPLAY_MODEL_HEIGHT_POSITION))
            {
                await imageControl.DitherAsync(bitmapDecoder, diffusion, k_DISPLAY_MODEL_WIDTH_POSITION, k_DISPLAY_MODEL_HEIGHT_POSITION);
            }
            else
            {
                await imageControl.DitherWithRotationAsync(bitmapDecoder, diffusion, k_DISPLAY_MODEL_WIDTH_POSITION, false, ImageRotation.Normal);
            }

            // Monochrmoe화 된 pixel을 2차원 배열에 저장.
            int[,] pixels = GetGrayscalePixels(imageControl.Width, imageControl.Height, imageControl.PixelData);

            // 1byte에 8개의 pixel을 포함할 수 있으므로
            // 이미지 폭 x 높이 픽셀의 수를 구하여 800 배열 생성.
            byte[] data = new byte[k_DISPLAY_MODEL_WIDTH_POSITION * k_unitByte];

            // Print Image 구성
            for (uint i = 0, bit = 0; i < k_DISPLAY_MODEL_WIDTH_POSITION; i++)
            {
                // Byte j of column i covers rows j*8 to j*8+7. For example, column 3 with j = 1
                // fills data[3 * 5 + 1] = data[16] from rows 8 to 15.
                for (uint j = 0; j < k_unitByte; j++)
                {
                    byte unitByte = 0;

                    for (byte k = 0; k < 8; k++)
                    {
                        // Shifting before setting the bit leaves the first pixel read, the
                        // topmost, in the high bit after eight passes.
                        unitByte <<= 1;

                        // Averaged values of 128 to 255 set the bit; 0 to 127 leave it clear. The
                        // index reaches at most [159, 39], so the dithered image must supply that
                        // range within the padded array.
                        if (pixels[i, j * 8 + k] > 127)
                            unitByte |= 0x01;

                        bit++;
                    }

                    // Columns are stored one after another, five bytes each, so a column's bytes
                    // are contiguous in the output.
                    data[i * k_unitByte + j] = unitByte;
                }
            }

            // The prefix must come before the 800 data bytes, because the data carries no length
            // of its own.
            _commandArray.AddRange(ESC_BITMAP);
            _commandArray.AddRange(data);
        }

        /// <summary>
        /// Expects the pixel bytes in BGRA order with at least width * height * 4 bytes; a shorter
        /// array throws when indexed. The result is indexed [x, y].
        /// </summary>
        private int[,] GetGrayscalePixels(uint width, uint height, byte[] pixels)
        {
            var pixelList = new List<int>();

            // Bitmap을 BGRA 형식으로 생성한 경우,
            // Alpha byte 앞의 byte 3개의 값(BGR)을 평균 낸 값으로 Monochrome화 진행
            // byte[]로 저장된 pixel을 BGRA의 4바이트로 나누어 BGR의 평균을 int list에 저장
            for (int i = 0; i < (width * 4 * height); i += 4)
            {
                int Blue = pixels[i];
                int Green = pixels[i + 1];
                int Red = pixels[i + 2];
                int Alpha = pixels[i + 3];

                // Grey level is the integer mean of blue, green and red, with alpha ignored. For
                // example, B = 10, G = 20, R = 31 gives 61 / 3 = 20.
                pixelList.Add((Blue + Green + Red) / 3);
            }

            // The array has 7 spare columns and rows beyond the image; unfilled cells stay 0 and
            // so read as clear bits in the packing loop.
            var result = new int[width + 7, height + 7];

            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // Converts the row-major list (index i * width + j) into column-first [x, y]
                    // addressing for the packing loop.
                    result[j, i] = pixelList.ToArray()[i * width + j];
                }
            }

            return result;
        }

        void IDisplayCommandBuilder.AppendInternational(DisplayInternationalType internationalType)
        {
            byte internationalCode;

            // Codes run from 0x00 to 0x0d in enum order. Any unlisted value falls back to 0x00,
            // the same code as USA.
            switch (internationalType)
            {
                case DisplayInternationalType.USA:
                    internationalCode = 0x00;
                    break;

                case DisplayInternationalType.France:
                    internationalCode = 0x01;
                    break;

                case DisplayInternationalType.Germany:
                    internationalCode = 0x02;
                    break;

                case DisplayInternationalType.UK:
                    internationalCode = 0x03;
                    break;

                case DisplayInternationalType.Denmark:
                    internationalCode = 0x04;
                    break;

                case DisplayInternationalType.Sweden:
                    internationalCode = 0x05;
                    break;

                case DisplayInternationalType.Italy:
                    internationalCode = 0x06;
                    break;

                case DisplayInternationalType.Spain:
                    internationalCode = 0x07;
                    break;

                case DisplayInternationalType.Japan:
                    internationalCode = 0x08;
                    break;

                case DisplayInternationalType.Norway:
                    internationalCode = 0x09;
                    break;

                case DisplayInternationalType.Denmark2:
                    internationalCode = 0x0a;
                    break;

                case DisplayInternationalType.Spain2:
                    internationalCode = 0x0b;
                    break;

                case DisplayInternationalType.LatinAmerica:
                    internationalCode = 0x0c;
                    break;

                case DisplayInternationalType.Korea:
                    internationalCode = 0x0d;
                    break;

                default:
                    internationalCode = 0x00;
                    break;
            }

            var command = new byte[]
            {
                0x1b, 0x52, internationalCode
            };

            _commandArray.AddRange(command);
        }

        void IDisplayCommandBuilder.AppendCodePage(CodePageType codePageType)
        {
            byte codePageCode;

            // Codes run from 0x30 to 0x3d. Any unlisted value falls back to 0x30, the same code as
            // CP437.
            switch (codePageType)
            {
                case CodePageType.CP437:
                    codePageCode = 0x30;
                    break;

                case CodePageType.Katakana:
                    codePageCode = 0x31;
                    break;

                case CodePageType.CP850:
                    codePageCode = 0x32;
                    break;

                case CodePageType.CP860:
                    codePageCode = 0x33;
                    break;

                case CodePageType.CP863:
                    codePageCode = 0x34;
                    break;

                case CodePageType.CP865:
                    codePageCode = 0x35;
                    break;

                case CodePageType.CP1252:
                    codePageCode = 0x36;
                    break;

                case CodePageType.CP866:
                    codePageCode = 0x37;
                    break;

                case CodePageType.CP852:
                    codePageCode = 0x38;
                    break;

                case CodePageType.CP858:
                    codePageCode = 0x39;
                    break;

                case CodePageType.Japanese:
                    codePageCode = 0x3a;
                    break;

                case CodePageType.SimplifiedChinese:
                    codePageCode = 0x3b;
                    break;

                case CodePageType.TraditionalChinese:
                    codePageCode = 0x3c;
                    break;

                case CodePageType.Hangul:
                    codePageCode = 0x3d;
                    break;

                default:
                    codePageCode = 0x30;
                    break;
            }

            var command = new byte[]
            {
                0x1b, 0x52, codePageCode
            };

            _commandArray.AddRange(command);
        }

        void IDisplayCommandBuilder.AppendDeleteToEndOfLine()
        {
            var command = new byte[]
            {
                0x1b, 0x5b, 0x30, 0x4b
            };

            _commandArray.AddRange(command);
        }

        void IDisplayCommandBuilder.AppendClearScreen()
        {
            var command = new byte[]
            {
                0x1b, 0x5b, 0x32, 0x4a
            };

            _commandArray.AddRange(command);
        }

        void IDisplayCommandBuilder.AppendHomePosition()
        {
            var command = new byte[]
            {
                0x1b, 0x5b, 0x48, 0x27
            };

            _commandArray.AddRange(command);
        }

        /// <summary>
        /// The on/off flag is sent as a raw byte of 0x01 or 0x00 between the fixed prefix and 0x50.
        /// </summary>
        void IDisplayCommandBuilder.AppendTurnOn(bool turnOn)
        {
            byte turnOnCode;

            if (turnOn == true)
                turnOnCode = 0x01;
            else
                turnOnCode = 0x00;

            var command = new byte[]
            {
                0x1b, 0x5b, turnOnCode, 0x50
            };

            _commandArray.AddRange(command);
        }

        /// <summary>
        /// Column x must be 1 to 20 and row y must be 1 to 2; each is reset to 1 on its own when
        /// out of range. For example, (25, 2) becomes x = 1, y = 2.
        /// </summary>
        void IDisplayCommandBuilder.AppendSpecifiedPosition(int x, int y)
        {
            if (!(1 <= x && x <= 20))
                x = 1;

            if (!(1 <= y && y <= 2))
                y = 1;

            // Row comes before column in the sequence, sent as raw bytes separated by 0x3b. The
            // (25, 2) example therefore produces 1b 5b 02 3b 01 48.
            var command = new byte[]
            {
                0x1b, 0x5b, (byte)y, 0x3b, (byte)x, 0x48
            };

            _commandArray.AddRange(command);
        }

        void IDisplayCommandBuilder.AppendCursorMode(CursorMode cursorMode)
        {
            byte cursorModeCode;

            // Any value other than Off, Blink or On sends 0x00, the same code as Off.
            switch (cursorMode)
            {
                case CursorMode.Off:
                    cursorModeCode = 0x00;
                    break;

                case CursorMode.Blink:
                    cursorModeCode = 0x01;
                    break;

                case CursorMode.On:
                    cursorModeCode = 0x02;
                    break;

                default:
                    cursorModeCode = 0x00;
                    break;
            }

            var command = new byte[]
            {
                0x1b, 0x5c, 0x3f, 0x4c, 0x43, cursorModeCode
            };

            _commandArray.AddRange(command);
        }

        void IDisplayCommandBuilder.AppendContrastMode(ContrastLevel contrastMode)
        {
            byte contrastModeCode;

            // Listed levels map to 0x00 to 0x02 and 0x04 to 0x06. Any other value, including one
            // between Minus1 and Plus1, sends the middle code 0x03.
            switch (contrastMode)
            {
                case ContrastLevel.Minus3:
                    contrastModeCode = 0x00;
                    break;

                case ContrastLevel.Minus2:
                    contrastModeCode = 0x01;
                    break;

                case ContrastLevel.Minus1:
                    contrastModeCode = 0x02;
                    break;

                case ContrastLevel.Plus1:
                    contrastModeCode = 0x04;
                    break;

                case ContrastLevel.Plus2:
                    contrastModeCode = 0x05;
                    break;

                case ContrastLevel.Plus3:
                    contrastModeCode = 0x06;
                    break;

                default:
                    contrastModeCode = 0x03;
                    break;
            }

            var command = new byte[]
            {
                0x1b, 0x5c, 0x3f, 0x4c, 0x44, contrastModeCode, 0x3d
            };

            _commandArray.AddRange(command);
        }

        /// <summary>
        /// Index and code are cast to bytes, so values above 255 keep only their low 8 bits; for
        /// example, 300 becomes 44. The font bytes are appended only when code is nonzero. With
        /// code 0, the registration header is sent alone.
        /// </summary>
        void IDisplayCommandBuilder.AppendUserDefinedCharacter(int index, int code, byte[] font)
        {
            var userDefinedCharacterRegistration = new byte[]
            {
                0x1b, 0x5c, 0x3f, 0x4c, 0x57, 0x01, 0x3b, (byte)index, 0x3b, (byte)code, 0x3b
            };

            _commandArray.AddRange(userDefinedCharacterRegistration);

            if (code != 0)
                _commandArray.AddRange(font);
        }

        void IDisplayCommandBuilder.AppendUserDefinedDbcsCharacter(int index, int code, byte[] font)
        {
            // The two-byte code is split high byte first. For example, 45217 gives 45217 / 256 =
            // 176 (0xB0) and 45217 % 256 = 161 (0xA1). Codes above 65535 lose their upper bits in
            // the high-byte cast.
            var userDefinedDbcsCharacterRegistration = new byte[]
            {
                0x1b, 0x5c, 0x3f, 0x4c, 0x57, 0x02, 0x3b, (byte)index, 0x3b, (byte)(code / 256), (byte)(code % 256), 0x3b
            };

            _commandArray.AddRange(userDefinedDbcsCharacterRegistration);

            // As with the single-byte version, a code of 0 sends the header without font data.
            if (code != 0)
                _commandArray.AddRange(font);
        }
    }
}
