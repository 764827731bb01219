/*
 * Converts each print request into bytes by passing it to a static command-writer helper. Most
 * features come as a pair: a Write method that appends to any List<byte> the caller supplies, and
 * an Append method that calls that Write method on the inherited Commands list. Because the Append
 * methods go through the virtual Write methods, overriding a Write method also changes what its
 * Append counterpart emits. Bitmap requests first dither the decoded image asynchronously and only
 * then emit bytes. GetCommands, or a read of CommandBuffer, returns everything gathered in
 * Commands and empties the list, so the next batch starts from nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Storage.Streams;

namespace ZaldaNo
{
    /// <summary>
    /// Keeps no fields of its own; all accumulated bytes live in the Commands list it inherits, and
    /// every Append method, BeginDocument, EndDocument, BeginPageMode and EndPageMode adds to that
    /// same list in call order.
    /// </summary>
    internal class StarDocumentCommandBuilder : CommandBuilderBase
    {
        /// <summary>
        /// Forwards the cut action to CutCommands.CutWithEscStar, which writes into commandsList;
        /// that list need not be the builder's own Commands, so callers can assemble fragments
        /// separately.
        /// </summary>
        public override void WriteCutPaper(List<byte> commandsList, CommandAction action)
        {
            CutCommands.CutWithEscStar(commandsList, action);
        }

        /// <summary>
        /// Dispatches through the virtual WriteCutPaper rather than calling CutCommands directly,
        /// so a subclass override of WriteCutPaper also changes what this method appends; every
        /// other Write/Append pair below follows the same rule.
        /// </summary>
        public override void AppendCutPaper(CommandAction action)
        {
            WriteCutPaper(Commands, action);
        }

        /// <summary>
        /// Drains the builder. If Commands holds 5 bytes, this returns a 5-byte buffer and leaves
        /// Commands empty, so a second call with nothing appended in between returns a zero-length
        /// buffer.
        /// </summary>
        public override IBuffer GetCommands()
        {
            // ToArray copies the list into a new array before Clear runs. Swapping these two lines
            // would return an empty buffer and lose the bytes.
            IBuffer localCommand = Commands.ToArray().AsBuffer();
            Commands.Clear();
            return localCommand;
        }

        /// <summary>
        /// Not a side-effect-free getter: each read calls GetCommands and empties Commands. Reading
        /// it twice, for example once in a log line or a debugger watch and once for sending,
        /// leaves the second read with only bytes appended in between.
        /// </summary>
        public override IBuffer CommandBuffer
        {
            get
            {
                return GetCommands();
            }
        }

        public override void WriteInitializePrinter(List<byte> commandsList)
        {
            InitCommands.ConfigureStandardMode(commandsList);
        }

        /// <summary>
        /// Appends the InitCommands.ConfigureStandardMode output to whatever Commands already
        /// holds, so any bytes appended before BeginDocument stay ahead of it.
        /// </summary>
        public override void BeginDocument()
        {
            WriteInitializePrinter(Commands);
        }

        public override void FinishDocument(List<byte> commandsList)
        {
            RasterCommands2.EndRasterMode(commandsList);
        }

        /// <summary>
        /// Only appends the RasterCommands2.EndRasterMode output. It neither returns nor clears the
        /// bytes, so GetCommands or CommandBuffer is still needed afterwards to collect them.
        /// </summary>
        public override void EndDocument()
        {
            FinishDocument(Commands);
        }

        /// <summary>
        /// The positions array is passed through unchanged, and this method does no null, length or
        /// ordering check of its own.
        /// </summary>
        public override void WriteHorizontalTabPosition(List<byte> commandsList, int[] positions)
        {
            HorizontalTabCommands.WriteHorizontalTabsReset(commandsList, positions);
        }

        public override void AppendHorizontalTabPosition(int[] positions)
        {
            WriteHorizontalTabPosition(Commands, positions);
        }

        /// <summary>
        /// Channel and time go straight to HeatCommands.SetHeatingTime with no range check here.
        /// </summary>
        public override void WritePeripheral(List<byte> commandsList, PeripheralChannel channel, int time)
        {
            HeatCommands.SetHeatingTime(commandsList, channel, time);
        }

        public override void AppendPeripheral(PeripheralChannel channel, int time)
        {
            WritePeripheral(Commands, channel, time);
        }

        /// <summary>
        /// WriteBitmapWithAlignment calls AlignmentCommands.ClearAlignment directly instead of this
        /// method, so an override of WriteAlignment does not change the alignment bytes written
        /// around bitmaps.
        /// </summary>
        public override void WriteAlignment(List<byte> commandsList, AlignmentPosition position)
        {
            AlignmentCommands.ClearAlignment(commandsList, position);
        }

        public override void AppendAlignment(AlignmentPosition position)
        {
            WriteAlignment(Commands, position);
        }

        /// <summary>
        /// The mode value is forwarded unchanged to InitializeCommands.Reserved.
        /// </summary>
        public override void WriteInitialization(List<byte> commandsList, InitializationMode type)
        {
            InitializeCommands.Reserved(commandsList, type);
        }

        public override void AppendInitialization(InitializationMode type)
        {
            WriteInitialization(Commands, type);
        }

        public override void WriteBytes(List<byte> commandsList, byte[] bytes, int length)
        {
        }

        public override void AppendBytes(byte[] bytes, int length)
        {
        }

        /// <summary>
        /// Forwards both the array and a separate length to RawBytesCommands.WriteBytes; this
        /// method does not compare length with bytes.Length.
        /// </summary>
        public override void WriteRawBytes(List<byte> commandsList, byte[] bytes, int length)
        {
            RawBytesCommands.WriteBytes(commandsList, bytes, length);
        }

        public override void AppendRawBytes(byte[] bytes, int length)
        {
            WriteRawBytes(Commands, bytes, length);
        }

        /// <summary>
        /// The style value is passed to FontCommands.WriteFontSelectionNone as is.
        /// </summary>
        public override void WriteFontStyle(List<byte> commandsList, FontStyle type)
        {
            FontCommands.WriteFontSelectionNone(commandsList, type);
        }

        public override void AppendFontStyle(FontStyle type)
        {
            WriteFontStyle(Commands, type);
        }

        /// <summary>
        /// The code page value is passed to CodePageCommands.ResetCodePage as is.
        /// </summary>
        public override void WriteCodePage(List<byte> commandsList, CodePage type)
        {
            CodePageCommands.ResetCodePage(commandsList, type);
        }

        public override void AppendCodePage(CodePage type)
        {
            WriteCodePage(Commands, type);
        }

        /// <summary>
        /// The character-set value goes to InternationalCharacterSet.Reserved as is.
        /// </summary>
        public override void WriteInternational(List<byte> commandsList, InternationalType type)
        {
            InternationalCharacterSet.Reserved(commandsList, type);
        }

        public override void AppendInternational(InternationalType type)
        {
            WriteInternational(Commands, type);
        }

        /// <summary>
        /// The parameterless WriteLineFeed uses LineCommands.Reserved, and the overload with a
        /// count uses LineCommands.Reserved2. Each AppendLineFeed overload routes to the matching
        /// one.
        /// </summary>
        public override void WriteLineFeed(List<byte> commandsList)
        {
            LineCommands.Reserved(commandsList);
        }

        public override void AppendLineFeed()
        {
            WriteLineFeed(Commands);
        }

        public override void WriteLineFeed(List<byte> commandsList, int line)
        {
            LineCommands.Reserved2(commandsList, line);
        }

        public override void AppendLineFeed(int line)
        {
            WriteLineFeed(Commands, line);
        }

        /// <summary>
        /// The unit count is forwarded to UnitFeedCommands.AppendRasterLineFeedBytes without any
        /// conversion here.
        /// </summary>
        public override void WriteUnitFeed(List<byte> commandsList, int unit)
        {
            UnitFeedCommands.AppendRasterLineFeedBytes(commandsList, unit);
        }

        public override void AppendUnitFeed(int unit)
        {
            WriteUnitFeed(Commands, unit);
        }

        /// <summary>
        /// The spacing value goes unchanged to SpacingCommands.ClearSpacing.
        /// </summary>
        public override void WriteCharacterSpace(List<byte> commandsList, int space)
        {
            SpacingCommands.ClearSpacing(commandsList, space);
        }

        public override void AppendCharacterSpace(int space)
        {
            WriteCharacterSpace(Commands, space);
        }

        /// <summary>
        /// The line spacing value goes unchanged to LineSpacingCommands.Reserved.
        /// </summary>
        public override void WriteLineSpace(List<byte> commandsList, int lineSpace)
        {
            LineSpacingCommands.Reserved(commandsList, lineSpace);
        }

        public override void AppendLineSpace(int lineSpace)
        {
            WriteLineSpace(Commands, lineSpace);
        }

        /// <summary>
        /// The flag is passed through to EmphasisCommands.ClearEmphasis for both true and false.
        /// </summary>
        public override void WriteEmphasis(List<byte> commandsList, bool emphasis)
        {
            EmphasisCommands.ClearEmphasis(commandsList, emphasis);
        }

        public override void AppendEmphasis(bool emphasis)
        {
            WriteEmphasis(Commands, emphasis);
        }

        /// <summary>
        /// Both true and false are forwarded to InvertCommands.Reserved.
        /// </summary>
        public override void WriteInvert(List<byte> commandsList, bool invert)
        {
            InvertCommands.Reserved(commandsList, invert);
        }

        public override void AppendInvert(bool invert)
        {
            WriteInvert(Commands, invert);
        }

        /// <summary>
        /// Width and height multipliers are forwarded together to WidthHeightCommands.Reserved with
        /// no range check here.
        /// </summary>
        public override void WriteMultiple(List<byte> commandsList, int width, int height)
        {
            WidthHeightCommands.Reserved(commandsList, width, height);
        }

        public override void AppendMultiple(int width, int height)
        {
            WriteMultiple(Commands, width, height);
        }

        /// <summary>
        /// Both true and false are forwarded to UnderlineCommands.AppendUnderline.
        /// </summary>
        public override void WriteUnderLine(List<byte> commandsList, bool underLine)
        {
            UnderlineCommands.AppendUnderline(commandsList, underLine);
        }

        public override void AppendUnderLine(bool underLine)
        {
            WriteUnderLine(Commands, underLine);
        }

        /// <summary>
        /// The size and number are forwarded to FontSizeCommands.Reserved.
        /// </summary>
        public override void WriteLogo(List<byte> commandsList, LogoSize size, int number)
        {
            FontSizeCommands.Reserved(commandsList, size, number);
        }

        public override void AppendLogo(LogoSize size, int number)
        {
            WriteLogo(Commands, size, number);
        }

        /// <summary>
        /// The position is forwarded to PositionCommands2.ResetPosition.
        /// </summary>
        public override void WriteAbsolutePosition(List<byte> commandsList, int position)
        {
            PositionCommands2.ResetPosition(commandsList, position);
        }

        public override void AppendAbsolutePosition(int position)
        {
            WriteAbsolutePosition(Commands, position);
        }

        /// <summary>
        /// All four sound arguments go to BuzzerCommands.AppendBuzzerPattern in the order received,
        /// with no checks on the repeat count or the timings.
        /// </summary>
        public override void WriteSound(List<byte> commandsList, SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
            BuzzerCommands.AppendBuzzerPattern(commandsList, channel, repeat, driveTime, delayTime);
        }

        public override void AppendSound(SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
            WriteSound(Commands, channel, repeat, driveTime, delayTime);
        }

        /// <summary>
        /// The plain barcode variant passes 0 as the last argument of
        /// BarcodeCommandWriter.AppendBitImage, while the absolute-position variant passes the
        /// caller's value. AppendBarcodeData(d, s, w, h, hri) therefore emits the same bytes as
        /// AppendBarcodeDataWithAbsolutePosition(d, s, w, h, hri, 0).
        /// </summary>
        public override void WriteBarcodeData(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            BarcodeCommandWriter.AppendBitImage(commandsList, otherData, symbology, width, height, hri, 0);
        }

        public override void AppendBarcodeData(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            WriteBarcodeData(Commands, otherData, symbology, width, height, hri);
        }

        public override void WriteBarcodeDataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri, int position)
        {
            BarcodeCommandWriter.AppendBitImage(commandsList, otherData, symbology, width, height, hri, position);
        }

        public override void AppendBarcodeDataWithAbsolutePosition(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri, int position)
        {
            WriteBarcodeDataWithAbsolutePosition(Commands, otherData, symbology, width, height, hri, position);
        }

        /// <summary>
        /// Same pairing as the barcode methods: the plain PDF417 call hands 0 as the position to
        /// QrCodeCommands.WriteRasterImage, and the positioned variant hands its argument.
        /// </summary>
        public override void WritePdf417Data(List<byte> commandsList, IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect)
        {
            QrCodeCommands.WriteRasterImage(commandsList, otherData, line, column, level, module, aspect, 0);
        }

        public override void AppendPdf417Data(IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect)
        {
            WritePdf417Data(Commands, otherData, line, column, level, module, aspect);
        }

        public override void WritePdf417DataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect, int position)
        {
            QrCodeCommands.WriteRasterImage(commandsList, otherData, line, column, level, module, aspect, position);
        }

        public override void AppendPdf417DataWithAbsolutePosition(IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect, int position)
        {
            WritePdf417DataWithAbsolutePosition(Commands, otherData, line, column, level, module, aspect, position);
        }

        /// <summary>
        /// Same pairing again through QrCodeCommands2.AppendQrRasterImage: position 0 here, the
        /// caller's position in the WithAbsolutePosition variant.
        /// </summary>
        public override void WriteQrCodeData(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
            QrCodeCommands2.AppendQrRasterImage(commandsList, otherData, model, level, cell, 0);
        }

        public override void AppendQrCodeData(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
            WriteQrCodeData(Commands, otherData, model, level, cell);
        }

        public override void WriteQrCodeDataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell, int position)
        {
            QrCodeCommands2.AppendQrRasterImage(commandsList, otherData, model, level, cell, position);
        }

        public override void AppendQrCodeDataWithAbsolutePosition(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell, int position)
        {
            WriteQrCodeDataWithAbsolutePosition(Commands, otherData, model, level, cell, position);
        }

        /// <summary>
        /// Expects a converter that has already finished DitherWithRotationAsync; both callers in
        /// this class await that before getting here. The absolute-position path passes compression
        /// true and the alignment path passes false.
        /// </summary>
        internal override void WriteBitmapFromConverter(List<byte> commandsList, ImageDitherer converter, int position, bool absolutePosition, bool compression)
        {
            RasterCommands.AppendRowRaster(commandsList, converter, position, compression);
        }

        /// <summary>
        /// Uses a fresh ImageDitherer on each call. Nothing is written to commandsList until the
        /// dithering has finished.
        /// </summary>
        public override async Task WriteBitmapWithAbsolutePosition(List<byte> commandsList, BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, int position, bool absolutePosition)
        {
            var converter = new ImageDitherer();
            await converter.DitherWithRotationAsync(bitmapDecoder, diffusion, width, bothScale, rotation).AsAsyncAction();
            WriteBitmapFromConverter(commandsList, converter, position, absolutePosition, true);
        }

        /// <summary>
        /// For every AppendBitmap overload, the bytes reach Commands only when the returned action
        /// completes. If the caller appends more commands or calls GetCommands before awaiting it,
        /// those bytes end up ahead of the bitmap, or the bitmap is missing from the buffer.
        /// </summary>
        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, AlignmentPosition.Left).AsAsyncAction();
        }

        /// <summary>
        /// The shorter overloads fill in width 0, bothScale true, ImageRotation.Normal and
        /// AlignmentPosition.Left for the arguments they leave out.
        /// </summary>
        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, rotation, AlignmentPosition.Left).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, AlignmentPosition.Left).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, ImageRotation.Normal, AlignmentPosition.Left).AsAsyncAction();
        }

        /// <summary>
        /// The absolute-position overloads use the same defaults as the overloads above, always
        /// pass absolutePosition true, and take the compressed raster path.
        /// </summary>
        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, int position)
        {
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, position, true).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation, int position)
        {
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, 0, true, rotation, position, true).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, int position)
        {
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, position, true).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, int position)
        {
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, 0, true, ImageRotation.Normal, position, true).AsAsyncAction();
        }

        /// <summary>
        /// Writes three things in order: the requested alignment, the raster rows with position 0
        /// and no compression, then Left alignment. All three are appended only after the awaited
        /// dithering completes.
        /// </summary>
        public override async Task WriteBitmapWithAlignment(List<byte> commandsList, BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, AlignmentPosition position)
        {
            var converter = new ImageDitherer();
            await converter.DitherWithRotationAsync(bitmapDecoder, diffusion, width, bothScale, rotation).AsAsyncAction();
            AlignmentCommands.ClearAlignment(commandsList, position);
            WriteBitmapFromConverter(commandsList, converter, 0, false, false);
            // Writing Left after the bitmap means content appended next follows a Left setting
            // rather than the bitmap's alignment, for example after a centered image.
            AlignmentCommands.ClearAlignment(commandsList, AlignmentPosition.Left);
        }

        /// <summary>
        /// In these overloads, position is an AlignmentPosition rather than a numeric offset; each
        /// overload forwards it to WriteBitmapWithAlignment.
        /// </summary>
        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, AlignmentPosition position)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, position).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation, AlignmentPosition position)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, rotation, position).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, AlignmentPosition position)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, position).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, AlignmentPosition position)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, ImageRotation.Normal, position).AsAsyncAction();
        }

        /// <summary>
        /// The mark type is forwarded to PrinterCommands.AppendIdleCommand.
        /// </summary>
        public override void WriteBlackMark(List<byte> commandsList, BlackMarkType type)
        {
            PrinterCommands.AppendIdleCommand(commandsList, type);
        }

        public override void AppendBlackMark(BlackMarkType type)
        {
            WriteBlackMark(Commands, type);
        }

        /// <summary>
        /// BeginPageMode and EndPageMode only append bytes, through PrintRegionCommands.Reserved
        /// and ClearCommands.Reserved. No state records whether page mode is open, so an unmatched
        /// or repeated call is not detected here.
        /// </summary>
        public override void WriteBeginPageMode(List<byte> commandsList, PrintRegion printRegion, ImageRotation rotation)
        {
            PrintRegionCommands.Reserved(commandsList, printRegion, rotation);
        }

        public override void BeginPageMode(PrintRegion printRegion, ImageRotation rotation)
        {
            WriteBeginPageMode(Commands, printRegion, rotation);
        }

        public override void WriteEndPageMode(List<byte> commandsList)
        {
            ClearCommands.Reserved(commandsList);
        }

        public override void EndPageMode()
        {
            WriteEndPageMode(Commands);
        }

        /// <summary>
        /// The vertical position is forwarded to PositionCommands.Reserved, and the rotation below
        /// goes to RotationCommands.Reserved, both without validation.
        /// </summary>
        public override void WritePageModeVerticalAbsolutePosition(List<byte> commandsList, int position)
        {
            PositionCommands.Reserved(commandsList, position);
        }

        public override void AppendPageModeVerticalAbsolutePosition(int position)
        {
            WritePageModeVerticalAbsolutePosition(Commands, position);
        }

        public override void WritePageModeRotation(List<byte> commandsList, ImageRotation rotation)
        {
            RotationCommands.Reserved(commandsList, rotation);
        }

        public override void AppendPageModeRotation(ImageRotation rotation)
        {
            WritePageModeRotation(Commands, rotation);
        }

        /// <summary>
        /// The margin value goes to TopMarginCommands.AppendTopMargin as is.
        /// </summary>
        public override void WriteTopMargin(List<byte> commandsList, int margin)
        {
            TopMarginCommands.AppendTopMargin(commandsList, margin);
        }

        public override void AppendTopMargin(int margin)
        {
            WriteTopMargin(Commands, margin);
        }

        /// <summary>
        /// The area type is forwarded to TypeCommands.SendOption; AppendPrintableArea calls it with
        /// its own parameter, which is named margin.
        /// </summary>
        public override void WritePrintableArea(List<byte> commandsList, PrintableArea type)
        {
            TypeCommands.SendOption(commandsList, type);
        }

        public override void AppendPrintableArea(PrintableArea margin)
        {
            WritePrintableArea(Commands, margin);
        }

        /// <summary>
        /// Because of params, calling this with no arguments passes an empty array rather than
        /// null. It has no Write counterpart and always writes into Commands.
        /// </summary>
        public override void AppendCjkUnifiedIdeographFont(params CjkFont[] fonts)
        {
            CjkFontCommands.ConfigureFontsB(Commands, fonts);
        }

        /// <summary>
        /// Like the remaining methods, this writes straight into Commands through its helper, so
        /// these bytes cannot be directed to another list.
        /// </summary>
        public override void AppendHoldPrint(HoldPrintType type)
        {
            HoldPrintCommands.WriteHoldPrintNone(Commands, type);
        }

        /// <summary>
        /// The status type is forwarded to StatusCommands.SendReserved1 and written straight into
        /// Commands.
        /// </summary>
        public override void AppendPaperPresentStatus(PaperPresentStatus type)
        {
            StatusCommands.SendReserved1(Commands, type);
        }

        /// <summary>
        /// The label type goes to ValidationCommands.Reserved2 and is written straight into
        /// Commands.
        /// </summary>
        public override void AppendLabel(LabelType type)
        {
            ValidationCommands.Reserved2(Commands, type);
        }
    }
}
