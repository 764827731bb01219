/*
 * Builds printer command bytes for barcodes and appends them to a byte list the caller owns.
 * AppendLegacyBarcode emits an ESC b sequence with ASCII-character parameters and a closing byte
 * 30. AppendStandardBarcode and AppendCode128Barcode emit GS H, GS h, GS w and GS k sequences, and
 * AppendBitImage draws raster rows taken from an IDataBlock made by BarcodeFactory. Code 128 and
 * Code 93 data is first rewritten by the private Encode methods, which parse a '{'-escape syntax
 * and return null to reject it; the callers then leave out the barcode command but still write
 * their other bytes. Every method is static, shares no state and only appends, so several barcodes
 * can be written in a row into one list.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage.Streams;

namespace ZaldaNo
{
    /// <summary>
    /// Holds only static members and the CodeSetState enum; each Append method writes one barcode
    /// into the list passed to it.
    /// </summary>
    internal class BarcodeCommandWriter
    {
        /// <summary>
        /// Tracks the active character set while the Code 128 encoders walk the data: '{A' starts
        /// in UpperCase, '{B' in Alphanumeric and '{C' in Numeric. ShiftOnce and ShiftLock are set
        /// by the escape '{S' from Alphanumeric and from UpperCase respectively, and each reverts
        /// at the next character or escape.
        /// </summary>
        public enum CodeSetState
        {
            UpperCase = 0,
            Alphanumeric = 1,
            Numeric = 2,
            ShiftOnce = 3,
            ShiftLock = 4
        }
        /// <summary>
        /// Writes ESC b (27, 98), four parameter bytes and the data, then a closing byte 30.
        /// Symbology, HRI flag and width are sent as ASCII characters rather than binary values,
        /// while height goes out as a raw byte.
        /// </summary>
        public static void AppendLegacyBarcode(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            Dictionary<BarcodeSymbology, char> symbologyCodes = new Dictionary<BarcodeSymbology, char> { { BarcodeSymbology.UPCE, '0' }, { BarcodeSymbology.UPCA, '1' }, { BarcodeSymbology.JAN8, '2' }, { BarcodeSymbology.JAN13, '3' }, { BarcodeSymbology.Code39, '4' }, { BarcodeSymbology.ITF, '5' }, { BarcodeSymbology.Code128, '6' }, { BarcodeSymbology.Code93, '7' }, { BarcodeSymbology.NW7, '8' } };
            // The extended widths map to the same digits as the plain modes, so Mode3 and ExtMode3
            // both send '3' and this command cannot tell them apart.
            Dictionary<BarcodeWidth, char> widthCodes = new Dictionary<BarcodeWidth, char> { { BarcodeWidth.Mode1, '1' }, { BarcodeWidth.Mode2, '2' }, { BarcodeWidth.Mode3, '3' }, { BarcodeWidth.Mode4, '4' }, { BarcodeWidth.Mode5, '5' }, { BarcodeWidth.Mode6, '6' }, { BarcodeWidth.Mode7, '7' }, { BarcodeWidth.Mode8, '8' }, { BarcodeWidth.Mode9, '9' }, { BarcodeWidth.ExtMode1, '1' }, { BarcodeWidth.ExtMode2, '2' }, { BarcodeWidth.ExtMode3, '3' }, { BarcodeWidth.ExtMode4, '4' }, { BarcodeWidth.ExtMode5, '5' }, { BarcodeWidth.ExtMode6, '6' }, { BarcodeWidth.ExtMode7, '7' }, { BarcodeWidth.ExtMode8, '8' }, { BarcodeWidth.ExtMode9, '9' } };
            Dictionary<bool, char> hriCodes = new Dictionary<bool, char> { { false, '1' }, { true, '2' } };

            // Clamped because height is written as a single byte below: 0 becomes 1 and 300
            // becomes 255.
            if (height < 1) height = 1;
            if (height > 255) height = 255;

            // All three lookups run before anything is appended, so a symbology or width missing
            // from these tables throws KeyNotFoundException and leaves the list untouched.
            char symbologyCode = symbologyCodes[symbology];
            char hriCode = hriCodes[hri];
            char widthCode = widthCodes[width];
            switch (symbology)
            {
                // Code 128 data must pass EncodeLegacyCode128; if it returns null, no ESC b header
                // or data is written, but the closing byte 30 below still is.
                case BarcodeSymbology.Code128:
                    byte[] code128Data = EncodeLegacyCode128(otherData);
                    if (code128Data != null)
                    {
                        // For Code128 with hri on, Mode2 and height 80 this gives 27, 98, '6',
                        // '2', '2', 80.
                        commandsList.AddRange(new byte[] { 27, 98, (byte)symbologyCode, (byte)hriCode, (byte)widthCode, (byte)height });
                        commandsList.AddRange(code128Data);
                    }
                    break;
                // EncodeCode93 never returns null, so this header is always written; empty data
                // yields a header followed directly by byte 30.
                case BarcodeSymbology.Code93:
                    byte[] code93Data = EncodeCode93(otherData);
                    if (code93Data != null)
                    {
                        commandsList.AddRange(new byte[] { 27, 98, (byte)symbologyCode, (byte)hriCode, (byte)widthCode, (byte)height });
                        commandsList.AddRange(code93Data);
                    }
                    break;
                // Other symbologies copy the caller's bytes unchanged, with no check of their
                // content or length here.
                default:
                    commandsList.AddRange(new byte[] { 27, 98, (byte)symbologyCode, (byte)hriCode, (byte)widthCode, (byte)height });
                    commandsList.AddRange(otherData.ToArray());
                    break;
            }
            // Byte 30 ends the legacy command and is appended on every path, including when an
            // encoder rejected the data.
            commandsList.AddRange(new byte[] { 30 });
        }

        /// <summary>
        /// Renders the barcode as raster rows instead of a printer barcode command. Append fills
        /// the block from the data and width, and Header supplies the bar pattern for one row; a
        /// null Header means nothing at all is written. Each row is 'b', a little-endian byte count
        /// and the pattern bytes, and that same row is repeated height times without clamping, so a
        /// height of 0 or below writes no bars.
        /// </summary>
        public static void AppendBitImage(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri, int position)
        {
            // position is used only here, when the block is created.
            IDataBlock block = BarcodeFactory.CreateSymbology(symbology, position);
            block.Append(otherData, width);
            byte[] header = block.Header;
            if (header != null)
            {
                // Length is treated as a count of dots and rounded up to whole bytes: 100 dots
                // give (100 + 7) / 8 = 13 bytes.
                long lineBytes = (block.Length + 7) / 8;
                byte[] line = new byte[3 + lineBytes];
                line[0] = (byte)'b';
                // The count is split into low and high bytes, e.g. 300 becomes 44 and 1.
                line[1] = (byte)(lineBytes % 256);
                line[2] = (byte)(lineBytes / 256);
                // Header must hold at least lineBytes bytes, or the copy throws
                // IndexOutOfRangeException.
                for (int i = 0; i < lineBytes; ++i)
                    line[i + 3] = block.Header[i];
                for (int row = 0; row < height; ++row)
                    commandsList.AddRange(line);
                // HRI text is drawn from Payload as 24 more raster rows, placed between two ESC *
                // r Y sequences whose fifth bytes differ (0x32 before the rows, 0x38 after).
                if (hri && block.Payload != null)
                {
                    commandsList.AddRange(new byte[] { 0x1B, 0x2A, 0x72, (byte)'Y', 0x32, 0x00 });
                    byte[] textLine = new byte[3 + lineBytes];
                    textLine[0] = (byte)'b';
                    textLine[1] = (byte)(lineBytes % 256);
                    textLine[2] = (byte)(lineBytes / 256);
                    int index = 0;
                    // index carries on across rows, so Payload is read as 24 consecutive rows of
                    // lineBytes each and must hold at least 24 * lineBytes bytes; with 13-byte
                    // rows that is 312 bytes.
                    for (int textRow = 0; textRow < 24; ++textRow)
                    {
                        for (int i = 0; i < lineBytes; ++i)
                            textLine[i + 3] = block.Payload[index++];
                        // textLine is reused, but AddRange copies its current contents, so
                        // refilling it for the next row leaves rows already appended unchanged.
                        commandsList.AddRange(textLine);
                    }
                    commandsList.AddRange(new byte[] { 0x1B, 0x2A, 0x72, (byte)'Y', 0x38, 0x00 });
                }
            }
        }

        /// <summary>
        /// Writes four GS commands in a fixed order: HRI (GS H), height (GS h), module width (GS
        /// w), then GS k with a symbology byte, a length byte and the raw data. Unlike the other
        /// writers, it encodes nothing and appends no terminator or line feed.
        /// </summary>
        public static void AppendStandardBarcode(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            Dictionary<BarcodeSymbology, byte> symbologyCodes = new Dictionary<BarcodeSymbology, byte> { { BarcodeSymbology.UPCE, 0x42 }, { BarcodeSymbology.UPCA, 0x41 }, { BarcodeSymbology.JAN8, 0x44 }, { BarcodeSymbology.JAN13, 0x43 }, { BarcodeSymbology.Code39, 0x45 }, { BarcodeSymbology.ITF, 0x46 }, { BarcodeSymbology.Code128, 0x49 }, { BarcodeSymbology.Code93, 0x48 }, { BarcodeSymbology.NW7, 0x47 } };
            // The nine plain modes cycle through 2, 3, 4 (Mode4 gives 2 again), ExtMode1 to
            // ExtMode6 give 1 to 6, and ExtMode7 to ExtMode9 give 1.
            Dictionary<BarcodeWidth, byte> widthCodes = new Dictionary<BarcodeWidth, byte> { { BarcodeWidth.Mode1, 2 }, { BarcodeWidth.Mode2, 3 }, { BarcodeWidth.Mode3, 4 }, { BarcodeWidth.Mode4, 2 }, { BarcodeWidth.Mode5, 3 }, { BarcodeWidth.Mode6, 4 }, { BarcodeWidth.Mode7, 2 }, { BarcodeWidth.Mode8, 3 }, { BarcodeWidth.Mode9, 4 }, { BarcodeWidth.ExtMode1, 1 }, { BarcodeWidth.ExtMode2, 2 }, { BarcodeWidth.ExtMode3, 3 }, { BarcodeWidth.ExtMode4, 4 }, { BarcodeWidth.ExtMode5, 5 }, { BarcodeWidth.ExtMode6, 6 }, { BarcodeWidth.ExtMode7, 1 }, { BarcodeWidth.ExtMode8, 1 }, { BarcodeWidth.ExtMode9, 1 } };
            Dictionary<bool, byte> hriCodes = new Dictionary<bool, byte> { { false, 0x00 }, { true, 0x02 } };
            // Height is sent as one byte, so it is clamped to 1..255 first.
            if (height < 1)
                height = 1;
            if (height > 255)
                height = 255;
            // hri=true sends 0x02 here, while AppendCode128Barcode sends 0x01 for the same flag.
            commandsList.AddRange(new byte[] { 0x1d, 0x48, hriCodes[hri] });
            commandsList.AddRange(new byte[] { 0x1d, 0x68, (byte)height });
            commandsList.AddRange(new byte[] { 0x1d, 0x77, widthCodes[width] });
            // The length is cast to one byte, so data longer than 255 bytes wraps: 300 bytes
            // announce 44 while all 300 are still appended.
            commandsList.AddRange(new byte[] { 0x1d, 0x6b, symbologyCodes[symbology], (byte)otherData.Length });
            commandsList.AddRange(otherData.ToArray());
        }

        /// <summary>
        /// Uses the same GS H, GS h, GS w, GS k order as AppendStandardBarcode, but Code 128 data
        /// is first converted by EncodeCode128 and a line feed (0x0a) closes the output. Its tables
        /// differ as well: hri=true sends 0x01, and ExtMode7 and ExtMode8 send widths 7 and 8.
        /// </summary>
        public static void AppendCode128Barcode(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            Dictionary<BarcodeSymbology, byte> symbologyCodes = new Dictionary<BarcodeSymbology, byte> { { BarcodeSymbology.UPCE, 0x42 }, { BarcodeSymbology.UPCA, 0x41 }, { BarcodeSymbology.JAN8, 0x44 }, { BarcodeSymbology.JAN13, 0x43 }, { BarcodeSymbology.Code39, 0x45 }, { BarcodeSymbology.ITF, 0x46 }, { BarcodeSymbology.Code128, 0x49 }, { BarcodeSymbology.Code93, 0x48 }, { BarcodeSymbology.NW7, 0x47 } };
            Dictionary<BarcodeWidth, byte> widthCodes = new Dictionary<BarcodeWidth, byte> { { BarcodeWidth.Mode1, 2 }, { BarcodeWidth.Mode2, 3 }, { BarcodeWidth.Mode3, 4 }, { BarcodeWidth.Mode4, 2 }, { BarcodeWidth.Mode5, 3 }, { BarcodeWidth.Mode6, 4 }, { BarcodeWidth.Mode7, 2 }, { BarcodeWidth.Mode8, 3 }, { BarcodeWidth.Mode9, 4 }, { BarcodeWidth.ExtMode1, 1 }, { BarcodeWidth.ExtMode2, 2 }, { BarcodeWidth.ExtMode3, 3 }, { BarcodeWidth.ExtMode4, 4 }, { BarcodeWidth.ExtMode5, 5 }, { BarcodeWidth.ExtMode6, 6 }, { BarcodeWidth.ExtMode7, 7 }, { BarcodeWidth.ExtMode8, 8 }, { BarcodeWidth.ExtMode9, 1 } };
            Dictionary<bool, byte> hriCodes = new Dictionary<bool, byte> { { false, 0x00 }, { true, 0x01 } };
            // Clamped to 1..255 because height goes out as a single byte.
            if (height < 1)
                height = 1;
            if (height > 255)
                height = 255;
            commandsList.AddRange(new byte[] { 0x1d, 0x48, hriCodes[hri] });
            commandsList.AddRange(new byte[] { 0x1d, 0x68, (byte)height });
            commandsList.AddRange(new byte[] { 0x1d, 0x77, widthCodes[width] });
            // The three setting commands are written before the data is checked, so a rejected
            // Code 128 payload leaves them in the list with no GS k after them.
            switch (symbology)
            {
                case BarcodeSymbology.Code128:
                    byte[] code128Data = EncodeCode128(otherData);
                    if (code128Data != null)
                    {
                        // The length byte counts encoded bytes, not the caller's: '{', 'B', 'A',
                        // 'B' encodes to 'A', 'B' and sends 2.
                        commandsList.AddRange(new byte[] { 0x1d, 0x6b, symbologyCodes[symbology], (byte)code128Data.Length });
                        commandsList.AddRange(code128Data);
                    }
                    break;
                default:
                    commandsList.AddRange(new byte[] { 0x1d, 0x6b, symbologyCodes[symbology], (byte)otherData.Length });
                    commandsList.AddRange(otherData.ToArray());
                    break;
            }
            // The line feed is appended on every path, including after a rejected Code 128
            // payload.
            commandsList.AddRange(new byte[] { 0x0a });
        }
        /// <summary>
        /// Leaves the list unchanged; it takes the same parameters as the other Append methods and
        /// ignores all of them.
        /// </summary>
        public static void AppendEmptyBarcode(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
        }

        /// <summary>
        /// Parses data made of '{' plus a start letter A, B or C, followed by characters and '{'
        /// escapes, and rewrites it into the '%'-escape form used by the legacy command; the start
        /// pair is not copied to the output. Malformed input returns null: fewer than two bytes, a
        /// first byte other than '{', an unknown start letter, a trailing lone '{', an escape the
        /// current set does not accept, or a character outside that set's range.
        /// </summary>
        private static byte[] EncodeLegacyCode128(IBuffer otherData)
        {
            if (otherData.Length <= 1)
                return null;

            byte[] data = otherData.ToArray();

            switch (data[0])
            {
                case 123:
                    CodeSetState codeSet = CodeSetState.Alphanumeric;
                    switch (data[1])
                    {
                        case 65:
                            codeSet = CodeSetState.UpperCase;
                            break;
                        case 66:
                            break;
                        case 67:
                            codeSet = CodeSetState.Numeric;
                            break;
                        default:
                            return null;
                    }
                    List<byte> encoded = new List<byte>();
                    // i starts after the two-byte start code; an escape uses two bytes because the
                    // handler advances i once more before the loop's own increment.
                    for (int i = 2; i < otherData.Length; ++i)
                    {
                        if (data[i] == 123)
                        {
                            if ((i + 1) >= otherData.Length)
                                return null;

                            byte escape = data[++i];
                            switch (codeSet)
                            {
                                // An escape while a shift is pending clears the shift and drops
                                // the escape pair without output, and a second '{S' rejects the
                                // data.
                                case CodeSetState.ShiftOnce:
                                    codeSet = CodeSetState.Alphanumeric;
                                    switch (escape)
                                    {
                                        case 83: // S
                                            return null;
                                        default:
                                            continue;
                                    }
                                // Handled like ShiftOnce, but the state returns to UpperCase.
                                case CodeSetState.ShiftLock:
                                    codeSet = CodeSetState.UpperCase;
                                    switch (escape)
                                    {
                                        case 83: // S
                                            return null;
                                        default:
                                            continue;
                                    }
                                // In the B set, '{1' to '{4' become the pairs '%1' to '%4', '{A'
                                // and '{C' switch sets, '{S' sets ShiftOnce and '{{' yields a
                                // literal '{'.
                                case CodeSetState.Alphanumeric:
                                    switch (escape)
                                    {
                                        case 49:
                                            encoded.Add(37);
                                            encoded.Add(49);
                                            continue;
                                        case 50:
                                            encoded.Add(37);
                                            encoded.Add(50);
                                            continue;
                                        case 51:
                                            encoded.Add(37);
                                            encoded.Add(51);
                                            continue;
                                        case 52:
                                            encoded.Add(37);
                                            encoded.Add(52);
                                            continue;
                                        case 65:
                                            codeSet = CodeSetState.UpperCase;
                                            continue;
                                        case 67:
                                            codeSet = CodeSetState.Numeric;
                                            continue;
                                        case 83:
                                            codeSet = CodeSetState.ShiftOnce;
                                            continue;
                                        case 123:
                                            encoded.Add(123);
                                            continue;
                                        default:
                                            return null;
                                    }
                                // The C set accepts only '{1' (giving '%1') and switches to A or
                                // B; '{2' to '{4', '{S' and '{{' are rejected.
                                case CodeSetState.Numeric:
                                    switch (escape)
                                    {
                                        case 49:
                                            encoded.Add(37);
                                            encoded.Add(49);
                                            continue;
                                        case 65:
                                            codeSet = CodeSetState.UpperCase;
                                            continue;
                                        case 66:
                                            codeSet = CodeSetState.Alphanumeric;
                                            continue;
                                        default:
                                            return null;
                                    }
                                // Reached in UpperCase: like the B set, except that '{B' returns
                                // to B, '{S' sets ShiftLock and there is no '{{', so a literal
                                // brace is rejected here.
                                default:
                                    switch (escape)
                                    {
                                        case 49:
                                            encoded.Add(37);
                                            encoded.Add(49);
                                            continue;
                                        case 50:
                                            encoded.Add(37);
                                            encoded.Add(50);
                                            continue;
                                        case 51:
                                            encoded.Add(37);
                                            encoded.Add(51);
                                            continue;
                                        case 52:
                                            encoded.Add(37);
                                            encoded.Add(52);
                                            continue;
                                        case 66:
                                            codeSet = CodeSetState.Alphanumeric;
                                            continue;
                                        case 67:
                                            codeSet = CodeSetState.Numeric;
                                            continue;
                                        case 83:
                                            codeSet = CodeSetState.ShiftLock;
                                            continue;
                                        default:
                                            return null;
                                    }
                            }
                        }

                        // Every escape branch above either continues or returns, so only
                        // non-escape bytes reach this switch.
                        switch (codeSet)
                        {
                            // The shift lasts for one character: the state reverts to Alphanumeric
                            // and that character is checked with the Alphanumeric rules.
                            case CodeSetState.ShiftOnce:
                                codeSet = CodeSetState.Alphanumeric;
                                goto case CodeSetState.Alphanumeric;
                            // UpperCase rules: '%' becomes '%0', control bytes 0..31 become '%'
                            // plus the byte + 64 (carriage return 13 gives '%', 'M'), and 32..95
                            // pass through; lower-case letters and higher bytes fail.
                            default:
                                if (data[i] == 37)
                                {
                                    encoded.Add(37);
                                    encoded.Add(48);
                                }
                                else if ((data[i] >= (0)) && (data[i] <= (31)))
                                {
                                    encoded.Add(37);
                                    encoded.Add((byte)(data[i] + 64));
                                }
                                else if ((data[i] >= (32)) && (data[i] <= (95)))
                                {
                                    encoded.Add(data[i]);
                                }
                                else return null;
                                break;
                            // ShiftLock also lasts for one character, reverting to UpperCase and
                            // checking that character with the UpperCase rules in default.
                            case CodeSetState.ShiftLock:
                                codeSet = CodeSetState.UpperCase;
                                goto default;
                            // B set: '%' becomes '%0', DEL (127) becomes '%5' and 32..126 pass
                            // through; control bytes 0..31 are rejected here.
                            case CodeSetState.Alphanumeric:
                                if (data[i] == 37)
                                {
                                    encoded.Add(37);
                                    encoded.Add(48);
                                }
                                else if (data[i] == 127)
                                {
                                    encoded.Add(37);
                                    encoded.Add(53);
                                }
                                else if ((data[i] >= (32)) && (data[i] <= (126)))
                                {
                                    encoded.Add(data[i]);
                                }
                                else return null;
                                break;
                            // C set: each byte is a value 0..99, not an ASCII digit, and is
                            // written as two ASCII digits, e.g. 7 gives '0', '7' and 42 gives '4',
                            // '2'; 100 and above fail.
                            case CodeSetState.Numeric:
                                if ((data[i] >= (0)) && (data[i] <= (99)))
                                {
                                    encoded.Add((byte)(data[i] / 10 + 48));
                                    encoded.Add((byte)(data[i] % 10 + 48));
                                }
                                else return null;
                                break;
                        }
                    }
                    // This can be empty, for example when the input is just '{', 'B'.
                    return encoded.ToArray();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Rewrites each byte into the '%'-escape form: '%' becomes '%0', DEL (127) becomes '%5',
        /// control bytes 0..31 become '%' plus the byte + 64 (tab 9 gives '%', 'I'), and every
        /// other byte, 128..255 included, passes through. It never returns null, and empty input
        /// gives an empty array.
        /// </summary>
        private static byte[] EncodeCode93(IBuffer otherData)
        {
            byte[] data = otherData.ToArray();
            List<byte> encoded = new List<byte>();
            for (int i = 0; i < otherData.Length; ++i)
            {
                byte value = data[i];
                switch (value)
                {
                    case 37:
                        encoded.Add(37);
                        encoded.Add(48);
                        break;
                    case 127:
                        encoded.Add(37);
                        encoded.Add(53);
                        break;
                    default:
                        if ((value >= (0)) && (value <= (31)))
                        {
                            encoded.Add(37);
                            value = (byte)(value + 64);
                            encoded.Add(value);
                        }
                        else encoded.Add(value);
                        break;
                }
            }
            return encoded.ToArray();
        }

        /// <summary>
        /// Parses the same '{'-escape syntax as EncodeLegacyCode128, with the same rejection rules,
        /// but emits the form used with GS k: '{1' to '{4' become the single bytes 0xC1 to 0xC4
        /// instead of '%' pairs, and characters are copied without '%' escaping.
        /// </summary>
        private static byte[] EncodeCode128(IBuffer otherData)
        {
            if (otherData.Length <= 1)
                return null;

            byte[] data = otherData.ToArray();

            switch (data[0])
            {
                case 123:
                    CodeSetState codeSet = CodeSetState.Alphanumeric;
                    switch (data[1])
                    {
                        case 65:
                            codeSet = CodeSetState.UpperCase;
                            break;
                        case 66:
                            break;
                        case 67:
                            codeSet = CodeSetState.Numeric;
                            break;
                        default:
                            return null;
                    }
                    List<byte> encoded = new List<byte>();
                    for (int i = 2; i < otherData.Length; ++i)
                    {
                        if (data[i] == 123)
                        {
                            if ((i + 1) >= otherData.Length)
                                return null;

                            byte escape = data[++i];
                            switch (codeSet)
                            {
                                case CodeSetState.ShiftOnce:
                                    codeSet = CodeSetState.Alphanumeric;
                                    switch (escape)
                                    {
                                        case 83: // S
                                            return null;
                                        default:
                                            continue;
                                    }
                                case CodeSetState.ShiftLock:
                                    codeSet = CodeSetState.UpperCase;
                                    switch (escape)
                                    {
                                        case 83: // S
                                            return null;
                                        default:
                                            continue;
                                    }
                                // The B set is still the only one where '{{' yields a literal '{'
                                // (123).
                                case CodeSetState.Alphanumeric:
                                    switch (escape)
                                    {
                                        case 49:
                                            encoded.Add(193);
                                            continue;
                                        case 50:
                                            encoded.Add(194);
                                            continue;
                                        case 51:
                                            encoded.Add(195);
                                            continue;
                                        case 52:
                                            encoded.Add(196);
                                            continue;
                                        case 65:
                                            codeSet = CodeSetState.UpperCase;
                                            continue;
                                        case 67:
                                            codeSet = CodeSetState.Numeric;
                                            continue;
                                        case 83:
                                            codeSet = CodeSetState.ShiftOnce;
                                            continue;
                                        case 123:
                                            encoded.Add(123);
                                            continue;
                                        default:
                                            return null;
                                    }
                                case CodeSetState.Numeric:
                                    switch (escape)
                                    {
                                        case 49:
                                            encoded.Add(193);
                                            continue;
                                        case 65:
                                            codeSet = CodeSetState.UpperCase;
                                            continue;
                                        case 66:
                                            codeSet = CodeSetState.Alphanumeric;
                                            continue;
                                        default:
                                            return null;
                                    }
                                default:
                                    switch (escape)
                                    {
                                        case 49:
                                            encoded.Add(193);
                                            continue;
                                        case 50:
                                            encoded.Add(194);
                                            continue;
                                        case 51:
                                            encoded.Add(195);
                                            continue;
                                        case 52:
                                            encoded.Add(196);
                                            continue;
                                        case 66:
                                            codeSet = CodeSetState.Alphanumeric;
                                            continue;
                                        case 67:
                                            codeSet = CodeSetState.Numeric;
                                            continue;
                                        case 83:
                                            codeSet = CodeSetState.ShiftLock;
                                            continue;
                                        default:
                                            return null;
                                    }
                            }
                        }

                        // As in the legacy encoder, only non-escape bytes arrive here, and a shift
                        // reverts before its one character is checked.
                        switch (codeSet)
                        {
                            case CodeSetState.ShiftOnce:
                                codeSet = CodeSetState.Alphanumeric;
                                goto case CodeSetState.Alphanumeric;

                            case CodeSetState.ShiftLock:
                                codeSet = CodeSetState.UpperCase;
                                goto default;
                            // B set: 32..127 pass through unchanged, DEL included; control bytes
                            // 0..31 are rejected because this form has no escape for them.
                            case CodeSetState.Alphanumeric:
                                if ((data[i] >= (32)) && (data[i] <= (127)))
                                {
                                    encoded.Add(data[i]);
                                }
                                else return null;
                                break;
                            // C set: byte values 0..99 become two ASCII digits, e.g. 5 gives '0',
                            // '5'.
                            case CodeSetState.Numeric:
                                if ((data[i] >= (0)) && (data[i] <= (99)))
                                {
                                    encoded.Add((byte)(data[i] / 10 + 48));
                                    encoded.Add((byte)(data[i] % 10 + 48));
                                }
                                else return null;
                                break;
                            // UpperCase: only 32..95 are accepted; unlike the legacy encoder, '%'
                            // is copied as is and control bytes are rejected.
                            default:
                                if ((data[i] >= (32)) && (data[i] <= (95)))
                                {
                                    encoded.Add(data[i]);
                                }
                                else return null;
                                break;
                        }
                    }
                    return encoded.ToArray();
                default:
                    return null;
            }
        }
    }
}
