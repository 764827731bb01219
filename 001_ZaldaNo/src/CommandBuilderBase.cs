/*
 * Declares the abstract command-builder contract that concrete printer builders implement, and
 * adds convenience methods on top of it. Most commands come in pairs: a Write form that emits into
 * a list passed by the caller, and an Append form with the same settings but no list argument. The
 * compatibility methods at the end write no bytes directly. Each one converts its input to a byte
 * array or IBuffer and forwards it to the abstract Append members, so the bytes produced depend
 * entirely on the subclass. Styled helpers always run in the order: setting, data, reset.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Storage.Streams;

namespace ZaldaNo
{
    internal abstract partial class CommandBuilderBase : ICommandBuilder
    {
        /// <summary>
        /// Created empty in the constructor before any derived constructor body runs, so subclasses
        /// can rely on it being non-null.
        /// </summary>
        protected List<byte> Commands;

        /// <summary>
        /// Subclasses return the accumulated command bytes as a WinRT IBuffer.
        /// </summary>
        public abstract IBuffer GetCommands();

        #region Document Command

        public abstract void WriteInitializePrinter(List<byte> commandsList);
        /// <summary>
        /// BeginDocument and EndDocument take no list and no arguments, so they can only act on the
        /// builder's own state, unlike WriteInitializePrinter.
        /// </summary>
        public abstract void BeginDocument();

        public abstract void EndDocument();

        #endregion Document Command

        #region General Command

        /// <summary>
        /// InitializationMode selects which initialization the subclass emits. The Append form
        /// carries the same choice without a target list.
        /// </summary>
        public abstract void WriteInitialization(List<byte> commandsList, InitializationMode type);
        public abstract void AppendInitialization(InitializationMode type);

        /// <summary>
        /// AppendByte, AppendData and every text helper below funnel into AppendBytes, so any
        /// conversion a subclass applies there reaches all of them.
        /// </summary>
        public abstract void WriteBytes(List<byte> commandsList, byte[] bytes, int length);
        public abstract void AppendBytes(byte[] bytes, int length);

        /// <summary>
        /// The raw pair has the same signature as the Bytes pair. AppendRawByte and AppendRawData
        /// forward here instead of to AppendBytes.
        /// </summary>
        public abstract void WriteRawBytes(List<byte> commandsList, byte[] bytes, int length);
        public abstract void AppendRawBytes(byte[] bytes, int length);

        public abstract void WriteFontStyle(List<byte> commandsList, FontStyle type);
        public abstract void AppendFontStyle(FontStyle type);

        public abstract void WriteCodePage(List<byte> commandsList, CodePage type);
        public abstract void AppendCodePage(CodePage type);

        public abstract void WriteInternational(List<byte> commandsList, InternationalType type);
        public abstract void AppendInternational(InternationalType type);

        public abstract void WriteLineFeed(List<byte> commandsList);
        public abstract void AppendLineFeed();

        /// <summary>
        /// Overload taking a line count. The WithLineFeed helpers call this form when a line
        /// argument is given and the no-count form otherwise.
        /// </summary>
        public abstract void WriteLineFeed(List<byte> commandsList, int line);
        public abstract void AppendLineFeed(int line);

        public abstract void WriteUnitFeed(List<byte> commandsList, int unit);
        public abstract void AppendUnitFeed(int unit);

        public abstract void WriteCharacterSpace(List<byte> commandsList, int space);
        public abstract void AppendCharacterSpace(int space);

        public abstract void WriteLineSpace(List<byte> commandsList, int lineSpace);
        public abstract void AppendLineSpace(int lineSpace);

        public abstract void WriteEmphasis(List<byte> commandsList, bool emphasis);
        public abstract void AppendEmphasis(bool emphasis);

        public abstract void WriteInvert(List<byte> commandsList, bool invert);
        public abstract void AppendInvert(bool invert);

        /// <summary>
        /// Width and height are separate magnifications. The helpers below write 1 by 1 after their
        /// data and treat that as the normal size.
        /// </summary>
        public abstract void WriteMultiple(List<byte> commandsList, int width, int height);
        public abstract void AppendMultiple(int width, int height);

        public abstract void WriteUnderLine(List<byte> commandsList, bool underLine);
        public abstract void AppendUnderLine(bool underLine);

        public abstract void WriteLogo(List<byte> commandsList, LogoSize size, int number);
        public abstract void AppendLogo(LogoSize size, int number);

        public abstract void WriteAbsolutePosition(List<byte> commandsList, int position);
        public abstract void AppendAbsolutePosition(int position);

        /// <summary>
        /// AlignmentPosition.Left is the value every alignment helper below writes after its
        /// payload.
        /// </summary>
        public abstract void WriteAlignment(List<byte> commandsList, AlignmentPosition position);
        public abstract void AppendAlignment(AlignmentPosition position);

        public abstract void WriteHorizontalTabPosition(List<byte> commandsList, int[] positions);
        public abstract void AppendHorizontalTabPosition(int[] positions);

        public abstract void WriteCutPaper(List<byte> commandsList, CommandAction action);
        public abstract void AppendCutPaper(CommandAction action);

        public abstract void WritePeripheral(List<byte> commandsList, PeripheralChannel channel, int time);
        public abstract void AppendPeripheral(PeripheralChannel channel, int time);

        public abstract void WriteSound(List<byte> commandsList, SoundChannel channel, int repeat, int driveTime, int delayTime);
        public abstract void AppendSound(SoundChannel channel, int repeat, int driveTime, int delayTime);

        /// <summary>
        /// Barcode, PDF417 and QR code commands all take the payload as an IBuffer. The byte-array
        /// helpers at the end wrap arrays with AsBuffer before calling these.
        /// </summary>
        public abstract void WriteBarcodeData(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri);
        public abstract void AppendBarcodeData(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri);

        /// <summary>
        /// The WithAbsolutePosition forms add a position argument. Unlike the alignment helpers,
        /// nothing resets the position afterwards.
        /// </summary>
        public abstract void WriteBarcodeDataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri,
            int position
        );

        public abstract void AppendBarcodeDataWithAbsolutePosition(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height,
            bool hri, int position
        );

        public abstract void WritePdf417Data(List<byte> commandsList, IBuffer otherData, int line, int column, Pdf417Level level, int module,
            int aspect
        );

        public abstract void AppendPdf417Data(IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect);

        public abstract void WritePdf417DataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, int line, int column, Pdf417Level level, int module,
            int aspect, int position
        );

        public abstract void AppendPdf417DataWithAbsolutePosition(IBuffer otherData, int line, int column, Pdf417Level level,
            int module, int aspect, int position
        );

        public abstract void WriteQrCodeData(
            List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell
        );

        public abstract void AppendQrCodeData(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell);

        public abstract void WriteQrCodeDataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell,
            int position
        );

        public abstract void AppendQrCodeDataWithAbsolutePosition(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell,
            int position
        );

        /// <summary>
        /// Internal hook that takes an ImageDitherer. position and absolutePosition travel
        /// together, as with the bool flag on WriteBitmapWithAbsolutePosition.
        /// </summary>
        internal abstract void WriteBitmapFromConverter(List<byte> commandsList, ImageDitherer converter, int position, bool absolutePosition,
            bool compression
        );

        #region Bitmap

        /// <summary>
        /// The Write form returns a .NET Task, while the Append overloads return the WinRT
        /// IAsyncAction.
        /// </summary>
        public abstract Task WriteBitmapWithAbsolutePosition(List<byte> commandsList, BitmapDecoder bitmapDecoder, bool diffusion, uint width,
            bool bothScale, ImageRotation rotation, int position,
            bool absolutePosition
        );

        public abstract IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width,
            bool bothScale, ImageRotation rotation
        );

        /// <summary>
        /// The shorter overloads drop rotation, drop width and bothScale, or drop both. The values
        /// used for the dropped settings are chosen by the implementing class.
        /// </summary>
        public abstract IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation);
        public abstract IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width,
            bool bothScale
        );

        public abstract IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion);

        public abstract IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion,
            uint width, bool bothScale, ImageRotation rotation, int position
        );

        public abstract IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion,
            ImageRotation rotation, int position
        );

        public abstract IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion,
            uint width, bool bothScale, int position);

        public abstract IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion,
            int position
        );

        #endregion Bitmap

        #region Bitmap With Alignment

        /// <summary>
        /// Takes the same bitmap input as the absolute-position form, but places the image by
        /// AlignmentPosition instead of an integer position.
        /// </summary>
        public abstract Task WriteBitmapWithAlignment(List<byte> commandsList, BitmapDecoder bitmapDecoder, bool diffusion, uint width,
            bool bothScale, ImageRotation rotation, AlignmentPosition position
        );

        public abstract IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion,
            uint width, bool bothScale, ImageRotation rotation, AlignmentPosition position
        );

        public abstract IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion,
            ImageRotation rotation, AlignmentPosition position
        );

        public abstract IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion,
            uint width, bool bothScale, AlignmentPosition position
        );

        public abstract IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion,
            AlignmentPosition position
        );

        #endregion Bitmap With Alignment

        #endregion General Command

        #region High Level Command

        public abstract void WriteBlackMark(List<byte> commandsList, BlackMarkType type);
        public abstract void AppendBlackMark(BlackMarkType type);

        public abstract void WriteBeginPageMode(List<byte> commandsList, PrintRegion printRegion, ImageRotation rotation);
        /// <summary>
        /// Beginning and ending page mode are separate members, so callers must pair BeginPageMode
        /// with EndPageMode themselves. Nothing in this class enforces that pairing.
        /// </summary>
        public abstract void BeginPageMode(PrintRegion printRegion, ImageRotation rotation);

        public abstract void WriteEndPageMode(List<byte> commandsList);
        public abstract void EndPageMode();

        /// <summary>
        /// The vertical position and rotation setters are named for page mode and sit between the
        /// begin and end members.
        /// </summary>
        public abstract void WritePageModeVerticalAbsolutePosition(List<byte> commandsList, int position);
        public abstract void AppendPageModeVerticalAbsolutePosition(int position);

        public abstract void WritePageModeRotation(List<byte> commandsList, ImageRotation rotation);
        public abstract void AppendPageModeRotation(ImageRotation rotation);

        public abstract void WriteTopMargin(List<byte> commandsList, int margin);
        public abstract void AppendTopMargin(int margin);

        public abstract void WritePrintableArea(List<byte> commandsList, PrintableArea type);
        public abstract void AppendPrintableArea(PrintableArea type);

        /// <summary>
        /// The CJK font, hold-print, paper-present and label settings exist only as Append forms,
        /// with no Write counterpart that takes a list.
        /// </summary>
        public abstract void AppendCjkUnifiedIdeographFont(params CjkFont[] fonts);

        public abstract void AppendHoldPrint(HoldPrintType type);

        public abstract void AppendPaperPresentStatus(PaperPresentStatus type);

        public abstract void AppendLabel(LabelType type);

        #endregion High Level Command



        #region Compatibility Methods

        /// <summary>
        /// Creates and instantiates a new instance of the <see cref="T:ZaldaNo.CommandBuilderBase"/> class.
        /// </summary>
        public CommandBuilderBase()
        {

            // Every builder starts with an empty buffer.
            Commands = new List<byte>();
        }

        /// <summary>
        /// Wraps one byte in a one-element array and forwards it with length 1, so it gets the same
        /// handling in AppendBytes as any other text.
        /// </summary>
        public void AppendByte(byte data)
        {
            var bytes = new[] { data };
            AppendBytes(bytes, bytes.Length);
        }

        /// <summary>
        /// Single-byte counterpart that takes the raw path through AppendRawBytes instead of
        /// AppendBytes.
        /// </summary>
        public void AppendRawByte(byte data)
        {
            var bytes = new[] { data };
            AppendRawBytes(bytes, bytes.Length);
        }

        /// <summary>
        /// Copies the whole IBuffer into a new array of otherData.Length bytes and hands it to
        /// AppendBytes. An empty buffer yields a zero-length array and a call with length 0.
        /// </summary>
        public void AppendData(IBuffer otherData)
        {
            var bytes = new byte[otherData.Length];
            // The using block disposes the DataReader once ReadBytes has filled the array, and
            // nothing refers to the reader afterwards.
            using (var dataReader = DataReader.FromBuffer(otherData))
            {
                dataReader.ReadBytes(bytes);
            }

            AppendBytes(bytes, bytes.Length);
        }

        /// <summary>
        /// Performs the same copy as AppendData, but the bytes go to AppendRawBytes.
        /// </summary>
        public void AppendRawData(IBuffer otherData)
        {
            var bytes = new byte[otherData.Length];
            using (var dataReader = DataReader.FromBuffer(otherData))
            {
                dataReader.ReadBytes(bytes);
            }

            AppendRawBytes(bytes, bytes.Length);
        }

        /// <summary>
        /// Writes the data first and then one line feed, so the feed follows the text.
        /// </summary>
        public void AppendDataWithLineFeed(IBuffer otherData)
        {
            AppendData(otherData);
            AppendLineFeed();
        }

        public void AppendBytesWithLineFeed(byte[] bytes, int length)
        {
            AppendBytes(bytes, length);
            AppendLineFeed();
        }

        /// <summary>
        /// Same order with a count: AppendLineFeed(line) comes after the data.
        /// </summary>
        public void AppendDataWithLineFeed(IBuffer otherData, int line)
        {
            AppendData(otherData);
            AppendLineFeed(line);
        }

        public void AppendBytesWithLineFeed(byte[] bytes, int length, int line)
        {
            AppendBytes(bytes, length);
            AppendLineFeed(line);
        }

        /// <summary>
        /// Feeds by unit after the data. How a unit is interpreted is left to the subclass's
        /// AppendUnitFeed.
        /// </summary>
        public void AppendDataWithUnitFeed(IBuffer otherData, int unit)
        {
            AppendData(otherData);
            AppendUnitFeed(unit);
        }

        public void AppendBytesWithUnitFeed(byte[] bytes, int length, int unit)
        {
            AppendBytes(bytes, length);
            AppendUnitFeed(unit);
        }

        /// <summary>
        /// Turns emphasis on, writes the data, then sends false. The closing call does not restore
        /// the earlier state, so using this inside an already emphasized span ends that emphasis
        /// too.
        /// </summary>
        public void AppendDataWithEmphasis(IBuffer otherData)
        {
            AppendEmphasis(true);
            AppendData(otherData);
            AppendEmphasis(false);
        }

        /// <summary>
        /// Wraps the array with AsBuffer and reuses the IBuffer helper, so array and buffer callers
        /// get the same on, data, off sequence.
        /// </summary>
        public void AppendBytesWithEmphasis(byte[] bytes, int length)
        {
            this.AppendDataWithEmphasis(bytes.AsBuffer());
        }

        /// <summary>
        /// Same bracket for inverse printing: invert on, then the data, then invert off, whatever
        /// the earlier setting was.
        /// </summary>
        public void AppendDataWithInvert(IBuffer otherData)
        {
            AppendInvert(true);
            AppendData(otherData);
            AppendInvert(false);
        }

        public void AppendBytesWithInvert(byte[] bytes, int length)
        {
            AppendDataWithInvert(bytes.AsBuffer());
        }

        /// <summary>
        /// Sets the magnification, writes the data, then resets it. For example, width 2 and height
        /// 3 emit AppendMultiple(2, 3), the data, then AppendMultiple(1, 1); any earlier
        /// non-default size is not restored.
        /// </summary>
        public void AppendDataWithMultiple(IBuffer otherData, int width, int height)
        {
            AppendMultiple(width, height);
            AppendData(otherData);
            AppendMultiple(1, 1);
        }

        public void AppendBytesWithMultiple(byte[] bytes, int length, int width, int height)
        {
            AppendDataWithMultiple(bytes.AsBuffer(), width, height);
        }

        /// <summary>
        /// Height-only shortcut. Width is forced to 1, so a width set earlier is overwritten.
        /// </summary>
        public void AppendMultipleHeight(int height)
        {
            AppendMultiple(1, height);
        }

        /// <summary>
        /// The closing AppendMultipleHeight(1) becomes AppendMultiple(1, 1), which also clears any
        /// width set before this call.
        /// </summary>
        public void AppendDataWithMultipleHeight(IBuffer otherData, int height)
        {
            AppendMultipleHeight(height);
            AppendData(otherData);
            AppendMultipleHeight(1);
        }

        public void AppendBytesWithMultipleHeight(byte[] bytes, int length, int height)
        {
            AppendDataWithMultipleHeight(bytes.AsBuffer(), height);
        }

        /// <summary>
        /// Width-only shortcut that mirrors AppendMultipleHeight, with height fixed at 1.
        /// </summary>
        public void AppendMultipleWidth(int width)
        {
            AppendMultiple(width, 1);
        }

        /// <summary>
        /// The closing AppendMultipleWidth(1) becomes AppendMultiple(1, 1), which also clears any
        /// earlier height.
        /// </summary>
        public void AppendDataWithMultipleWidth(IBuffer otherData, int width)
        {
            AppendMultipleWidth(width);
            AppendData(otherData);
            AppendMultipleWidth(1);
        }

        public void AppendBytesWithMultipleWidth(byte[] bytes, int length, int width)
        {
            this.AppendDataWithMultipleWidth(bytes.AsBuffer(), width);
        }

        /// <summary>
        /// Underline on, then the data, then underline off. The final call always sends false.
        /// </summary>
        public void AppendDataWithUnderLine(IBuffer otherData)
        {
            AppendUnderLine(true);
            AppendData(otherData);
            AppendUnderLine(false);
        }

        public void AppendBytesWithUnderLine(byte[] bytes, int length)
        {
            AppendDataWithUnderLine(bytes.AsBuffer());
        }

        /// <summary>
        /// Moves to the position and then writes the data. Unlike the style helpers, no command
        /// follows the data to undo the position.
        /// </summary>
        public void AppendDataWithAbsolutePosition(IBuffer otherData, int position)
        {
            AppendAbsolutePosition(position);
            AppendData(otherData);
        }

        public void AppendBytesWithAbsolutePosition(byte[] bytes, int length, int position)
        {
            AppendDataWithAbsolutePosition(bytes.AsBuffer(), position);
        }

        /// <summary>
        /// Sets the alignment, writes the data, then forces Left. A caller who had chosen Center
        /// before this call will find Left afterwards.
        /// </summary>
        public void AppendDataWithAlignment(IBuffer otherData, AlignmentPosition position)
        {
            AppendAlignment(position);
            AppendData(otherData);
            AppendAlignment(AlignmentPosition.Left);
        }

        public void AppendBytesWithAlignment(byte[] bytes, int length, AlignmentPosition position)
        {
            AppendDataWithAlignment(bytes.AsBuffer(), position);
        }

        /// <summary>
        /// Defaults time to 200 when only a channel is given.
        /// </summary>
        public void AppendPeripheral(PeripheralChannel channel)
        {
            AppendPeripheral(channel, 200);
        }

        /// <summary>
        /// Defaults driveTime and delayTime to 200 each. The one-argument overload below also fixes
        /// repeat at 1.
        /// </summary>
        public void AppendSound(SoundChannel channel, int repeat)
        {
            AppendSound(channel, repeat, 200, 200);
        }

        public void AppendSound(SoundChannel channel)
        {
            AppendSound(channel, 1, 200, 200);
        }

        /// <summary>
        /// Array form of AppendBarcodeData: the bytes are wrapped with AsBuffer and passed on with
        /// the other settings unchanged.
        /// </summary>
        public void AppendBarcodeBytes(byte[] bytes, int length, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            AppendBarcodeData(bytes.AsBuffer(), symbology, width, height, hri);
        }

        public void AppendBarcodeBytesWithAbsolutePosition(byte[] bytes, int length, BarcodeSymbology symbology, BarcodeWidth width, int height,
            bool hri, int position)
        {
            AppendBarcodeDataWithAbsolutePosition(bytes.AsBuffer(), symbology, width, height, hri, position);
        }

        /// <summary>
        /// Frames the barcode with alignment: set the position, emit the barcode, then reset to
        /// Left.
        /// </summary>
        public void AppendBarcodeDataWithAlignment(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri,
            AlignmentPosition position)
        {
            AppendAlignment(position);
            AppendBarcodeData(otherData, symbology, width, height, hri);
            AppendAlignment(AlignmentPosition.Left);
        }

        public void AppendBarcodeBytesWithAlignment(byte[] bytes, int length, BarcodeSymbology symbology, BarcodeWidth width, int height,
            bool hri, AlignmentPosition position)
        {
            AppendBarcodeDataWithAlignment(bytes.AsBuffer(), symbology, width, height, hri, position);
        }

        /// <summary>
        /// Array form of AppendPdf417Data. line, column, level, module and aspect pass through
        /// untouched.
        /// </summary>
        public void AppendPdf417Bytes(byte[] bytes, int length, int line, int column, Pdf417Level level, int module, int aspect)
        {
            AppendPdf417Data(bytes.AsBuffer(), line, column, level, module, aspect);
        }


        public void AppendPdf417BytesWithAbsolutePosition(byte[] bytes, int length, int line, int column, Pdf417Level level,
            int module, int aspect, int position)
        {
            AppendPdf417DataWithAbsolutePosition(bytes.AsBuffer(), line, column, level, module, aspect, position);
        }

        /// <summary>
        /// Frames the PDF417 symbol with alignment and resets to Left afterwards, the same as the
        /// barcode helper.
        /// </summary>
        public void AppendPdf417DataWithAlignment(IBuffer otherData, int line, int column, Pdf417Level level, int module,
            int aspect, AlignmentPosition position)
        {
            AppendAlignment(position);
            AppendPdf417Data(otherData, line, column, level, module, aspect);
            AppendAlignment(AlignmentPosition.Left);
        }

        public void AppendPdf417BytesWithAlignment(byte[] bytes, int length, int line, int column, Pdf417Level level,
            int module, int aspect, AlignmentPosition position)
        {
            AppendPdf417DataWithAlignment(bytes.AsBuffer(), line, column, level, module, aspect, position);
        }

        /// <summary>
        /// Array form of AppendQrCodeData. model, level and cell pass through untouched.
        /// </summary>
        public void AppendQrCodeBytes(byte[] bytes, int length, QrCodeModel model, QrCodeLevel level, int cell)
        {
            AppendQrCodeData(bytes.AsBuffer(), model, level, cell);
        }

        public void AppendQrCodeBytesWithAbsolutePosition(byte[] bytes, int length, QrCodeModel model, QrCodeLevel level, int cell,
            int position)
        {
            AppendQrCodeDataWithAbsolutePosition(bytes.AsBuffer(), model, level, cell, position);
        }

        /// <summary>
        /// Frames the QR code with alignment: the chosen position before it and Left after it.
        /// </summary>
        public void AppendQrCodeDataWithAlignment(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell, AlignmentPosition position)
        {
            AppendAlignment(position);
            AppendQrCodeData(otherData, model, level, cell);
            AppendAlignment(AlignmentPosition.Left);
        }

        public void AppendQrCodeBytesWithAlignment(byte[] bytes, int length, QrCodeModel model, QrCodeLevel level, int cell, AlignmentPosition position)
        {
            AppendQrCodeDataWithAlignment(bytes.AsBuffer(), model, level, cell, position);
        }

        #endregion Compatibility Methods
    }
}
