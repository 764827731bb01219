/*
 * Builds an EAN-13 barcode from 12 or 13 ASCII digits. Encode computes a check digit from the
 * first twelve bytes, stores it as the thirteenth, and passes the 13 bytes to GetString. GetString
 * uses the first digit only to choose the parity table for each left-half digit and maps the other
 * twelve to glyph strings framed by separator strings. If every digit maps, the inherited
 * AddEanBars draws the string at a module width chosen from the BarcodeWidth, and
 * AddCodabarEanText receives the 13 digits. Any unmapped byte leaves nothing drawn.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;

namespace ZaldaNo
{
    class Ean13Barcode : BarcodeBase
    {
        private byte[] _head = null;
        private byte[] _data = null;
        private int _height = 0;
        private int _width = 0;

        /// <summary>
        /// Start and Position both take the given position, Pattern starts as a zero-filled
        /// 256-byte array and Extra as null.
        /// </summary>
        public Ean13Barcode(int position)
        {
            this.Position = position;
            this.Start = position;

            this.Pattern = new byte[256];

            this.Extra = null;
        }
        public override void Encode(Windows.Storage.Streams.IBuffer otherData, BarcodeWidth width)
        {
            // Only 12 or 13 bytes are accepted; any other length returns without drawing.
            List<int> validLengths = new List<int>() {
                12,
                13,
            };

            if (!validLengths.Contains((int)otherData.Length))
            {
                return;
            }

            // Always 13 bytes. A supplied 13th byte is copied in by the loop below and then
            // overwritten with the computed check digit.
            byte[] data = new byte[13];

            byte[] _otherData = otherData.ToArray();
            // Weighted sum over the first twelve bytes, where even indices weigh 1 and odd indices
            // weigh 3. For 123456789012 the sum is 92, and 10 - 92 % 10 = 8, so the check byte is
            // '8'. Bytes are not checked as digits here. A non-digit still produces some sum, but
            // it then fails the lookup in GetString, so nothing is drawn.
            int temp = 0;
            for (int i = 0; i < 12; i++)
            {
                if ((i % 2) == 0)
                {
                    temp += (_otherData[i] - 48);
                }
                else
                {
                    temp += (_otherData[i] - 48) * 3;
                }
            }
            // A sum already divisible by 10 gives 10 here, which is folded to 0 so the check stays
            // a single digit.
            temp = 10 - temp % 10;
            if (temp == 10)
            {
                temp = 0;
            }
            // Adding 0x30 turns the value 0 to 9 into its ASCII digit byte.
            temp += (byte)0x30;

            for (int i = 0; i < _otherData.Length; i++)
            {
                data[i] = _otherData[i];
            }
            data[12] = (byte)temp;

            // A null result means some digit had no glyph, and then neither bars nor text are
            // added.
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
        /// Reads exactly 13 bytes through index, so the buffer must hold at least 13, which Encode
        /// always provides. The first digit produces no glyph of its own; firstMap turns it into a
        /// parity flag for the left half. Any byte missing from its map makes the method return
        /// null.
        /// </summary>
        private string GetString(Windows.Storage.Streams.IBuffer barcodeData)
        {
            // The low six bits of each value choose, from the first left digit to the sixth, which
            // table is used: a set bit selects leftEvenEncMap and a clear bit selects
            // leftOddEncMap. For '1' the value 11 is 001011, giving odd, odd, even, odd, even,
            // even. For '0' the value is 0, so all six digits use the odd table.
            Dictionary<byte, byte> firstMap = new Dictionary<byte, byte>{
                {
                    (byte)0x30,(byte)0
                },
                {
                    (byte)0x31,(byte)11
                },
                {
                    (byte)0x32,(byte)13
                },
                {
                    (byte)0x33,(byte)14
                },
                {
                    (byte)0x34,(byte)19
                },
                {
                    (byte)0x35,(byte)25
                },
                {
                    (byte)0x36,(byte)28
                },
                {
                    (byte)0x37,(byte)21
                },
                {
                    (byte)0x38,(byte)22
                },
                {
                    (byte)0x39,(byte)26
                }
            };
            // Glyph strings for left-half digits read with a clear flag bit, keyed by ASCII '0' to
            // '9'.
            Dictionary<byte, string> leftOddEncMap = new Dictionary<byte, string>(){
                {
                    (byte)0x30,StringLookup.a("", 59904)
                },
                {
                    (byte)0x31,StringLookup.a("", 62284)
                },
                {
                    (byte)0x32,StringLookup.a("", 60371)
                },
                {
                    (byte)0x33,StringLookup.a("", 59035)
                },
                {
                    (byte)0x34,StringLookup.a("", 58342)
                },
                {
                    (byte)0x35,StringLookup.a("", 58724)
                },
                {
                    (byte)0x36,StringLookup.a("", 59620)
                },
                {
                    (byte)0x37,StringLookup.a("", 59258)
                },
                {
                    (byte)0x38,StringLookup.a("", 59312)
                },
                {
                    (byte)0x39,StringLookup.a("", 61207)
                }
            };
            // Glyph strings for left-half digits read with a set flag bit, keyed the same way.
            Dictionary<byte, string> leftEvenEncMap = new Dictionary<byte, string>(){
                {
                    (byte)0x30,StringLookup.a("", 61331)
                },
                {
                    (byte)0x31,StringLookup.a("", 60484)
                },
                {
                    (byte)0x32,StringLookup.a("", 62256)
                },
                {
                    (byte)0x33,StringLookup.a("", 57833)
                },
                {
                    (byte)0x34,StringLookup.a("", 58467)
                },
                {
                    (byte)0x35,StringLookup.a("", 58188)
                },
                {
                    (byte)0x36,StringLookup.a("", 59115)
                },
                {
                    (byte)0x37,StringLookup.a("", 60552)
                },
                {
                    (byte)0x38,StringLookup.a("", 58295)
                },
                {
                    (byte)0x39,StringLookup.a("", 62224)
                }
            };
            // Glyph strings for all six right-half digits, which need no parity choice.
            Dictionary<byte, string> rightEncMap = new Dictionary<byte, string>(){
                {
                    (byte)0x30,StringLookup.a("", 58115)
                },
                {
                    (byte)0x31,StringLookup.a("", 57650)
                },
                {
                    (byte)0x32,StringLookup.a("", 61381)
                },
                {
                    (byte)0x33,StringLookup.a("", 58758)
                },
                {
                    (byte)0x34,StringLookup.a("", 62321)
                },
                {
                    (byte)0x35,StringLookup.a("", 63260)
                },
                {
                    (byte)0x36,StringLookup.a("", 59578)
                },
                {
                    (byte)0x37,StringLookup.a("", 60496)
                },
                {
                    (byte)0x38,StringLookup.a("", 58699)
                },
                {
                    (byte)0x39,StringLookup.a("", 60196)
                }
            };

            string resultString = null;
            byte[] prefromedbytesArray = barcodeData.ToArray();

            // The same lookup opens and closes the result, and a different one sits between the
            // two halves.
            resultString = StringLookup.a("", 57600);
            int index = 0;
            // Consumes the first digit and advances index to 1; a non-digit first byte returns
            // null at once.
            if (!firstMap.TryGetValue(prefromedbytesArray[index++], out byte flag))
            {
                return null;
            }
            for (int i = 0; i < 6; i++)
            {
                string num = null;
                // Bit 0x20 is tested first, and the shift after each digit moves the next lower
                // bit into that position. Only six shifts happen and only bit 5 is read, so bits
                // pushed out of the byte do not matter.
                if ((flag & 0x20) != 0)
                {
                    leftEvenEncMap.TryGetValue(prefromedbytesArray[index++], out num);
                }
                else
                {
                    leftOddEncMap.TryGetValue(prefromedbytesArray[index++], out num);
                }

                if (null == num)
                {
                    return null;
                }

                resultString += num;

                flag <<= 1;
            }
            // Separator between the left digits (indices 1 to 6) and the right digits.
            resultString += StringLookup.a("", 63145);

            for (int i = 0; i < 6; i++)
            {
                // Reads indices 7 to 12, the last of which is the check digit, all through
                // rightEncMap.
                rightEncMap.TryGetValue(prefromedbytesArray[index++], out string num);

                if (null == num)
                {
                    return null;
                }

                resultString += num;
            }
            resultString += StringLookup.a("", 57600);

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
        /// Start lives in _height and Position in _width.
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
