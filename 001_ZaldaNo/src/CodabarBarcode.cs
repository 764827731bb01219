/*
 * Turns a byte buffer into a Codabar barcode. Encode rejects an empty buffer and then converts
 * every byte to a glyph string through GetString. It picks a wide and a narrow bar width for the
 * requested BarcodeWidth, then hands the string and widths to the inherited AddCodabarBars and the
 * raw input bytes to AddCodabarEanText. If any byte falls outside the accepted set, GetString
 * returns null and nothing is added. The four overridden properties only store values, and the
 * constructor seeds them.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;

namespace ZaldaNo
{
    class CodabarBarcode : BarcodeBase
    {
        /// <summary>
        /// Backing stores for the overridden properties: Pattern uses _head, Extra uses _data,
        /// Start uses _height and Position uses _width, so follow the accessors rather than the
        /// field names.
        /// </summary>
        private byte[] _head = null;
        private byte[] _data = null;
        private int _height = 0;
        private int _width = 0;

        /// <summary>
        /// Start and Position both begin at the given position, Pattern gets a new zero-filled
        /// 256-byte array for each instance, and Extra stays null.
        /// </summary>
        public CodabarBarcode(int position)
        {
            this.Position = position;
            this.Start = position;

            this.Pattern = new byte[256];

            this.Extra = null;
        }

        public override void Encode(Windows.Storage.Streams.IBuffer otherData, BarcodeWidth width)
        {
            // With a minimum of 0, only an empty buffer is rejected, and it returns before any
            // lookup, so nothing is drawn.
            uint minLength = 0;

            if (otherData.Length <= minLength)
            {
                return;
            }

            // GetString gives null as soon as one byte has no glyph, so the whole barcode is
            // skipped instead of a partial one being drawn.
            string stringData = this.GetString(otherData);

            if (null != stringData)
            {
                // Wide bar width for each mode, and each ExtMode entry equals the Mode with the
                // same number. Modes 1 to 3 keep wide at three times narrow (6/2, 9/3, 12/4),
                // modes 4 to 6 at a bit over twice (5/2, 8/3, 10/4) and modes 7 to 9 at exactly
                // twice (4/2, 6/3, 8/4).
                Dictionary<BarcodeWidth, int> wideWidths = new Dictionary<BarcodeWidth, int>(){
                    {
                        BarcodeWidth.Mode1, 6
                    },
                    {
                        BarcodeWidth.Mode2, 9
                    },
                    {
                        BarcodeWidth.Mode3, 12
                    },
                    {
                        BarcodeWidth.Mode4, 5
                    },
                    {
                        BarcodeWidth.Mode5, 8
                    },
                    {
                        BarcodeWidth.Mode6, 10
                    },
                    {
                        BarcodeWidth.Mode7, 4
                    },
                    {
                        BarcodeWidth.Mode8, 6
                    },
                    {
                        BarcodeWidth.Mode9, 8
                    },
                    {
                        BarcodeWidth.ExtMode1, 6
                    },
                    {
                        BarcodeWidth.ExtMode2, 9
                    },
                    {
                        BarcodeWidth.ExtMode3, 12
                    },
                    {
                        BarcodeWidth.ExtMode4, 5
                    },
                    {
                        BarcodeWidth.ExtMode5, 8
                    },
                    {
                        BarcodeWidth.ExtMode6, 10
                    },
                    {
                        BarcodeWidth.ExtMode7, 4
                    },
                    {
                        BarcodeWidth.ExtMode8, 6
                    },
                    {
                        BarcodeWidth.ExtMode9, 8
                    }
                };

                // Narrow widths cycle 2, 3, 4 across each group of three modes and pair with the
                // wide widths above by the same key.
                Dictionary<BarcodeWidth, int> narrowWidths = new Dictionary<BarcodeWidth, int>(){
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
                        BarcodeWidth.Mode4, 2
                    },
                    {
                        BarcodeWidth.Mode5, 3
                    },
                    {
                        BarcodeWidth.Mode6, 4
                    },
                    {
                        BarcodeWidth.Mode7, 2
                    },
                    {
                        BarcodeWidth.Mode8, 3
                    },
                    {
                        BarcodeWidth.Mode9, 4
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
                        BarcodeWidth.ExtMode4, 2
                    },
                    {
                        BarcodeWidth.ExtMode5, 3
                    },
                    {
                        BarcodeWidth.ExtMode6, 4
                    },
                    {
                        BarcodeWidth.ExtMode7, 2
                    },
                    {
                        BarcodeWidth.ExtMode8, 3
                    },
                    {
                        BarcodeWidth.ExtMode9, 4
                    }
                };
                // Indexing throws KeyNotFoundException for any BarcodeWidth value missing from the
                // tables. For example, Mode5 gives wide 8 and narrow 3.
                int wide = wideWidths[width];
                int narrow = narrowWidths[width];

                this.AddCodabarBars(stringData, wide, narrow);
                // The text step receives the original input bytes, not the mapped glyph string.
                this.AddCodabarEanText(otherData);
            }
        }
        /// <summary>
        /// Maps each input byte, one for one, to a glyph string and joins them in order. The
        /// accepted bytes are ASCII $ + - . / 0 to 9 : and A to D, and lowercase a to d map to the
        /// same glyphs as their uppercase forms. No character is added before or after the input.
        /// </summary>
        private string GetString(Windows.Storage.Streams.IBuffer barcodeData)
        {
            Dictionary<byte, string> encMap = new Dictionary<byte, string>()
            {
                {
                    (byte)0x24,"\uF2A9"
                },{
                    (byte)0x2B,"\uF30E"
                },{
                    (byte)0x2D,"\uF2ED"
                },{
                    (byte)0x2E,"\uF2C8"
                },{
                    (byte)0x2F,"\uF35B"
                },{
                    (byte)0x30,"\uF2E5"
                },{
                    (byte)0x31,"\uF2C3"
                },{
                    (byte)0x32,"\uF2AC"
                },{
                    (byte)0x33,"\uF2AF"
                },{
                    (byte)0x34,"\uF2A7"
                },{
                    (byte)0x35,"\uF2E3"
                },{
                    (byte)0x36,"\uF2E6"
                },{
                    (byte)0x37,"\uF36F"
                },{
                    (byte)0x38,"\uF2C7"
                },{
                    (byte)0x39,"\uF2CA"
                },{
                    (byte)0x3A,"\uF2F2"
                },{
                    (byte)0x41,"\uF2A4"
                },{
                    (byte)0x42,"\uF2DC"
                },{
                    (byte)0x43,"\uF38E"
                },{
                    (byte)0x44,"\uF2B7"
                },{
                    (byte)0x61,"\uF2A4"
                },{
                    (byte)0x62,"\uF2DC"
                },{
                    (byte)0x63,"\uF38E"
                },{
                    (byte)0x64,"\uF2B7"
                }
            };
            string resultString = null;
            byte[] prefromedbytesArray = barcodeData.ToArray();

            for (var i = 0; i < barcodeData.Length; i++)
            {
                // TryGetValue leaves num null for an unmapped byte, which ends the whole
                // conversion with null.
                encMap.TryGetValue(prefromedbytesArray[i], out string num);
                if (null == num)
                {
                    return null;
                }

                // On the first pass resultString is still null, and C# string concatenation treats
                // null as empty, so the result is just num.
                resultString += num;
            }

            // Encode calls this only for a non-empty buffer, so a successful result always holds
            // at least one glyph.
            return resultString;
        }

        /// <summary>
        /// Plain get and set over _head, with no copying or checks.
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
        /// Start is kept in _height and Position in _width; the constructor gives both the same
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
