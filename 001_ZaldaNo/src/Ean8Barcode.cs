/*
 * Builds an EAN-8 barcode from 7 or 8 ASCII digits. Encode computes a check digit over the first
 * seven bytes and stores it right after the input in a 9-byte array. GetString maps bytes 0 to 3
 * through the left table and bytes 4 to 7 through the right table, with separator strings at both
 * ends and in the middle. If all eight map, the inherited AddEanBars draws the result at a module
 * width from the BarcodeWidth, and AddCodabarEanText receives the full 9-byte array.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;

namespace ZaldaNo
{
    class Ean8Barcode : BarcodeBase
    {
        private byte[] _head = null;
        private byte[] _data = null;
        private int _height = 0;
        private int _width = 0;

        /// <summary>
        /// Start and Position both take the given position, Pattern starts as a zero-filled
        /// 256-byte array and Extra as null.
        /// </summary>
        public Ean8Barcode(int position)
        {
            this.Position = position;
            this.Start = position;

            this.Pattern = new byte[256];

            this.Extra = null;
        }
        public override void Encode(Windows.Storage.Streams.IBuffer otherData, BarcodeWidth width)
        {
            List<int> validLengths = new List<int>() {
                7,
                8
            };

            // Any length other than 7 or 8 returns without drawing.
            if (!validLengths.Contains((int)otherData.Length))
            {
                return;
            }

            // Nine bytes, so the check byte fits after an 8-byte input. With 7 input bytes the
            // last byte stays 0.
            byte[] data = new byte[9];

            byte[] _otherData = otherData.ToArray();
            // The weights are the reverse of the 13-digit encoder: even indices weigh 3 and odd
            // indices weigh 1. For 1234567 the sum is 3+2+9+4+15+6+21 = 60, and 10 - 60 % 10 = 10,
            // which is folded to 0, so the check byte is '0'.
            int temp = 0;
            for (int i = 0; i < 7; i++)
            {
                if ((i % 2) == 0)
                {
                    temp += (_otherData[i] - 48) * 3;
                }
                else
                {
                    temp += (_otherData[i] - 48);
                }
            }
            temp = 10 - temp % 10;
            if (temp == 10)
            {
                temp = 0;
            }
            // Adding 0x30 turns the 0 to 9 value into its ASCII digit byte.
            temp += (byte)0x30;

            for (int i = 0; i < _otherData.Length; i++)
            {
                data[i] = _otherData[i];
            }
            // The check byte goes right after the input: at index 7 for seven digits and at index
            // 8 for eight. GetString reads only indices 0 to 7, so with eight digits the bars show
            // the supplied eighth digit, and the computed byte reaches only the text step.
            data[(int)otherData.Length] = (byte)temp;

            string stringData = this.GetString(data.AsBuffer());

            if (null != stringData)
            {
                // Module width for each mode: Mode1 to Mode5 give 2 through 6, Mode6 to Mode9 all
                // give 1, and each ExtMode matches its Mode.
                Dictionary<BarcodeWidth, int> moduleWidths = new Dictionary<BarcodeWidth, int>(){
                    {
                        BarcodeWidth.Mode1, 2
                    },
                    {
                        BarcodeWidth.Mode2, 3
                    },
                    {
                        BarcodeWidth.Mode3, 4
                    },
                    {
                        BarcodeWidth.Mode4, 5
                    },
                    {
                        BarcodeWidth.Mode5, 6
                    },
                    {
                        BarcodeWidth.Mode6, 1
                    },
                    {
                        BarcodeWidth.Mode7, 1
                    },
                    {
                        BarcodeWidth.Mode8, 1
                    },
                    {
                        BarcodeWidth.Mode9, 1
                    },
                    {
                        BarcodeWidth.ExtMode1, 2
                    },
                    {
                        BarcodeWidth.ExtMode2, 3
                    },
                    {
                        BarcodeWidth.ExtMode3, 4
                    },
                    {
                        BarcodeWidth.ExtMode4, 5
                    },
                    {
                        BarcodeWidth.ExtMode5, 6
                    },
                    {
                        BarcodeWidth.ExtMode6, 1
                    },
                    {
                        BarcodeWidth.ExtMode7, 1
                    },
                    {
                        BarcodeWidth.ExtMode8, 1
                    },
                    {
                        BarcodeWidth.ExtMode9, 1
                    }
                };
                // Throws KeyNotFoundException for a BarcodeWidth value missing from the table.
                int module = moduleWidths[width];

                this.AddEanBars(stringData, module);

                this.AddCodabarEanText(data.AsBuffer());
            }
        }

        /// <summary>
        /// Reads exactly indices 0 to 7, with no parity choice. The first four bytes use
        /// leftOddEncMap and the last four use rightOddEncMap, both keyed by ASCII '0' to '9'. Any
        /// unmapped byte returns null, so Encode draws nothing.
        /// </summary>
        private string GetString(Windows.Storage.Streams.IBuffer barcodeData)
        {
            Dictionary<byte, string> leftOddEncMap = new Dictionary<byte, string>(){
                {
                    (byte)0x30,"\uF386"
                },
                {
                    (byte)0x31,"\uF2C5"
                },
                {
                    (byte)0x32,"\uF376"
                },
                {
                    (byte)0x33,"\uF3AF"
                },
                {
                    (byte)0x34,"\uF2B1"
                },
                {
                    (byte)0x35,"\uF384"
                },
                {
                    (byte)0x36,"\uF2E6"
                },
                {
                    (byte)0x37,"\uF310"
                },
                {
                    (byte)0x38,"\uF38D"
                },
                {
                    (byte)0x39,"\uF28C"
                }
            };
            Dictionary<byte, string> rightOddEncMap = new Dictionary<byte, string>(){
                {
                    (byte)0x30,"\uF2A5"
                },
                {
                    (byte)0x31,"\uF2F0"
                },
                {
                    (byte)0x32,"\uF31F"
                },
                {
                    (byte)0x33,"\uF292"
                },
                {
                    (byte)0x34,"\uF36E"
                },
                {
                    (byte)0x35,"\uF3ED"
                },
                {
                    (byte)0x36,"\uF3B8"
                },
                {
                    (byte)0x37,"\uF2CE"
                },
                {
                    (byte)0x38,"\uF2F2"
                },
                {
                    (byte)0x39,"\uF2F6"
                }
            };
            string resultString = null;
            byte[] prefromedbytesArray = barcodeData.ToArray();

            // The same separator string opens and closes the result, and a different one sits
            // between the two halves.
            resultString = "\uF3A2";
            for (int i = 0; i < 4; i++)
            {
                leftOddEncMap.TryGetValue(prefromedbytesArray[i], out string num);
                if (null == num)
                {
                    return null;
                }

                resultString += num;
            }
            resultString += "\uF2EC";

            // Bytes 4 to 7 form the right half; with seven input digits, index 7 holds the
            // computed check byte.
            for (var i = 4; i < 8; i++)
            {
                rightOddEncMap.TryGetValue(prefromedbytesArray[i], out string num);
                if (null == num)
                {
                    return null;
                }

                resultString += num;
            }
            resultString += "\uF3A2";

            return resultString;
        }

        /// <summary>
        /// Plain get and set over _head.
        /// </summary>
        public override byte[] Pattern
        {
            get
            {
                return this._head;
            }
            set
            {
                this._head = value;
            }
        }
        public override byte[] Extra
        {
            get
            {
                return this._data;
            }
            set
            {
                this._data = value;
            }
        }
        /// <summary>
        /// Start lives in _height and Position in _width; the constructor gives both the same
        /// value.
        /// </summary>
        public override int Start
        {
            get
            {
                return this._height;
            }
            set
            {
                this._height = value;
            }
        }
        public override int Position
        {
            get
            {
                return this._width;
            }
            set
            {
                this._width = value;
            }
        }
    }
}
