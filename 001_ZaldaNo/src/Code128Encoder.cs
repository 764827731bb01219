/*
 * Turns an input byte sequence that carries inline escape pairs into Code 128 symbol values, a
 * concatenated module-pattern string and a readable text copy, and hands bars and text to the base
 * class. Encode calls BuildCodeValues first; it checks the leading escape byte and start selector,
 * maps each data byte to a value for the current code set, then appends a weighted checksum and
 * the stop value 106. Any invalid input makes it return null, and Encode then emits nothing.
 * Otherwise ExtractText rescans the raw input for the text, and BuildPatternLines turns the values
 * into one pattern string. Both scanners track a CodeSetState on their own, driven by the same
 * escape byte 123.
 */
using System.Collections.Generic;
using System.Linq;
using Windows.Storage.Streams;
using System.Runtime.InteropServices.WindowsRuntime;
using CodeSetState = ZaldaNo.BarcodeCommandWriter.CodeSetState;

namespace ZaldaNo
{
    /// <summary>
    /// Holds the encoder's output state behind the four overridden properties; the constructor sets
    /// them, and the Add calls in Encode use them.
    /// </summary>
    class Code128Encoder : BarcodeBase
    {
        /// <summary>
        /// Backing fields for Buffer, Text, Offset and Position; each property reads and writes
        /// exactly one of them.
        /// </summary>
        byte[] buffer;
        byte[] text;
        int offset;
        int position;
        /// <summary>
        /// Position and Offset both start at the given position, Buffer starts as an empty 256-byte
        /// array, and Text stays null until something assigns it.
        /// </summary>
        public Code128Encoder(int position)
        {
            Position = position;
            Offset = position;
            Buffer = new byte[256];
            Text = null;
        }

        /// <summary>
        /// The width chooses a module size from a fixed table; the input must pass BuildCodeValues
        /// before any text, pattern or bars are produced.
        /// </summary>
        public override void Encode(IBuffer otherData, BarcodeWidth width)
        {
            // auto add check character at end.
            IBuffer verifiedData = this.BuildCodeValues(otherData);

            // This loop runs at most once: each path ends in break, so it acts as a block that can
            // be left early when an earlier step returns null.
            for (; verifiedData != null;)
            {
                // ExtractText takes the raw input, not the verified values, so the text is rebuilt
                // from the original bytes.
                IBuffer barcodeData = this.ExtractText(otherData);
                if (barcodeData == null)
                {
                    break;
                }
                // A null here stops encoding before any bars or text are added.
                string lines = this.BuildPatternLines(verifiedData);
                if (lines == null)
                {
                    break;
                }
                // Widths Mode1 to Mode5 and ExtMode1 to ExtMode5 map to modules 2 through 6, and
                // every Mode6 to Mode9 or ExtMode6 to ExtMode9 width maps to 1. A width not in
                // this table makes the indexer below throw KeyNotFoundException.
                Dictionary<BarcodeWidth, int> moduleWidths = new Dictionary<BarcodeWidth, int>();
                moduleWidths.Add(BarcodeWidth.Mode1, 2);
                moduleWidths.Add(BarcodeWidth.Mode2, 3);
                moduleWidths.Add(BarcodeWidth.Mode3, 4);
                moduleWidths.Add(BarcodeWidth.Mode4, 5);
                moduleWidths.Add(BarcodeWidth.Mode5, 6);
                moduleWidths.Add(BarcodeWidth.Mode6, 1);
                moduleWidths.Add(BarcodeWidth.Mode7, 1);
                moduleWidths.Add(BarcodeWidth.Mode8, 1);
                moduleWidths.Add(BarcodeWidth.Mode9, 1);
                moduleWidths.Add(BarcodeWidth.ExtMode1, 2);
                moduleWidths.Add(BarcodeWidth.ExtMode2, 3);
                moduleWidths.Add(BarcodeWidth.ExtMode3, 4);
                moduleWidths.Add(BarcodeWidth.ExtMode4, 5);
                moduleWidths.Add(BarcodeWidth.ExtMode5, 6);
                moduleWidths.Add(BarcodeWidth.ExtMode6, 1);
                moduleWidths.Add(BarcodeWidth.ExtMode7, 1);
                moduleWidths.Add(BarcodeWidth.ExtMode8, 1);
                moduleWidths.Add(BarcodeWidth.ExtMode9, 1);
                int module = moduleWidths[width];
                // Bars go in before text, and both come from the same successful pass.
                this.AddCode128Bars(lines, module);
                this.AddCode128Text(barcodeData);
                break;
            }
        }

