/*
 * Turns the bytes of a buffer into a token string, picks a wide and a narrow bar value for the
 * requested width mode, and passes both to AddCode39Bars, then passes the original buffer to
 * AddCode39Text. Encode calls GetStringFromBarcodeData first. If any byte has no token, that
 * method returns null and Encode stops without adding anything. The properties expose the command
 * buffer, the payload and the two position fields to callers.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage.Streams;

namespace ZaldaNo
{
    /// <summary>
    /// Holds a 256-byte command buffer, a payload that starts as null, and two positions that both
    /// start at the constructor's value.
    /// </summary>
    internal class Code39Encoder : BarcodeBase
    {
        private byte[] _BarcodeCommands;
        private byte[] _BarcodeData;
        private int _BarcodeDataPosition;
        private int _Position;

        
        /// <summary>
        /// Both position fields start equal. Position reads and writes the second field and Offset
        /// reads and writes the first, so they can differ only after a setter runs.
        /// </summary>
        public Code39Encoder(int position)
        {
            _Position = position;
            _BarcodeDataPosition = position;
            _BarcodeCommands = new byte[256];
            _BarcodeData = null;
        }

        /// <summary>
        /// A width that is missing from either table makes the indexer throw KeyNotFoundException.
        /// Both tables cover Mode1–Mode9 and ExtMode1–ExtMode9 with the same numbers, so each Ext
        /// mode draws exactly like its plain mode.
        /// </summary>
        public override void Encode(IBuffer otherData, BarcodeWidth width)
        {
            var tokens = this.GetStringFromBarcodeData(otherData);

            // Null means at least one byte could not be tokenized, so no bars or text are added.
            if (tokens != null)
            {
                Dictionary<BarcodeWidth, int> wideWidths = new Dictionary<BarcodeWidth, int>();
                wideWidths.Add(BarcodeWidth.Mode1, 6);
                wideWidths.Add(BarcodeWidth.Mode2, 9);
                wideWidths.Add(BarcodeWidth.Mode3, 12);
                wideWidths.Add(BarcodeWidth.Mode4, 5);
                wideWidths.Add(BarcodeWidth.Mode5, 8);
                wideWidths.Add(BarcodeWidth.Mode6, 10);
                wideWidths.Add(BarcodeWidth.Mode7, 4);
                wideWidths.Add(BarcodeWidth.Mode8, 6);
                wideWidths.Add(BarcodeWidth.Mode9, 8);

                wideWidths.Add(BarcodeWidth.ExtMode1, 6);
                wideWidths.Add(BarcodeWidth.ExtMode2, 9);
                wideWidths.Add(BarcodeWidth.ExtMode3, 12);
                wideWidths.Add(BarcodeWidth.ExtMode4, 5);
                wideWidths.Add(BarcodeWidth.ExtMode5, 8);
                wideWidths.Add(BarcodeWidth.ExtMode6, 10);
                wideWidths.Add(BarcodeWidth.ExtMode7, 4);
                wideWidths.Add(BarcodeWidth.ExtMode8, 6);
                wideWidths.Add(BarcodeWidth.ExtMode9, 8);

                Dictionary<BarcodeWidth, int> narrowWidths = new Dictionary<BarcodeWidth, int>();
                narrowWidths.Add(BarcodeWidth.Mode1, 2);
                narrowWidths.Add(BarcodeWidth.Mode2, 3);
                narrowWidths.Add(BarcodeWidth.Mode3, 4);
                narrowWidths.Add(BarcodeWidth.Mode4, 2);
                narrowWidths.Add(BarcodeWidth.Mode5, 3);
                narrowWidths.Add(BarcodeWidth.Mode6, 4);
                narrowWidths.Add(BarcodeWidth.Mode7, 2);
                narrowWidths.Add(BarcodeWidth.Mode8, 3);
                narrowWidths.Add(BarcodeWidth.Mode9, 4);

                narrowWidths.Add(BarcodeWidth.ExtMode1, 2);
                narrowWidths.Add(BarcodeWidth.ExtMode2, 3);
                narrowWidths.Add(BarcodeWidth.ExtMode3, 4);
                narrowWidths.Add(BarcodeWidth.ExtMode4, 2);
                narrowWidths.Add(BarcodeWidth.ExtMode5, 3);
                narrowWidths.Add(BarcodeWidth.ExtMode6, 4);
                narrowWidths.Add(BarcodeWidth.ExtMode7, 2);
                narrowWidths.Add(BarcodeWidth.ExtMode8, 3);
                narrowWidths.Add(BarcodeWidth.ExtMode9, 4);
                // The pair sets the wide-to-narrow ratio. For example, Mode1 gives 6 and 2 (3:1),
                // Mode4 gives 5 and 2 (2.5:1), and Mode7 gives 4 and 2 (2:1).
                var wide = wideWidths[width];
                var narrow = narrowWidths[width];

                this.AddCode39Bars(tokens, wide, narrow);

                AddCode39Text(otherData);
            }
        }

        /// <summary>
        /// Builds the token string by wrapping each byte's token between two {Len40} markers. For
        /// example, bytes 0x41 and 0x31 give "{Len40}{LenA}{Len49}{Len40}", and an empty buffer
        /// gives just the two markers.
        /// </summary>
        private string GetStringFromBarcodeData(IBuffer barcodeData)
        {
            // Only the bytes listed here are accepted. Any other byte rejects the whole buffer.
            Dictionary<byte, string> code39Table = new Dictionary<byte, string>();
            code39Table.Add(0x20, "{Len32}");
            code39Table.Add(0x24, "{Len36}");
            code39Table.Add(0x25, "{Len37}");
            code39Table.Add(0x2B, "{Len43}");
            code39Table.Add(0x2D, "{Len45}");
            code39Table.Add(0x2E, "{Len46}");
            code39Table.Add(0x2F, "{Len47}");
            code39Table.Add(0x30, "{Len48}");
            code39Table.Add(0x31, "{Len49}");
            code39Table.Add(0x32, "{Len50}");
            code39Table.Add(0x33, "{Len51}");
            code39Table.Add(0x34, "{Len52}");
            code39Table.Add(0x35, "{Len53}");
            code39Table.Add(0x36, "{Len54}");
            code39Table.Add(0x37, "{Len55}");
            code39Table.Add(0x38, "{Len56}");
            code39Table.Add(0x39, "{Len57}");
            code39Table.Add(0x41, "{LenA}");
            code39Table.Add(0x42, "{LenB}");
            code39Table.Add(0x43, "{LenC}");
            code39Table.Add(0x44, "{LenD}");
            code39Table.Add(0x45, "{LenE}");
            code39Table.Add(0x46, "{LenF}");
            code39Table.Add(0x47, "{LenG}");
            code39Table.Add(0x48, "{LenH}");
            code39Table.Add(0x49, "{LenI}");
            code39Table.Add(0x4A, "{LenJ}");
            code39Table.Add(0x4B, "{LenK}");
            code39Table.Add(0x4C, "{LenL}");
            code39Table.Add(0x4D, "{LenM}");
            code39Table.Add(0x4E, "{LenN}");
            code39Table.Add(0x4F, "{LenO}");
            code39Table.Add(0x50, "{LenP}");
            code39Table.Add(0x51, "{LenQ}");
            code39Table.Add(0x52, "{LenR}");
            code39Table.Add(0x53, "{LenS}");
            code39Table.Add(0x54, "{LenT}");
            code39Table.Add(0x55, "{LenU}");
            code39Table.Add(0x56, "{LenV}");
            code39Table.Add(0x57, "{LenW}");
            code39Table.Add(0x58, "{LenX}");
            code39Table.Add(0x59, "{LenY}");
            code39Table.Add(0x5A, "{LenZ}");

            var handler = barcodeData.ToArray();

            string ctm_CodeString = "{Len40}";

            for (var i = 0; i < barcodeData.Length; i++)
            {
                // TryGetValue sets the out value to null when the key is missing, so this null
                // check is what detects an unknown byte.
                string writerBaseJs = null;
                code39Table.TryGetValue(handler[i], out writerBaseJs);
                if (writerBaseJs == null)
                {
                    return null;
                }
                ctm_CodeString = ctm_CodeString + writerBaseJs;
            }

            // The closing marker is added only after every byte has matched.
            ctm_CodeString = ctm_CodeString + "{Len40}";
            
            return ctm_CodeString;
        }

        /// <summary>
        /// Starts as the 256-byte array made in the constructor. A setter can replace it with an
        /// array of any length.
        /// </summary>
        public override byte[] Pattern
        {
            get { return _BarcodeCommands; }
            set { _BarcodeCommands = value; }
        }

        public override byte[] Payload
        {
            get { return _BarcodeData; }
            set { _BarcodeData = value; }
        }

        public override int Position
        {
            get { return _BarcodeDataPosition; }
            set { _BarcodeDataPosition = value; }
        }

        public override int Offset
        {
            get { return _Position; }
            set { _Position = value; }
        }
    }
}
