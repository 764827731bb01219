namespace ZaldaNo
{
    /// <summary>
    /// Holds named byte values for plain ASCII characters. Each enum is byte-backed, so a cast
    /// gives the byte to append to a command list.
    /// </summary>
    internal class CharacterSets
    {
        /// <summary>
        /// ASCII control codes 0 to 31 plus Delete at 127. Escape, GroupSeparator and FileSeparator
        /// are the prefix bytes used by the command builders.
        /// </summary>
        public enum ControlCharacter : byte
        {
            Nul = 0, // '0x00',
            Soh = 1, // '0x01',
            Stx = 2, // '0x02',
            Etx = 3, // '0x03',
            Eot = 4, // '0x04',
            Enq = 5, // '0x05',
            Ack = 6, // '0x06',
            Bel = 7, // '0x07',
            Backspace = 8, // '0x08',
            Tab = 9, // '0x09',
            LineFeed = 10, // '0x0A',
            VerticalTab = 11, // '0x0B',
            FormFeed = 12, // '0x0C',
            CarriageReturn = 13, // '0x0D',
            ShiftOut = 14, // '0x0E',
            ShiftIn = 15, // '0x0F',
            DataLinkEscape = 16, // '0x10',
            DeviceControl1 = 17, // '0x11',
            DeviceControl2 = 18, // '0x12',
            DeviceControl3 = 19, // '0x13',
            DeviceControl4 = 20, // '0x14',
            NegativeAck = 21, // '0x15',
            SynchronousIdle = 22, // '0x16',
            EndOfTransBlock = 23, // '0x17',
            Cancel = 24, // '0x18',
            EndOfMedium = 25, // '0x19',
            Substitute = 26, // '0x1A',
            Escape = 27, // '0x1B',
            FileSeparator = 28, // '0x1C',
            GroupSeparator = 29, // '0x1D',
            RecordSeparator = 30, // '0x1E',
            UnitSeparator = 31, // '0x1F',
            Delete = 127, // '0x7F'
        }

        /// <summary>
        /// Printable non-alphanumeric ASCII characters. The values skip 48 to 57 and 65 to 90,
        /// which are held in Digit and Letter.
        /// </summary>
        public enum Punctuation : byte
        {
            Space = 32, // '0x20',
            Exclamation = 33, // '0x21',
            Quote = 34, // '0x22',
            Hash = 35, // '0x23',
            Dollar = 36, // '0x24',
            Percent = 37, // '0x25',
            Ampersand = 38, // '0x26',
            Apostrophe = 39, // '0x27',
            OpenParen = 40, // '0x28',
            CloseParen = 41, // '0x29',
            Asterisk = 42, // '0x2A',
            Plus = 43, // '0x2B',
            Comma = 44, // '0x2C',
            Minus = 45, // '0x2D',
            Period = 46, // '0x2E',
            Slash = 47, // '0x2F',
            Colon = 58, // '0x3A',
            Semicolon = 59, // '0x3B',
            LessThan = 60, // '0x3C',
            Equals = 61, // '0x3D',
            GreaterThan = 62, // '0x3E',
            Question = 63, // '0x3F',
            At = 64, // '0x40',
            OpenBracket = 91, // '0x5B',
            Backslash = 92, // '0x5C',
            CloseBracket = 93, // '0x5D',
            Caret = 94, // '0x5E',
            Underscore = 95, // '0x5F',
        }

        /// <summary>
        /// Character digits, not numbers. Digit0 is the byte 48, so add 48 to a digit value: 7
        /// becomes 55.
        /// </summary>
        public enum Digit : byte
        {
            Digit0 = 48, // '0x30',
            Digit1 = 49, // '0x31',
            Digit2 = 50, // '0x32',
            Digit3 = 51, // '0x33',
            Digit4 = 52, // '0x34',
            Digit5 = 53, // '0x35',
            Digit6 = 54, // '0x36',
            Digit7 = 55, // '0x37',
            Digit8 = 56, // '0x38',
            Digit9 = 57, // '0x39',
        }

        /// <summary>
        /// Upper and lower case differ by 32, for example UpperA 65 and LowerA 97. The characters
        /// from 91 to 96 are in Punctuation.
        /// </summary>
        public enum Letter : byte
        {
            UpperA = 65, // '0x41',
            UpperB = 66, // '0x42',
            UpperC = 67, // '0x43',
            UpperD = 68, // '0x44',
            UpperE = 69, // '0x45',
            UpperF = 70, // '0x46',
            UpperG = 71, // '0x47',
            UpperH = 72, // '0x48',
            UpperI = 73, // '0x49',
            UpperJ = 74, // '0x4A',
            UpperK = 75, // '0x4B',
            UpperL = 76, // '0x4C',
            UpperM = 77, // '0x4D',
            UpperN = 78, // '0x4E',
            UpperO = 79, // '0x4F',
            UpperP = 80, // '0x50',
            UpperQ = 81, // '0x51',
            UpperR = 82, // '0x52',
            UpperS = 83, // '0x53',
            UpperT = 84, // '0x54',
            UpperU = 85, // '0x55',
            UpperV = 86, // '0x56',
            UpperW = 87, // '0x57',
            UpperX = 88, // '0x58',
            UpperY = 89, // '0x59',
            UpperZ = 90, // '0x5A',
            LowerA = 97, // '0x61',
            LowerB = 98, // '0x62',
            LowerC = 99, // '0x63',
            LowerD = 100, // '0x64',
            LowerE = 101, // '0x65',
            LowerF = 102, // '0x66',
            LowerG = 103, // '0x67',
            LowerH = 104, // '0x68',
            LowerI = 105, // '0x69',
            LowerJ = 106, // '0x6A',
            LowerK = 107, // '0x6B',
            LowerL = 108, // '0x6C',
            LowerM = 109, // '0x6D',
            LowerN = 110, // '0x6E',
            LowerO = 111, // '0x6F',
            LowerP = 112, // '0x70',
            LowerQ = 113, // '0x71',
            LowerR = 114, // '0x72',
            LowerS = 115, // '0x73',
            LowerT = 116, // '0x74',
            LowerU = 117, // '0x75',
            LowerV = 118, // '0x76',
            LowerW = 119, // '0x77',
            LowerX = 120, // '0x78',
            LowerY = 121, // '0x79',
            LowerZ = 122, // '0x7A'
        }
    }
}