        /// <summary>
        /// Skips the first byte, reads the start selector at index 1 and copies the remaining bytes
        /// into readable text. It does not check the first byte or the selector itself and relies
        /// on BuildCodeValues having run first. Escape pairs are not copied directly: some become
        /// bytes 129 to 132 or a literal 123, and others only change the state.
        /// </summary>
        IBuffer ExtractText(IBuffer otherData)
        {
            byte[] data = otherData.ToArray();
            // Index 1 is read first, so i is at 2 when the loop starts and stays in step with jj.
            int i = 1;

            // check start character.
            CodeSetState cur = CodeSetState.Alphanumeric;
            byte code = data[i++];
            // Selector 65 picks UpperCase and 67 picks Numeric; any other selector, 66 included,
            // leaves the default Alphanumeric.
            switch (code)
            {
            case 65:
                cur = CodeSetState.UpperCase;
                break;
            case 67:
                cur = CodeSetState.Numeric;
                break;
            }
            List<byte> barcodeData = new List<byte>();
            // jj counts consumed input bytes and i indexes them. An escape pair consumes two,
            // through the extra jj++ and ++i plus the i++ before continue.
            for (int jj = 2; jj < otherData.Length; jj++)
            {
                if (data[i] == 123)
                {
                    // The byte after the escape is read without a bounds check; BuildCodeValues
                    // has already rejected input that ends on an escape.
                    byte nextCode = data[++i];
                    jj++;
                    switch (cur)
                    {
                    // A pending one-shot shift is dropped back to Alphanumeric before the escaped
                    // byte is read, so it is read the way the Alphanumeric branch reads it.
                    case CodeSetState.ShiftOnce:
                        cur = CodeSetState.Alphanumeric;
                        switch (nextCode)
                        {
                        case 49:
                            barcodeData.Add(129);
                            break;
                        case 50:
                            barcodeData.Add(130);
                            break;
                        case 51:
                            barcodeData.Add(131);
                            break;
                        case 52:
                            barcodeData.Add(132);
                            break;
                        case 65:
                            cur = CodeSetState.UpperCase;
                            break;
                        case 67:
                            cur = CodeSetState.Numeric;
                            break;
                        case 83:
                            cur = CodeSetState.ShiftOnce;
                            break;
                        case 123:
                            barcodeData.Add(123);
                            break;
                        }
                        break;
                    // Under ShiftLock an escape pair only moves the state to UpperCase, and the
                    // escaped byte adds nothing to the text.
                    case CodeSetState.ShiftLock:
                        cur = CodeSetState.UpperCase;
                        break;
                    case CodeSetState.Alphanumeric:
                        switch (nextCode)
                        {
                        case 49:
                            barcodeData.Add(129);
                            break;
                        case 50:
                            barcodeData.Add(130);
                            break;
                        case 51:
                            barcodeData.Add(131);
                            break;
                        case 52:
                            barcodeData.Add(132);
                            break;
                        case 65:
                            cur = CodeSetState.UpperCase;
                            break;
                        case 67:
                            cur = CodeSetState.Numeric;
                            break;
                        case 83:
                            cur = CodeSetState.ShiftOnce;
                            break;
                        case 123:
                            barcodeData.Add(123);
                            break;
                        }
                        break;
                    // In Numeric only 49, 65 and 66 have an effect; any other escaped byte is
                    // skipped without output.
                    case CodeSetState.Numeric:
                        switch (nextCode)
                        {
                        case 49:
                            barcodeData.Add(129);
                            break;
                        case 65:
                            cur = CodeSetState.UpperCase;
                            break;
                        case 66:
                            cur = CodeSetState.Alphanumeric;
                            break;
                        }
                        break;
                    // The default branch covers UpperCase. Here escaped 83 locks the shift instead
                    // of arming a one-shot shift, and 65 is not handled.
                    default:
                        switch (nextCode)
                        {
                        case 49:
                            barcodeData.Add(129);
                            break;
                        case 50:
                            barcodeData.Add(130);
                            break;
                        case 51:
                            barcodeData.Add(131);
                            break;
                        case 52:
                            barcodeData.Add(132);
                            break;
                        case 66:
                            cur = CodeSetState.Alphanumeric;
                            break;
                        case 67:
                            cur = CodeSetState.Numeric;
                            break;
                        case 83:
                            cur = CodeSetState.ShiftLock;
                            break;
                        }
                        break;
                    }
                    i++;
                    continue;
                }
                // Plain bytes: either shift state copies one byte and returns to Alphanumeric, so
                // ShiftLock also ends after one byte here.
                switch (cur)
                {
                case CodeSetState.ShiftOnce:
                    cur = CodeSetState.Alphanumeric;
                    barcodeData.Add(data[i]);
                    break;
                case CodeSetState.ShiftLock:
                    cur = CodeSetState.Alphanumeric;
                    barcodeData.Add(data[i]);
                    break;
                case CodeSetState.Numeric:
                    // In Numeric each byte stands for a two-digit pair and gives two digit
                    // characters. For example, 34 gives 3+48=51 and 4+48=52. Values of 100 or more
                    // would give a first digit of ten or more, but BuildCodeValues rejects them.
                    barcodeData.Add((byte)(data[i] / 10 + 48));
                    barcodeData.Add((byte)(data[i] % 10 + 48));
                    break;
                default:
                    barcodeData.Add(data[i]);
                    break;
                }

                // next code
                i++;
            }
            // The text can be longer than the input, because each Numeric byte becomes two
            // characters.
            return barcodeData.ToArray().AsBuffer();
        }

