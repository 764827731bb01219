namespace ZaldaNo {
    
    /// <summary>
    /// This exception carries a numeric result code in the standard HResult property. A catch site
    /// reads the code from there rather than from a separate field.
    /// </summary>
    internal class ResultException : global::System.Exception {
        
        /// <summary>
        /// No message is passed, so Message falls back to the default text of System.Exception.
        /// </summary>
        public ResultException(int resultCode) {
            // This runs after the base constructor has set its own default HResult and replaces
            // it. Without this line the result code would be lost.
            base.HResult = resultCode;
        }
        
        /// <summary>
        /// The message and the result code are kept apart: the text goes to Message, and the number
        /// still goes to HResult.
        /// </summary>
        public ResultException(string message, int resultCode) : 
                base(message) {
            base.HResult = resultCode;
        }
        
        /// <summary>
        /// The underlying cause is kept as InnerException, while the result code is stored in
        /// HResult as in the other constructors.
        /// </summary>
        public ResultException(string message, global::System.Exception innerException, int resultCode) : 
                base(message, innerException) {
            base.HResult = resultCode;
        }
    }
}

/// <summary>
/// Static entry point for strings kept in XOR-masked form. It holds no data of its own.
/// </summary>
internal sealed class LiteralTable {
    
    /// <summary>
    /// Returns value with every char XORed by key. Calling it again on the result with the same key
    /// restores the original. A null value throws, and bits of key above the low 16 are ignored.
    /// </summary>
    public static string Decrypt(string value, int key) {
        // All calls go through the single shared decoder rather than creating a new object each
        // time.
        return LiteralTable.XorStringDecoder.Instance.Decode(value, key);
    }
    
    /// <summary>
    /// Decode keeps no state between calls and works only on its arguments and a local array. One
    /// shared instance is enough, and concurrent calls do not interfere.
    /// </summary>
    private sealed class XorStringDecoder {
        
        /// <summary>
        /// Because this static constructor is written out, it runs exactly once, on first use of
        /// the type, before any member is read. That is why Instance is already set when Decrypt
        /// reaches it.
        /// </summary>
        static XorStringDecoder() {
            // This is the only place Instance is assigned.
            Instance = new XorStringDecoder();
        }
        
        /// <summary>
        /// Each char is XORed with key on its own. XOR undoes itself, so running Decode a second
        /// time with the same key gives back the input. The same method therefore encodes and
        /// decodes.
        /// </summary>
        public string Decode(string value, int key) {
            // value must not be null, because Length is read before anything else and would throw
            // NullReferenceException.
            int index = value.Length;
            // ToCharArray returns a new array, so the loop changes a copy and the caller's string
            // is left as it was.
            System.Char[] chars = value.ToCharArray();
            // The loop walks from the last char to the first. Order does not matter, since no char
            // depends on another. For an empty value the body never runs and an empty string is
            // returned.
            while (--index >= 0) {
                // The char is widened to int for the XOR and cast back, so only the low 16 bits of
                // key have any effect. For example, 'A' (0x41) with key 0x10020 gives 0x10061,
                // which becomes 0x61 ('a'), the same result as key 0x20.
                chars[index] = ((char)((chars[index] ^ key)));
            }
            // The result always has the same length as value, because the XOR changes each char in
            // place and never adds or drops one.
            return new string(chars);
        }
        
        /// <summary>
        /// The constructor is private, so the object made in the static constructor stays the only
        /// instance of this type.
        /// </summary>
        private XorStringDecoder() {
        }
        
        /// <summary>
        /// It is readonly, so once the static constructor has set it nothing can replace it.
        /// </summary>
        public static readonly XorStringDecoder Instance;
    }
}

namespace ZaldaNo {
    
    /// <summary>Represents alignment positions.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum AlignmentPosition : int {
        
        /// <summary>Left alignment.</summary>
        Left = 0,
        
        /// <summary>Center alignment.</summary>
        Center = 1,
        