        /// <summary>
        /// Concatenates one pattern string per symbol value and then appends a final pattern after
        /// the stop value. Keys run from 0 to 106, so every value BuildCodeValues can emit has an
        /// entry.
        /// </summary>
        string BuildPatternLines(IBuffer barcodeData)
        {
            // The table is rebuilt on every call, and the order in which keys are added does not
            // affect lookups.
            Dictionary<byte, string> patterns = new Dictionary<byte, string>();
            patterns.Add(0, StringLookup.a("", 61103));
            patterns.Add(1, StringLookup.a("", 62740));
            patterns.Add(2, StringLookup.a("", 61585));
            patterns.Add(3, StringLookup.a("", 62595));
            patterns.Add(4, StringLookup.a("", 60201));
            patterns.Add(5, StringLookup.a("", 59207));
            patterns.Add(6, StringLookup.a("", 61580));
            patterns.Add(7, StringLookup.a("", 59734));
            patterns.Add(8, StringLookup.a("", 63240));
            patterns.Add(9, StringLookup.a("", 61240));
            patterns.Add(10, StringLookup.a("", 59639));
            patterns.Add(11, StringLookup.a("", 62428));
            patterns.Add(12, StringLookup.a("", 58157));
            patterns.Add(13, StringLookup.a("", 61183));
            patterns.Add(14, StringLookup.a("", 59844));
            patterns.Add(15, StringLookup.a("", 57488));
            patterns.Add(16, StringLookup.a("", 57578));
            patterns.Add(17, StringLookup.a("", 58049));
            patterns.Add(18, StringLookup.a("", 63054));
            patterns.Add(19, StringLookup.a("", 58798));
            patterns.Add(25, StringLookup.a("", 57718));
            patterns.Add(26, StringLookup.a("", 61410));
            patterns.Add(27, StringLookup.a("", 57742));
            patterns.Add(28, StringLookup.a("", 57927));
            patterns.Add(29, StringLookup.a("", 59296));
            patterns.Add(30, StringLookup.a("", 59072));
            patterns.Add(31, StringLookup.a("", 62717));
            patterns.Add(32, StringLookup.a("", 61808));
            patterns.Add(33, StringLookup.a("", 63646));
            patterns.Add(34, StringLookup.a("", 63562));
            patterns.Add(20, StringLookup.a("", 57394));
            patterns.Add(21, StringLookup.a("", 58377));
            patterns.Add(22, StringLookup.a("", 59548));
            patterns.Add(23, StringLookup.a("", 63544));
            patterns.Add(24, StringLookup.a("", 61536));
            patterns.Add(35, StringLookup.a("", 59964));
            patterns.Add(36, StringLookup.a("", 61381));
            patterns.Add(37, StringLookup.a("", 57532));
            patterns.Add(38, StringLookup.a("", 57510));
            patterns.Add(39, StringLookup.a("", 57538));
            patterns.Add(40, StringLookup.a("", 61170));
            patterns.Add(41, StringLookup.a("", 62318));
            patterns.Add(42, StringLookup.a("", 62378));
            patterns.Add(43, StringLookup.a("", 61686));
            patterns.Add(44, StringLookup.a("", 60484));
            patterns.Add(45, StringLookup.a("", 60856));
            patterns.Add(46, StringLookup.a("", 61009));
            patterns.Add(47, StringLookup.a("", 59399));
            patterns.Add(48, StringLookup.a("", 63343));
            patterns.Add(49, StringLookup.a("", 62950));
            patterns.Add(50, StringLookup.a("", 63687));
            patterns.Add(51, StringLookup.a("", 62546));
            patterns.Add(52, StringLookup.a("", 62249));
            patterns.Add(53, StringLookup.a("", 57586));
            patterns.Add(54, StringLookup.a("", 57682));
            patterns.Add(55, StringLookup.a("", 63381));
            patterns.Add(56, StringLookup.a("", 62198));
            patterns.Add(57, StringLookup.a("", 58562));
            patterns.Add(58, StringLookup.a("", 58575));
            patterns.Add(59, StringLookup.a("", 59956));
            patterns.Add(60, StringLookup.a("", 61504));
            patterns.Add(61, StringLookup.a("", 62629));
            patterns.Add(62, StringLookup.a("", 62829));
            patterns.Add(63, StringLookup.a("", 61361));
            patterns.Add(64, StringLookup.a("", 60690));
            patterns.Add(65, StringLookup.a("", 61717));
            patterns.Add(66, StringLookup.a("", 61049));
            patterns.Add(67, StringLookup.a("", 59621));
            patterns.Add(68, StringLookup.a("", 62422));
            patterns.Add(69, StringLookup.a("", 61589));
            patterns.Add(70, StringLookup.a("", 59645));
            patterns.Add(71, StringLookup.a("", 62540));
            patterns.Add(72, StringLookup.a("", 59534));
            patterns.Add(73, StringLookup.a("", 60107));
            patterns.Add(74, StringLookup.a("", 62913));
            patterns.Add(75, StringLookup.a("", 58663));
            patterns.Add(76, StringLookup.a("", 58249));
            patterns.Add(77, StringLookup.a("", 61942));
            patterns.Add(78, StringLookup.a("", 61605));
            patterns.Add(79, StringLookup.a("", 61062));
            patterns.Add(80, StringLookup.a("", 62899));
            patterns.Add(81, StringLookup.a("", 63140));
            patterns.Add(82, StringLookup.a("", 59823));
            patterns.Add(83, StringLookup.a("", 59881));
            patterns.Add(84, StringLookup.a("", 57456));
            patterns.Add(85, StringLookup.a("", 58746));
            patterns.Add(86, StringLookup.a("", 60170));
            patterns.Add(87, StringLookup.a("", 60168));
            patterns.Add(88, StringLookup.a("", 60056));
            patterns.Add(89, StringLookup.a("", 58035));
            patterns.Add(90, StringLookup.a("", 62510));
            patterns.Add(91, StringLookup.a("", 63088));
            patterns.Add(92, StringLookup.a("", 57872));
            patterns.Add(93, StringLookup.a("", 63316));
            patterns.Add(94, StringLookup.a("", 61590));
            patterns.Add(95, StringLookup.a("", 58340));
            patterns.Add(96, StringLookup.a("", 63102));
            patterns.Add(97, StringLookup.a("", 58438));
            patterns.Add(98, StringLookup.a("", 57349));
            patterns.Add(99, StringLookup.a("", 60373));
            patterns.Add(100, StringLookup.a("", 61694));
            patterns.Add(101, StringLookup.a("", 60694));
            patterns.Add(102, StringLookup.a("", 60799));
            patterns.Add(103, StringLookup.a("", 61049));
            patterns.Add(104, StringLookup.a("", 62953));
            patterns.Add(105, StringLookup.a("", 59461));
            patterns.Add(106, StringLookup.a("", 58614));
            // lines starts null; concatenating null with a string yields that string, so the first
            // pattern becomes the whole value.
            string lines = null;
            byte[] data = barcodeData.ToArray();
            for (int i = 0; i < barcodeData.Length; ++i)
            {
                string line = null;
                // The indexer throws KeyNotFoundException for a value without an entry, so the
                // null check only catches a table entry that is itself null.
                line = patterns[data[i]];
                if (line == null)
                {
                    return null;
                }
                lines += line;
            }
            // Appended after the loop, so it always closes the pattern, even after the stop value
            // 106.
            lines += StringLookup.a("", 61982);
            return lines;
        }

        /// <summary>
        /// Checks the input and builds the symbol values: start value, data values, checksum, stop.
        /// Byte 0 must be 123 and byte 1 selects the starting set (65, 66 or 67). Any other
        /// selector, a bad escape or an out-of-range data byte returns null. For example, {123, 66,
        /// 65, 66} maps 65 and 66 to 33 and 34 in Alphanumeric.
        /// </summary>
        IBuffer BuildCodeValues(IBuffer otherData)
        {
            uint l = otherData.Length;
            // Fewer than two bytes cannot hold both the leading escape and the selector.
            if (l <= 1)
            {
                return null;
            }
            byte[] data = otherData.ToArray();
            byte b = data[0];
            byte endCode = 123;
            if (b != endCode)
            {
                return null;
            }
            CodeSetState cur;
            byte code = data[1];
            switch (code)
            {
            case 65:
                cur = CodeSetState.UpperCase;
                break;
            case 66:
                cur = CodeSetState.Alphanumeric;
                break;
            case 67:
                cur = CodeSetState.Numeric;
                break;
            default:
                return null;
            }
            List<byte> barcodeData = new List<byte>();
            // The start value is 103 plus the enum value of the chosen state, so the order of
            // CodeSetState members fixes which start value each selector produces.
            barcodeData.Add((byte)(103 + (int)cur));
            int j = 2;
            // k counts consumed bytes against the length, and j indexes data. Both start at 2,
            // after the header, and both advance twice for an escape pair.
            for (int k = 2; k < otherData.Length; ++j, ++k)
            {
                if (data[j] == 123)
                {
                    // An escape as the last byte has no partner and makes the whole input invalid.
                    if (k + 1 >= otherData.Length)
                    {
                        return null;
                    }
                    byte nextCode = data[++j];
                    k++;
                    switch (cur)
                    {
                    // An escape right after a one-shot shift cancels the shift without emitting a
                    // value; a second shift, 83, is rejected.
                    case CodeSetState.ShiftOnce:
                        cur = CodeSetState.Alphanumeric;
                        if (nextCode == 83)
                        {
                            return null;
                        }
                        break;
                    case CodeSetState.ShiftLock:
                        cur = CodeSetState.UpperCase;
                        if (nextCode == 83)
                        {
                            return null;
                        }
                        break;
                    // In Alphanumeric, escapes 49 to 52 emit values 102, 97, 96 and 100. 65, 67
                    // and 83 emit 101, 99 and 98 and also change the state, and a doubled escape
                    // emits 91. Anything else fails.
                    case CodeSetState.Alphanumeric:
                        switch (nextCode)
                        {
                        case 49:
                            barcodeData.Add(102);
                            break;
                        case 50:
                            barcodeData.Add(97);
                            break;
                        case 51:
                            barcodeData.Add(96);
                            break;
                        case 52:
                            barcodeData.Add(100);
                            break;
                        case 65:
                            barcodeData.Add(101);
                            cur = CodeSetState.UpperCase;
                            break;
                        case 67:
                            barcodeData.Add(99);
                            cur = CodeSetState.Numeric;
                            break;
                        case 83:
                            barcodeData.Add(98);
                            cur = CodeSetState.ShiftOnce;
                            break;
                        case 123:
                            barcodeData.Add(91);
                            break;
                        default:
                            return null;
                        }
                        break;
                    // Numeric accepts only 49, 65 and 66; the last two leave the numeric set.
                    case CodeSetState.Numeric:
                        switch (nextCode)
                        {
                        case 49:
                            barcodeData.Add(102);
                            break;
                        case 65:
                            barcodeData.Add(101);
                            cur = CodeSetState.UpperCase;
                            break;
                        case 66:
                            barcodeData.Add(100);
                            cur = CodeSetState.Alphanumeric;
                            break;
                        default:
                            return null;
                        }
                        break;
                    // The default branch covers UpperCase. It matches Alphanumeric except that 52
                    // emits 101, 66 returns to Alphanumeric with 100, and 83 sets ShiftLock.
                    default:
                        switch (nextCode)
                        {
                        case 49:
                            barcodeData.Add(102);
                            break;
                        case 50:
                            barcodeData.Add(97);
                            break;
                        case 51:
                            barcodeData.Add(96);
                            break;
                        case 52:
                            barcodeData.Add(101);
                            break;
                        case 66:
                            barcodeData.Add(100);
                            cur = CodeSetState.Alphanumeric;
                            break;
                        case 67:
                            barcodeData.Add(99);
                            cur = CodeSetState.Numeric;
                            break;
                        case 83:
                            barcodeData.Add(98);
                            cur = CodeSetState.ShiftLock;
                            break;
                        default:
                            return null;
                        }
                        break;
                    }
                    // Skips the data handling for the escape pair; the loop header still advances
                    // j and k once more.
                    continue;
                }
                switch (cur)
                {
                // A one-shot shift maps the next byte with the default ranges below, and the state
                // is Alphanumeric afterwards.
                case CodeSetState.ShiftOnce:
                    cur = CodeSetState.Alphanumeric;
                    goto default;
                // ShiftLock sets UpperCase but maps this byte with the Alphanumeric range.
                case CodeSetState.ShiftLock:
                    cur = CodeSetState.UpperCase;
                    goto case CodeSetState.Alphanumeric;
                case CodeSetState.Alphanumeric:
                    // Alphanumeric bytes 32 to 127 map to values 0 to 95 by subtracting 32.
                    if (data[j] < 32 || data[j] > 127)
                    {
                        return null;
                    }
                    barcodeData.Add((byte)(data[j] - 32));
                    break;
                case CodeSetState.Numeric:
                    // A Numeric byte is used directly as its value and must be from 0 to 99.
                    if (data[j] >= 0 && data[j] <= 99)
                    {
                        barcodeData.Add(data[j]);
                    }
                    else
                    {
                        return null;
                    }
                    break;
                default:
                    // Default mapping: bytes 0 to 31 become 64 to 95, and bytes 32 to 95 become 0
                    // to 63. For example, 65 gives 33.
                    if (data[j] >= 0 && data[j] <= 31)
                    {
                        barcodeData.Add((byte)(data[j] + 64));
                    }
                    else if (data[j] >= 32 && data[j] <= 95)
                    {
                        barcodeData.Add((byte)(data[j] - 32));
                    }
                    else
                    {
                        return null;
                    }
                    break;
                }
            }
            // Weighted checksum. The start value counts once and each later value is added as many
            // times as its position, all modulo 103. For {S, 33, 34} that is S + 1·33 + 2·34 = S +
            // 101, modulo 103.
            j = 0;
            byte[] _data = barcodeData.ToArray();
            int checksum = _data[j++];
            checksum %= 103;
            // j ends equal to i_ before each inner loop, so _data[i_] is added i_ times; the count
            // excludes the checksum and stop added below.
            for (int i_ = 1; i_ < barcodeData.Count; ++i_)
            {
                for (int j_ = 0; j_ < i_; ++j_)
                {
                    checksum += _data[j];
                    checksum %= 103;
                }
                j++;
            }
            // The checksum is always below 103, so the byte cast keeps it whole; 106 then ends the
            // value list.
            barcodeData.Add((byte)checksum);
            barcodeData.Add(106);
            return barcodeData.ToArray().AsBuffer();
        }

        /// <summary>
        /// Each of the four overridden properties is a plain get and set on its own backing field,
        /// with no checks.
        /// </summary>
        override public byte[] Buffer
        {
            get
            {
                return buffer;
            }
            set
            {
                buffer = value;
            }
        }
        override public byte[] Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }
        override public int Offset
        {
            get
            {
                return offset;
            }
            set
            {
                offset = value;
            }
        }
        override public int Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }
    }
}