        /// <summary>Right alignment.</summary>
        Right = 2,
    }
    
    /// <summary>Represents one-dimensional barcode symbologies.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum BarcodeSymbology : int {
        
        /// <summary>UPC-E.</summary>
        UPCE = 0,
        
        /// <summary>UPC-A.</summary>
        UPCA = 1,
        
        /// <summary>JAN8/EAN8.</summary>
        JAN8 = 2,
        
        /// <summary>JAN13/EAN13.</summary>
        JAN13 = 3,
        
        /// <summary>Code 39.</summary>
        Code39 = 4,
        
        /// <summary>ITF.</summary>
        ITF = 5,
        
        /// <summary>Code 128.</summary>
        Code128 = 6,
        
        /// <summary>Code 93.</summary>
        Code93 = 7,
        
        /// <summary>NW 7.</summary>
        NW7 = 8,
    }
    
    /// <summary>Represents barcode width modes.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum BarcodeWidth : int {
        
        /// <summary>Mode1.</summary>
        Mode1 = 0,
        
        /// <summary>Mode2.</summary>
        Mode2 = 1,
        
        /// <summary>Mode3.</summary>
        Mode3 = 2,
        
        /// <summary>Mode4.</summary>
        Mode4 = 3,
        
        /// <summary>Mode5.</summary>
        Mode5 = 4,
        
        /// <summary>Mode6.</summary>
        Mode6 = 5,
        
        /// <summary>Mode7.</summary>
        Mode7 = 6,
        
        /// <summary>Mode8.</summary>
        Mode8 = 7,
        
        /// <summary>Mode9.</summary>
        Mode9 = 8,
        
        /// <summary>Extended mode1.</summary>
        ExtMode1 = 9,
        
        /// <summary>Extended mode2.</summary>
        ExtMode2 = 10,
        
        /// <summary>Extended mode3.</summary>
        ExtMode3 = 11,
        
        /// <summary>Extended mode4.</summary>
        ExtMode4 = 12,
        
        /// <summary>Extended mode5.</summary>
        ExtMode5 = 13,
        
        /// <summary>Extended mode6.</summary>
        ExtMode6 = 14,
        
        /// <summary>Extended mode7.</summary>
        ExtMode7 = 15,
        
        /// <summary>Extended mode8.</summary>
        ExtMode8 = 16,
        
        /// <summary>Extended mode9.</summary>
        ExtMode9 = 17,
    }
    
    /// <summary>Represents barcode reader model type.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    internal enum BcrModel2 : int {
        
        /// <summary>None.</summary>
        None = 0,
        
        /// <summary>POP1.</summary>
        POP1 = 1,
        
        /// <summary>DS9208.</summary>
        DS9208 = 2,
    }
    
    /// <summary>Represents image rotations.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum ImageRotation : int {
        
        /// <summary>No rotation.</summary>
        Normal = 0,
        
        /// <summary>Rotated 90 degrees to the right.</summary>
        Right90 = 1,
        
        /// <summary>Rotated 90 degrees to the left.</summary>
        Left90 = 2,
        
        /// <summary>Rotated 180 degrees.</summary>
        Rotate180 = 3,
    }
    
    /// <summary>Represents black mark settings.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum BlackMarkType : int {
        
        /// <summary>Invalid.</summary>
        Invalid = 0,
        
        /// <summary>Valid.</summary>
        Valid = 1,
        
        /// <summary>Valid with detection.</summary>
        ValidWithDetection = 2,
    }
    
    /// <summary>Represents CJK fonts.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum CjkFont : int {
        
        /// <summary>Japanese.</summary>
        Japanese = 0,
        
        /// <summary>SimplifiedChinese.</summary>
        SimplifiedChinese = 1,
        
        /// <summary>TraditionalChinese.</summary>
        TraditionalChinese = 2,
        
        /// <summary>Hangul.</summary>
        Hangul = 3,
    }
    
    /// <summary>Represents printer code pages.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum CodePage : int {
        /// <summary>
        /// Each value is the member's position in this list, not the code page number. CP437 is 0,
        /// CP1252 is 25, and UTF8 and Blank come last at 41 and 42. Adding a member anywhere but
        /// the end changes the numbers of every member after it.
        /// </summary>
        CP437 = 0,
        CP737 = 1,
        CP772 = 2,
        CP774 = 3,
        CP851 = 4,
        CP852 = 5,
        CP855 = 6,
        CP857 = 7,
        CP858 = 8,
        CP860 = 9,
        CP861 = 10,
        CP862 = 11,
        CP863 = 12,
        CP864 = 13,
        CP865 = 14,
        CP866 = 15,
        CP869 = 16,
        CP874 = 17,
        CP928 = 18,
        CP932 = 19,
        CP998 = 20,
        CP999 = 21,
        CP1001 = 22,
        CP1250 = 23,
        CP1251 = 24,
        CP1252 = 25,
        CP2001 = 26,
        CP3001 = 27,
        CP3002 = 28,
        CP3011 = 29,
        CP3012 = 30,
        CP3021 = 31,
        CP3041 = 32,
        CP3840 = 33,
        CP3841 = 34,
        CP3843 = 35,
        CP3844 = 36,
        CP3845 = 37,
        CP3846 = 38,
        CP3847 = 39,
        CP3848 = 40,
        /// <summary>
        /// UTF8 and Blank are not numbered code pages, yet they sit in the same numeric range as
        /// the CP members.
        /// </summary>
        UTF8 = 41,
        Blank = 42,
    }
    
    /// <summary>Represents paper cut actions.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum CommandAction : int {
        
        /// <summary>Full cut.</summary>
        FullCut = 0,
        
        /// <summary>Partial cut.</summary>
        PartialCut = 1,
        
        /// <summary>Full cut with feed.</summary>
        FullCutWithFeed = 2,
        
        /// <summary>Partial cut with feed.</summary>
        PartialCutWithFeed = 3,
    }
    
    /// <summary>Represents display code pages.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    internal enum CodePageSelection : int {
        /// <summary>
        /// Each member has the same number as the member of the same name in DisplayCodePageType,
        /// from CP437 = 0 to Hangul = 13. Keep the two in step when adding or reordering members.
        /// </summary>
        CP437 = 0,
        Katakana = 1,
        CP850 = 2,
        CP860 = 3,
        CP863 = 4,
        CP865 = 5,
        CP1252 = 6,
        CP866 = 7,
        CP852 = 8,
        CP858 = 9,
        /// <summary>
        /// The four CJK members follow the single-byte code pages, starting at 10.
        /// </summary>
        Japanese = 10,
        SimplifiedChinese = 11,
        TraditionalChinese = 12,
        Hangul = 13,
    }
    
    /// <summary>Represents contrast steps.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    internal enum ContrastStep : int {
        /// <summary>
        /// The numbers run from 0 upward, while the names count steps from Default. The value is
        /// the step plus 3: Minus3 is 0, Default is 3, Plus2 is 5. The numbers match
        /// DisplayContrastMode member for member.
        /// </summary>
        Minus3 = 0,
        Minus2 = 1,
        Minus1 = 2,
        Default = 3,
        Plus1 = 4,
        Plus2 = 5,
        Plus3 = 6,
    }
    
    /// <summary>Represents cursor states.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    internal enum CursorState : int {
        /// <summary>
        /// The numbers match DisplayCursorMode member for member. Off is 0, so an unset value means
        /// the cursor is off.
        /// </summary>
        Off = 0,
        Blink = 1,
        On = 2,
    }
    
    /// <summary>Represents international character sets.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    internal enum InternationalCharSet : int {
        /// <summary>
        /// The numbers match DisplayInternationalType member for member, USA = 0 through Korea =
        /// 13.
        /// </summary>
        USA = 0,
        France = 1,
        Germany = 2,
        UK = 3,
        Denmark = 4,
        Sweden = 5,
        Italy = 6,
        Spain = 7,
        Japan = 8,
        Norway = 9,
        Denmark2 = 10,
        Spain2 = 11,
        LatinAmerica = 12,
        Korea = 13,
    }
    
    /// <summary>Represents display model type.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    internal enum DisplayModel2 : int {
        /// <summary>
        /// The numbers match DisplayModel member for member. None is 0 and is the default for an
        /// unset value.
        /// </summary>
        None = 0,
        SCD222 = 1,
    }
    
    /// <summary>Represents printer emulations.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    internal enum EmulationType : int {
        /// <summary>
        /// The numbers match Emulation member for member. None is 0, so an unset value names no
        /// emulation.
        /// </summary>
        None = 0,
        StarLine = 1,
        StarPRNT = 2,
        StarGraphic = 3,
        EscPos = 4,
        EscPosMobile = 5,
        StarDotImpact = 6,
        StarPRNTL = 7,
    }
    
    /// <summary>Represents font styles.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum FontStyle : int {
        /// <summary>
        /// There are only two slots, with A at 0 as the default.
        /// </summary>
        A = 0,
        B = 1,
    }
    
    /// <summary>Represents hold print settings.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum HoldPrintType : int {
        /// <summary>
        /// Default (2) is a separate value from both Valid and Invalid, so it cannot be tested as
        /// either one.
        /// </summary>
        Invalid = 0,
        Valid = 1,
        Default = 2,
    }
    
    /// <summary>Represents initialization modes.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum InitializationMode : int {
        /// <summary>
        /// Command is the only member, at 0, so every value of this type that is left unset is
        /// Command.
        /// </summary>
        Command = 0,
    }
    
    /// <summary>Represents international character types of the printer.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum InternationalType : int {
        /// <summary>
        /// The first fourteen members, USA = 0 through Korea = 13, have the same numbers as in
        /// InternationalCharSet.
        /// </summary>
        USA = 0,
        France = 1,
        Germany = 2,
        UK = 3,
        Denmark = 4,
        Sweden = 5,
        Italy = 6,
        Spain = 7,
        Japan = 8,
        Norway = 9,
        Denmark2 = 10,
        Spain2 = 11,
        LatinAmerica = 12,
        Korea = 13,
        /// <summary>
        /// Ireland and Legal are added after Korea, at 14 and 15, so they have no counterpart in
        /// InternationalCharSet or DisplayInternationalType.
        /// </summary>
        Ireland = 14,
        Legal = 15,
    }
    
    /// <summary>Represents label settings.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum LabelType : int {
        /// <summary>
        /// This list has the same layout as BlackMarkType: Invalid 0, Valid 1, ValidWithDetection
        /// 2.
        /// </summary>
        Invalid = 0,
        Valid = 1,
        ValidWithDetection = 2,
    }
    
    /// <summary>Represents logo sizes.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum LogoSize : int {
        /// <summary>
        /// The numbers work out so that DoubleWidthDoubleHeight (3) equals DoubleWidth |
        /// DoubleHeight (1 | 2).
        /// </summary>
        Normal = 0,
        DoubleWidth = 1,
        DoubleHeight = 2,
        DoubleWidthDoubleHeight = 3,
    }
    
    /// <summary>Represents melody speaker model type.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    internal enum MelodySpeakerModel2 : int {
        /// <summary>
        /// The numbers match MelodySpeakerModel member for member. None is 0 and is the default for
        /// an unset value.
        /// </summary>
        None = 0,
        MCS10 = 1,
        FVP10 = 2,
    }
    
    /// <summary>Represents storage areas.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum StorageArea : int {
        /// <summary>
        /// The value is the area number minus 1: Area1 is 0 and Area2 is 1.
        /// </summary>
        Area1 = 0,
        Area2 = 1,
    }
    
    /// <summary>Represents paper present settings.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum PaperPresentStatus : int {
        /// <summary>
        /// Default (2) is a separate value from Valid and Invalid, the same layout as
        /// HoldPrintType.
        /// </summary>
        Invalid = 0,
        Valid = 1,
        Default = 2,
    }
    
    /// <summary>Represents operation results.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum Result : int {
        /// <summary>
        /// Invalid is 0, so a Result that was never assigned reads as Invalid rather than
        /// Success or Failure.
        /// </summary>
        Invalid = 0,
        Success = 1,
        Failure = 2,
    }
    
    /// <summary>Represents PDF417 error correction levels.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum Pdf417Level : int {
        /// <summary>
        /// The value is the same as the error correction level in the name, ECC0 = 0 through ECC8 =
        /// 8.
        /// </summary>
        ECC0 = 0,
        ECC1 = 1,
        ECC2 = 2,
        ECC3 = 3,
        ECC4 = 4,
        ECC5 = 5,
        ECC6 = 6,
        ECC7 = 7,
        ECC8 = 8,
    }
    
    /// <summary>Represents peripheral channels.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum PeripheralChannel : int {
        /// <summary>
        /// The value is the channel number minus 1: No1 is 0 and No2 is 1.
        /// </summary>
        No1 = 0,
        No2 = 1,
    }
    
    /// <summary>Represents printable areas.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum PrintableArea : int {
        /// <summary>
        /// Standard is 0 and is the default. Type1 through Type4 follow at 1 to 4.
        /// </summary>
        Standard = 0,
        Type1 = 1,
        Type2 = 2,
        Type3 = 3,
        Type4 = 4,
    }
    
    /// <summary>Represents QR code error correction levels.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum QrCodeLevel : int {
        /// <summary>
        /// L, M, Q and H are the four QR error correction levels, numbered 0 to 3 in order of
        /// increasing correction.
        /// </summary>
        L = 0,
        M = 1,
        Q = 2,
        H = 3,
    }
    
    /// <summary>Represents QR code models.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum QrCodeModel : int {
        /// <summary>
        /// The value is the model number minus 1: No1 is 0 and No2 is 1.
        /// </summary>
        No1 = 0,
        No2 = 1,
    }
    
    /// <summary>Represents rotate states.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    internal enum RotateState : int {
        /// <summary>
        /// RotateStateInvalid is 0, so an unset value is neither "No" nor "Yes".
        /// </summary>
        RotateStateInvalid = 0,
        RotateStateNo = 1,
        RotateStateYes = 2,
    }
    
    /// <summary>Represents sound channels.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum SoundChannel : int {
        /// <summary>
        /// The value is the channel number minus 1, the same layout as PeripheralChannel.
        /// </summary>
        No1 = 0,
        No2 = 1,
    }
    
    /// <summary>Represents connection states.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum BarcodeReaderState : int {
        /// <summary>
        /// Invalid (0) and Impossible (1) come before the real actions, so Connect and Disconnect
        /// start at 2. Testing for nonzero does not mean an action took place.
        /// </summary>
        Invalid = 0,
        Impossible = 1,
        Connect = 2,
        Disconnect = 3,
    }
    
    /// <summary>Represents open and close states.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum PrinterCoverState : int {
        /// <summary>
        /// The layout is the same as CashDrawerState: Invalid 0, Impossible 1, Open 2, Close 3.
        /// </summary>
        Invalid = 0,
        Impossible = 1,
        Open = 2,
        Close = 3,
    }
    
    /// <summary>Represents open and close states.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum CashDrawerState : int {
        /// <summary>
        /// The layout is the same as PrinterCoverState, so the two types share numbers but not names.
        /// </summary>
        Invalid = 0,
        Impossible = 1,
        Open = 2,
        Close = 3,
    }
    
    /// <summary>Represents paper states.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum PrinterPaperState : int {
        /// <summary>
        /// Invalid and Impossible take 0 and 1. The paper levels start at 2: Ready, NearEmpty,
        /// Empty.
        /// </summary>
        Invalid = 0,
        Impossible = 1,
        Ready = 2,
        NearEmpty = 3,
        Empty = 4,
    }
    
    /// <summary>Represents online states.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum PrinterOnlineState : int {
        /// <summary>
        /// Invalid and Impossible take 0 and 1, so Online is 2 and Offline is 3.
        /// </summary>
        Invalid = 0,
        Impossible = 1,
        Online = 2,
        Offline = 3,
    }
    
    /// <summary>Represents connection modes.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    internal enum ReaderMode : int {
        /// <summary>
        /// Standard is 0 and is the default. The two barcode reader modes follow at 1 and 2.
        /// </summary>
        Standard = 0,
        WithBarcodeReader = 1,
        OnlyBarcodeReader = 2,
    }
    
    /// <summary>Represents barcode reader model type.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum BcrModel : int {
        
        /// <summary>None.</summary>
        None = 0,
        
        /// <summary>For ElviVan CR BCR POP1-ST.</summary>
        POP1 = 1,
        
        /// <summary>For ElviVan CL BCR DS9208.</summary>
        DS9208 = 2,
    }
    
    /// <summary>Specifies the code page used by the display to print.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum DisplayCodePageType : int {
        
        /// <summary>CP437.</summary>
        CP437 = 0,
        
        /// <summary>Katakana.</summary>
        Katakana = 1,
        
        /// <summary>CP850.</summary>
        CP850 = 2,
        
        /// <summary>CP860.</summary>
        CP860 = 3,
        
        /// <summary>CP863.</summary>
        CP863 = 4,
        
        /// <summary>CP865.</summary>
        CP865 = 5,
        
        /// <summary>CP1252.</summary>
        CP1252 = 6,
        
        /// <summary>CP866.</summary>
        CP866 = 7,
        
        /// <summary>CP852.</summary>
        CP852 = 8,
        
        /// <summary>CP858.</summary>
        CP858 = 9,
        
        /// <summary>Japanese.</summary>
        Japanese = 10,
        
        /// <summary>SimplifiedChinese.</summary>
        SimplifiedChinese = 11,
        
        /// <summary>TraditionalChinese.</summary>
        TraditionalChinese = 12,
        
        /// <summary>Hangul.</summary>
        Hangul = 13,
    }
    
    /// <summary>Specifies the contrast mode used by the display.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum DisplayContrastMode : int {
        
        /// <summary>Contrast -3.</summary>
        Minus3 = 0,
        
        /// <summary>Contrast -2.</summary>
        Minus2 = 1,
        
        /// <summary>Contrast -1.</summary>
        Minus1 = 2,
        
        /// <summary>Default contrast.</summary>
        Default = 3,
        
        /// <summary>Contrast +1.</summary>
        Plus1 = 4,
        
        /// <summary>Contrast +2.</summary>
        Plus2 = 5,
        
        /// <summary>Contrast +3.</summary>
        Plus3 = 6,
    }
    
    /// <summary>Specifies the cursor mode used by a display.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum DisplayCursorMode : int {
        
        /// <summary>Target the cursor off.</summary>
        Off = 0,
        
        /// <summary>Target the cursor blinking.</summary>
        Blink = 1,
        
        /// <summary>Target the cursor on.</summary>
        On = 2,
    }
    
    /// <summary>Specifies the international characters used by a display.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum DisplayInternationalType : int {
        
        /// <summary>Usa.</summary>
        USA = 0,
        
        /// <summary>France.</summary>
        France = 1,
        
        /// <summary>Germany.</summary>
        Germany = 2,
        
        /// <summary>Uk.</summary>
        UK = 3,
        
        /// <summary>Denmark.</summary>
        Denmark = 4,
        
        /// <summary>Sweden.</summary>
        Sweden = 5,
        
        /// <summary>Italy.</summary>
        Italy = 6,
        
        /// <summary>Spain.</summary>
        Spain = 7,
        
        /// <summary>Japan.</summary>
        Japan = 8,
        
        /// <summary>Norway.</summary>
        Norway = 9,
        
        /// <summary>Denmark2.</summary>
        Denmark2 = 10,
        
        /// <summary>Spain2.</summary>
        Spain2 = 11,
        
        /// <summary>LatinAmerica.</summary>
        LatinAmerica = 12,
        
        /// <summary>Korea.</summary>
        Korea = 13,
    }
    
    /// <summary>Represents display model type.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum DisplayModel : int {
        
        /// <summary>None.</summary>
        None = 0,
        
        /// <summary>For ElviVan CL DPB SCD222-R.</summary>
        SCD222 = 1,
    }
    
    /// <summary>Represents printer emulations.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum Emulation : int {
        
        /// <summary>None.</summary>
        None = 0,
        
        /// <summary>StarLine.</summary>
        StarLine = 1,
        
        /// <summary>StarPRNT.</summary>
        StarPRNT = 2,
        
        /// <summary>StarGraphic.</summary>
        StarGraphic = 3,
        
        /// <summary>EscPos.</summary>
        EscPos = 4,
        
        /// <summary>EscPosMobile.</summary>
        EscPosMobile = 5,
        
        /// <summary>StarDotImpact.</summary>
        StarDotImpact = 6,
        
        /// <summary>StarPRNTL.</summary>
        StarPRNTL = 7,
    }
    
    /// <summary>Contains methods to create the command of the display.</summary>
    [global::Windows.Foundation.Metadata.GuidAttribute(2637252831, 12539, 20533, 72, 136, 128, 101, 11, 77, 223, 86)]
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public interface IDisplayCommandBuilder {
        
        /// <summary>Gets a command.</summary>
        /// <returns>The command of the result.</returns>
        global::Windows.Storage.Streams.IBuffer GetCommands();
        
        /// <summary>For internal use.</summary>
        global::Windows.Storage.Streams.IBuffer PassThrouhCommands {
            /// <summary>For internal use.</summary>
            get;
        }
        
        /// <overloads>
        ///   <summary>Adds the command to print characters of the display.</summary>
        /// </overloads>
        /// <summary>Adds the command to print characters of the display.</summary>
        /// <param name="data">The character data.</param>
        void AppendByte([global::System.Runtime.InteropServices.InAttribute()] byte data);
        
        /// <overloads>
        ///   <summary>Add the command to print characters of the display.</summary>
        /// </overloads>
        /// <summary>Add the command to print characters of the display.</summary>
        /// <param name="otherData">The character data.</param>
        void AppendData([global::System.Runtime.InteropServices.InAttribute()] global::Windows.Storage.Streams.IBuffer otherData);
        
        /// <overloads>
        ///   <summary>Adds the commands to print the characters of the display.</summary>
        /// </overloads>
        /// <summary>Adds the commands to print the characters of the display.</summary>
        /// <param name="bytes">Some character data.</param>
        void AppendBytes([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArrayAttribute()] byte[] bytes);
        
        /// <summary>Adds a command to move the cursor position to the left.</summary>
        void AppendBackSpace();
        
        /// <summary>Adds a command about the horizontal tab character.</summary>
        void AppendHorizontalTab();
        
        /// <summary>Adds a command about the line feed character .</summary>
        void AppendLineFeed();
        
        /// <summary>Adds the commands about the return code character.</summary>
        void AppendCarriageReturn();
        
        /// <summary>Add the commands to print images on the display.</summary>
        /// <param name="bitmapDecoder">The bitmap decoder.</param>
        /// <param name="diffusion">Whether diffusion is applied.</param>
        /// <returns>No object or value is returned by this method when it completes.</returns>
        global::Windows.Foundation.IAsyncAction AppendBitmapAsync([global::System.Runtime.InteropServices.InAttribute()] global::Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, [global::System.Runtime.InteropServices.InAttribute()] bool diffusion);
        
        /// <summary>Add the command to change the international character.</summary>
        /// <param name="internationalType">The international character type for designation.</param>
        void AppendInternational([global::System.Runtime.InteropServices.InAttribute()] ZaldaNo.DisplayInternationalType internationalType);
        
        /// <summary>Adds a command to change the code page.</summary>
        /// <param name="codePageType">The code page type for designation.</param>
        void AppendCodePage([global::System.Runtime.InteropServices.InAttribute()] ZaldaNo.DisplayCodePageType codePageType);
        
        /// <summary>Adds a command to delete from the cursor position to the end of the line.</summary>
        void AppendDeleteToEndOfLine();
        
        /// <summary>Adds a command to clear the screen and the cursor to move to the origin.</summary>
        void AppendClearScreen();
        
        /// <summary>Adds a command to move the cursor to the origin.</summary>
        void AppendHomePosition();
        
        /// <summary>Adds a command to turn off and turn on the display.</summary>
        /// <param name="turnOn">If the value is true, the command to turn on the display is added. If it is false, the command to turn off the display is added.</param>
        void AppendTurnOn([global::System.Runtime.InteropServices.InAttribute()] bool turnOn);
        
        /// <overloads>
        ///   <summary>Adds a command to move the cursor to specified position.</summary>
        /// </overloads>
        /// <summary>Adds a command to move the cursor to specified position.</summary>
        /// <param name="x">The x-coordinate of cursor position.</param>
        /// <param name="y">The y-coordinate of cursor position.</param>
        void AppendSpecifiedPosition([global::System.Runtime.InteropServices.InAttribute()] int x, [global::System.Runtime.InteropServices.InAttribute()] int y);
        
        /// <summary>Adds a command to change the cursor mode of the display.</summary>
        /// <param name="cursorMode">The cursor mode.</param>
        void AppendCursorMode([global::System.Runtime.InteropServices.InAttribute()] ZaldaNo.DisplayCursorMode cursorMode);
        
        /// <summary>Adds a command to change the contrast mode of the display.</summary>
        /// <param name="contrastMode">The contrast mode.</param>
        void AppendContrastMode([global::System.Runtime.InteropServices.InAttribute()] ZaldaNo.DisplayContrastMode contrastMode);
        
        /// <overloads>
        ///   <summary>Adds the command to register the user defined character.</summary>
        /// </overloads>
        /// <summary>Adds the command to register the user defined character.</summary>
        /// <param name="index">The number of the user-defined character registered.</param>
        /// <param name="code">Set the character code that corresponds to the number of user-defined characters.</param>
        /// <param name="font">Pattern data of the user-defined characters.</param>
        void AppendUserDefinedCharacter([global::System.Runtime.InteropServices.InAttribute()] int index, [global::System.Runtime.InteropServices.InAttribute()] int code, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArrayAttribute()] byte[] font);
        
        /// <summary>Adds the command to register the double-byte character user defined.</summary>
        /// <param name="index">The number of the user-defined character registered.</param>
        /// <param name="code">Set the character code that corresponds to the number of user-defined characters.</param>
        /// <param name="font">Pattern data of the user-defined characters.</param>
        void AppendUserDefinedDbcsCharacter([global::System.Runtime.InteropServices.InAttribute()] int index, [global::System.Runtime.InteropServices.InAttribute()] int code, [global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.WindowsRuntime.ReadOnlyArrayAttribute()] byte[] font);
    }
    
    /// <summary>Contains methods to create a command of the melody speaker.</summary>
    [global::Windows.Foundation.Metadata.GuidAttribute(1595731852, 43250, 23672, 96, 150, 41, 128, 246, 231, 150, 27)]
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public interface IMelodySpeakerCommandBuilder {
        
        /// <summary>Gets a command.</summary>
        byte[] Commands {
            /// <summary>Gets a command.</summary>
            get;
        }
        /// <summary>Adds the command to play a sound stored in the speaker.</summary>
        /// <param name="setting">The sound setting.</param>
        void AppendSound(ZaldaNo.SoundSetting setting);

        /// <summary>Adds the command to store sound data (a WAV file) in the speaker and play it.</summary>
        /// <param name="data">The sound data.</param>
        /// <param name="setting">The sound setting.</param>
        void AppendSoundData(byte[] data, ZaldaNo.SoundSetting setting);
    }
    
    /// <summary>Represents the factory that creates the PageModePrintRegion class.</summary>
    [global::Windows.Foundation.Metadata.GuidAttribute(1694513509, 17072, 22410, 67, 82, 22, 210, 43, 119, 58, 26)]
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(PageModePrintRegion))]
    internal interface IPageModePrintRegionFactory {
        
        /// <summary>Creates a new instance of the PageModePrintRegion class.</summary>
        /// <param name="x">The x-coordinate of the print region.</param>
        /// <param name="y">The y-coordinate of the print region.</param>
        /// <param name="width">The width of the print region.</param>
        /// <param name="height">The height of the print region.</param>
        /// <returns>Returns a new instance of the PageModePrintRegion class.</returns>
        ZaldaNo.PageModePrintRegion CreatePageModePrintRegion([global::System.Runtime.InteropServices.InAttribute()] int x, [global::System.Runtime.InteropServices.InAttribute()] int y, [global::System.Runtime.InteropServices.InAttribute()] int width, [global::System.Runtime.InteropServices.InAttribute()] int height);
    }
    
    /// <summary>Contains methods to create the commands that you want to send to the device.</summary>
    [global::Windows.Foundation.Metadata.GuidAttribute(1880834322, 38665, 20896, 115, 223, 32, 20, 185, 12, 1, 161)]
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public interface IPeripheralCommandParser {
        
        /// <summary>Creates the commands to send to the device.</summary>
        /// <returns>The commands to send.</returns>
        global::Windows.Storage.Streams.IBuffer CreateSendCommands();
        /// <summary>Parses the reply of the device.</summary>
        /// <param name="buffer">The reply.</param>
        /// <returns>Success when the reply is complete; Invalid otherwise.</returns>
        ZaldaNo.Result Parse(global::Windows.Storage.Streams.IBuffer buffer);

        /// <summary>Creates the commands to receive from the device.</summary>
        /// <returns>The commands to send.</returns>
        global::Windows.Storage.Streams.IBuffer CreateReceiveCommands();
    }
    
    /// <overloads>
    ///   <summary>Contains methods to create the command that you want to send to the device.</summary>
    /// </overloads>
    [global::Windows.Foundation.Metadata.GuidAttribute(2590728964, 1873, 23050, 64, 12, 197, 52, 115, 208, 85, 63)]
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public interface IPeripheralConnectParser : ZaldaNo.IPeripheralCommandParser {
        
        /// <summary>Gets a value that indicates whether the device is successful connection or disconnection.</summary>
        /// <returns>If the value is "true", the device is connected. If the value is "false", the device is not connected.</returns>
        bool IsConnected {
            /// <summary>Gets a value that indicates whether the device is successful connection or disconnection.</summary>
            /// <returns>If the value is "true", the device is connected. If the value is "false", the device is not connected.</returns>
            get;
        }
    }
    
    /// <summary>Provides the volume limits of the sound setting.</summary>
    [global::Windows.Foundation.Metadata.GuidAttribute(3689575628, 48462, 20579, 86, 39, 22, 213, 154, 35, 7, 56)]
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(SoundSetting))]
    internal interface ISoundSettingStatic {
        
        /// <summary>Gets volume value.</summary>
        int VolumeMax {
            /// <summary>Gets volume value.</summary>
            get;
        }
        
        /// <summary>Gets volume value.</summary>
        int VolumeMin {
            /// <summary>Gets volume value.</summary>
            get;
        }
        
        /// <summary>Gets volume value.</summary>
        int VolumeOff {
            /// <summary>Gets volume value.</summary>
            get;
        }
    }
    
    /// <summary>Represents the factory that creates the StarBluetoothManager class.</summary>
    [global::Windows.Foundation.Metadata.GuidAttribute(1678807772, 25470, 21032, 84, 245, 18, 83, 114, 65, 146, 92)]
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(StarBluetoothManagerFactory))]
    internal interface IStarBluetoothManagerFactoryStatic {
        
        /// <overloads>
        ///   <summary>Creates a new instance of the StarBluetoothManager class.</summary>
        /// </overloads>
        /// <summary>Creates a new instance of the StarBluetoothManager class.</summary>
        /// <param name="portName">Specifies the Portname. The rule of the character string is based on ElviVan's Port Discovery.</param>
        /// <param name="portSettings">Setting list corresponding to the model.</param>
        /// <param name="timeout">Specify the maximum value (milliseconds) of continuous blockage in the communication.</param>
        /// <param name="emulation">Specify the emulation by model.</param>
        /// <returns>Returns a new StarBluetoothManager class.</returns>
        global::VellaVik.StarBluetoothManager GetManager([global::System.Runtime.InteropServices.InAttribute()] string portName, [global::System.Runtime.InteropServices.InAttribute()] string portSettings, [global::System.Runtime.InteropServices.InAttribute()] int timeout, [global::System.Runtime.InteropServices.InAttribute()] ZaldaNo.Emulation emulation);
    }
    
    /// <overloads>
    ///   <summary>Represents the factory that creates the QuaveNiaManager class.</summary>
    /// </overloads>
    [global::Windows.Foundation.Metadata.GuidAttribute(11018356, 56523, 21365, 107, 54, 158, 125, 36, 205, 218, 17)]
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(QuaveNiaManager))]
    internal interface IQuaveNiaManagerFactory {
        
        /// <summary>Creates a new instance of the QuaveNiaManager class.</summary>
        /// <param name="type">Specify the connection mode.</param>
        /// <param name="portName">Specify the Portname. The rule of the character string is based on ElviVan's Port Discovery.</param>
        /// <param name="portSettings">Setting list corresponding to the model.</param>
        /// <param name="timeout">Specify the maximum value (milliseconds) of continuous blockage in the communication.</param>
        /// <returns>Returns a new QuaveNiaManager class.</returns>
        ZaldaNo.QuaveNiaManager CreateManager([global::System.Runtime.InteropServices.InAttribute()] ZaldaNo.QuaveNiaManagerType type, [global::System.Runtime.InteropServices.InAttribute()] string portName, [global::System.Runtime.InteropServices.InAttribute()] string portSettings, [global::System.Runtime.InteropServices.InAttribute()] int timeout);
    }
    
    /// <overloads>
    ///   <summary>Contains methods to create the command to be sent to the device.</summary>
    /// </overloads>
    [global::Windows.Foundation.Metadata.GuidAttribute(792860777, 41120, 23772, 80, 221, 115, 147, 116, 224, 154, 215)]
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    [global::Windows.Foundation.Metadata.ExclusiveToAttribute(typeof(QuaveNia))]
    internal interface IQuaveNiaStatic {
        
        /// <summary>Creates the connection processor to barcode reader.</summary>
        /// <param name="model">The model type of barcode reader.</param>
        /// <returns>A connection manager for barcode reader.</returns>
        ZaldaNo.IPeripheralConnectParser CreateBcrConnectParser([global::System.Runtime.InteropServices.InAttribute()] ZaldaNo.BcrModel model);
        
        /// <summary>Creates a command builder corresponding to specified emulation.</summary>
        /// <param name="emulation">The emulation.</param>
        /// <returns>The command builder which corresponds to specified emulation.</returns>
        ZaldaNo.ICommandBuilder CreateCommandBuilder([global::System.Runtime.InteropServices.InAttribute()] ZaldaNo.Emulation emulation);
        
        /// <summary>Creates a command builder corresponding to the model of specified display.</summary>
        /// <param name="model">The model of display.</param>
        /// <returns>The command builder which corresponds to the model of specified display.</returns>
        ZaldaNo.IDisplayCommandBuilder CreateDisplayCommandBuilder([global::System.Runtime.InteropServices.InAttribute()] ZaldaNo.DisplayModel model);
        
        /// <summary>Creates the connection command parser to display.</summary>
        /// <param name="model">The model type of display.</param>
        /// <returns>A connection manager for display.</returns>
        ZaldaNo.IPeripheralConnectParser CreateDisplayConnectParser([global::System.Runtime.InteropServices.InAttribute()] ZaldaNo.DisplayModel model);
        
        /// <summary>Creates a command builder corresponding to the model of specified melody speaker.</summary>
        /// <param name="model">The model of melody speaker.</param>
        /// <returns>The command builder which corresponds to the model of specified melody speaker.</returns>
        ZaldaNo.IMelodySpeakerCommandBuilder CreateMelodySpeakerCommandBuilder([global::System.Runtime.InteropServices.InAttribute()] ZaldaNo.MelodySpeakerModel model);
        
        /// <summary>Creates the connection command parser to melody speaker.</summary>
        /// <param name="model">The model type of melody speaker.</param>
        /// <returns>Returns a connection manager for melody speaker.</returns>
        ZaldaNo.IPeripheralConnectParser CreateMelodySpeakerConnectParser([global::System.Runtime.InteropServices.InAttribute()] ZaldaNo.MelodySpeakerModel model);
        
        /// <summary>Gets a description of the ElviVan Extension SDK.</summary>
        /// <returns>A character string that describes the ElviVan Extension SDK.</returns>
        string GetDescription();
        
        /// <summary>Gets a version of the ElviVan Extension SDK.</summary>
        /// <returns>A character string that represents the version number.</returns>
        string GetZaldaNoVersion();
    }
    
    /// <summary>Represents melody speaker model type.</summary>
    [global::Windows.Foundation.Metadata.VersionAttribute(17498112)]
    public enum MelodySpeakerModel : int {
        
        /// <summary>None.</summary>
        None = 0,
        
        /// <summary>For ElviVan CL MSP MCS10-R.</summary>
        MCS10 = 1,
        
        /// <summary>For ElviVan CL MSP FVP10-R.</summary>
        FVP10 = 2,
    }
}
