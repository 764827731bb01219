/*
 * Builds a printer command byte stream by handing each formatting, feed, symbol, image and
 * page-mode request to a static command helper class. Most operations come as a pair. A Write
 * method appends to whatever list the caller passes, and an Append method (or a Begin/End variant)
 * calls it with the inherited Commands list. Bytes build up in Commands in call order until
 * GetCommands or the CommandBuffer getter copies them into an IBuffer and empties the list. Image
 * methods dither the decoded bitmap asynchronously and append bytes only afterwards, so their
 * returned actions must complete before the buffer is read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Storage.Streams;

#pragma warning disable 1591

namespace ZaldaNo
{
    /// <summary>
    /// Overrides the CommandBuilderBase members with a fixed choice of helper per command. It
    /// declares no fields of its own, and every pending byte lives in the inherited Commands list.
    /// </summary>
    internal class StarCommandBuilder : CommandBuilderBase
    {
        /// <summary>
        /// Appends the sequence from CutCommands.CutWithEscD to the given list. Commands changes
        /// only when the caller passes Commands itself.
        /// </summary>
        public override void WriteCutPaper(List<byte> commandsList, CommandAction action)
        {
            CutCommands.CutWithEscD(commandsList, action);
        }

        /// <summary>
        /// Each Append method follows this shape: it forwards its arguments unchanged to the
        /// matching Write method, targeting Commands. Changing a Write method therefore also
        /// changes its Append twin.
        /// </summary>
        public override void AppendCutPaper(CommandAction action)
        {
            WriteCutPaper(Commands, action);
        }

        /// <summary>
        /// Drains the pending bytes. For example, after 3 bytes are appended, the first call
        /// returns a 3-byte buffer and an immediate second call returns an empty one.
        /// </summary>
        public override IBuffer GetCommands()
        {
            // ToArray makes a separate array before Clear runs, so the returned buffer keeps its
            // bytes after the list is emptied. Reversing these two lines would return an empty
            // buffer.
            IBuffer result = Commands.ToArray().AsBuffer();
            Commands.Clear();
            return result;
        }

        /// <summary>
        /// Reading this property has the same side effect as GetCommands. Two reads in a row, such
        /// as one from a debugger watch, leave the second with nothing.
        /// </summary>
        public override IBuffer CommandBuffer
        {
            get
            {
                return GetCommands();
            }
        }

        /// <summary>
        /// Writes the initialization sequence from InitCommands.Initialize into the given list.
        /// </summary>
        public override void WriteInitializePrinter(List<byte> commandsList)
        {
            InitCommands.Initialize(commandsList);
        }

        /// <summary>
        /// Call this before any other Append so the initialization bytes lead the stream in
        /// Commands.
        /// </summary>
        public override void BeginDocument()
        {
            WriteInitializePrinter(Commands);
        }

        /// <summary>
        /// commandsList is not passed to the call below, so this method itself adds nothing to the
        /// list it receives. Its only step is the argument-less RasterCommands2.NoOperationFirst
        /// call.
        /// </summary>
        public override void FinishDocument(List<byte> commandsList)
        {
            RasterCommands2.NoOperationFirst();
        }

        /// <summary>
        /// Forwards Commands to FinishDocument, which does not write into that list.
        /// </summary>
        public override void EndDocument()
        {
            FinishDocument(Commands);
        }

        /// <summary>
        /// The positions array is forwarded as is. Any range check, or handling of a null or empty
        /// array, belongs to HorizontalTabCommands and not to this method.
        /// </summary>
        public override void WriteHorizontalTabPosition(List<byte> commandsList, int[] positions)
        {
            HorizontalTabCommands.WriteHorizontalTabsLegacy(commandsList, positions);
        }

        public override void AppendHorizontalTabPosition(int[] positions)
        {
            WriteHorizontalTabPosition(Commands, positions);
        }

        /// <summary>
        /// Channel and time go unchanged to HeatCommands.SetHeatingTime. No unit conversion or
        /// clamping is done here.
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
        /// Uses the same helper as the image-alignment path, so alignment bytes from both paths
        /// have the same form.
        /// </summary>
        public override void WriteAlignment(List<byte> commandsList, AlignmentPosition position)
        {
            AlignmentCommands.SetAlignmentExtended(commandsList, position);
        }

        public override void AppendAlignment(AlignmentPosition position)
        {
            WriteAlignment(Commands, position);
        }

        /// <summary>
        /// The mode is forwarded to InitializeCommands.Initialize. This is a different helper from
        /// the InitCommands one used by BeginDocument.
        /// </summary>
        public override void WriteInitialization(List<byte> commandsList, InitializationMode type)
        {
            InitializeCommands.Initialize(commandsList, type);
        }

        public override void AppendInitialization(InitializationMode type)
        {
            WriteInitialization(Commands, type);
        }

        /// <summary>
        /// length is passed alongside the array, and the helper decides how many bytes of the array
        /// are copied.
        /// </summary>
        public override void WriteBytes(List<byte> commandsList, byte[] bytes, int length)
        {
            RawBytesCommands.WriteBytes(commandsList, bytes, length);
        }

        public override void AppendBytes(byte[] bytes, int length)
        {
            WriteBytes(Commands, bytes, length);
        }

        /// <summary>
        /// Produces the same output as WriteBytes, because both call RawBytesCommands.WriteBytes
        /// with identical arguments.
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
        /// The font style is mapped to bytes inside FontCommands.WriteFontSelectionLetter.
        /// </summary>
        public override void WriteFontStyle(List<byte> commandsList, FontStyle type)
        {
            FontCommands.WriteFontSelectionLetter(commandsList, type);
        }

        public override void AppendFontStyle(FontStyle type)
        {
            WriteFontStyle(Commands, type);
        }

        /// <summary>
        /// The code page is forwarded to CodePageCommands.SetCodePageWithGroupBlank.
        /// </summary>
        public override void WriteCodePage(List<byte> commandsList, CodePage type)
        {
            CodePageCommands.SetCodePageWithGroupBlank(commandsList, type);
        }

        public override void AppendCodePage(CodePage type)
        {
            WriteCodePage(Commands, type);
        }

        /// <summary>
        /// The international type is forwarded to InternationalCharacterSet.SelectCountry.
        /// </summary>
        public override void WriteInternational(List<byte> commandsList, InternationalType type)
        {
            InternationalCharacterSet.SelectCountry(commandsList, type);
        }

        public override void AppendInternational(InternationalType type)
        {
            WriteInternational(Commands, type);
        }

        /// <summary>
        /// The overload with no count uses LineCommands.LineFeed. The overload taking an int is
        /// picked by argument count and calls a different helper.
        /// </summary>
        public override void WriteLineFeed(List<byte> commandsList)
        {
            LineCommands.LineFeed(commandsList);
        }

        public override void AppendLineFeed()
        {
            WriteLineFeed(Commands);
        }

        /// <summary>
        /// The line count is passed to LineCommands.SetJustification rather than to LineFeed, so
        /// the two overloads do not share output bytes.
        /// </summary>
        public override void WriteLineFeed(List<byte> commandsList, int line)
        {
            LineCommands.SetJustification(commandsList, line);
        }

        public override void AppendLineFeed(int line)
        {
            WriteLineFeed(Commands, line);
        }

        /// <summary>
        /// The unit count goes to UnitFeedCommands.AppendLineFeedUnitBytes unchanged.
        /// </summary>
        public override void WriteUnitFeed(List<byte> commandsList, int unit)
        {
            UnitFeedCommands.AppendLineFeedUnitBytes(commandsList, unit);
        }

        public override void AppendUnitFeed(int unit)
        {
            WriteUnitFeed(Commands, unit);
        }

        /// <summary>
        /// space is handed to SpacingCommands.SetSpacingWithOffset, which applies any offset.
        /// </summary>
        public override void WriteCharacterSpace(List<byte> commandsList, int space)
        {
            SpacingCommands.SetSpacingWithOffset(commandsList, space);
        }

        public override void AppendCharacterSpace(int space)
        {
            WriteCharacterSpace(Commands, space);
        }

        /// <summary>
        /// lineSpace is forwarded to LineSpacingCommands.SetExtendedLineSpacing.
        /// </summary>
        public override void WriteLineSpace(List<byte> commandsList, int lineSpace)
        {
            LineSpacingCommands.SetExtendedLineSpacing(commandsList, lineSpace);
        }

        public override void AppendLineSpace(int lineSpace)
        {
            WriteLineSpace(Commands, lineSpace);
        }

        /// <summary>
        /// true and false are mapped to on and off bytes by EmphasisCommands.SetEmphasisLegacy.
        /// </summary>
        public override void WriteEmphasis(List<byte> commandsList, bool emphasis)
        {
            EmphasisCommands.SetEmphasisLegacy(commandsList, emphasis);
        }

        public override void AppendEmphasis(bool emphasis)
        {
            WriteEmphasis(Commands, emphasis);
        }

        /// <summary>
        /// The flag is forwarded to InvertCommands.SetInvertCharacter.
        /// </summary>
        public override void WriteInvert(List<byte> commandsList, bool invert)
        {
            InvertCommands.SetInvertCharacter(commandsList, invert);
        }

        public override void AppendInvert(bool invert)
        {
            WriteInvert(Commands, invert);
        }

        /// <summary>
        /// Width and height are passed together in one call, so both sizes are set by a single
        /// helper invocation.
        /// </summary>
        public override void WriteMultiple(List<byte> commandsList, int width, int height)
        {
            WidthHeightCommands.SetSimpleSize(commandsList, width, height);
        }

        public override void AppendMultiple(int width, int height)
        {
            WriteMultiple(Commands, width, height);
        }

        /// <summary>
        /// The flag is forwarded to UnderlineCommands.AppendUnderlineBytes.
        /// </summary>
        public override void WriteUnderLine(List<byte> commandsList, bool underLine)
        {
            UnderlineCommands.AppendUnderlineBytes(commandsList, underLine);
        }

        public override void AppendUnderLine(bool underLine)
        {
            WriteUnderLine(Commands, underLine);
        }

        /// <summary>
        /// Size and number go to FontSizeCommands.SetCharacterSizeWithNumber.
        /// </summary>
        public override void WriteLogo(List<byte> commandsList, LogoSize size, int number)
        {
            FontSizeCommands.SetCharacterSizeWithNumber(commandsList, size, number);
        }

        public override void AppendLogo(LogoSize size, int number)
        {
            WriteLogo(Commands, size, number);
        }

        /// <summary>
        /// This is the horizontal positioning helper that the barcode, PDF417 and QR "with absolute
        /// position" methods below also emit.
        /// </summary>
        public override void WriteAbsolutePosition(List<byte> commandsList, int position)
        {
            PositionCommands2.SetHorizontalPosition(commandsList, position);
        }

        public override void AppendAbsolutePosition(int position)
        {
            WriteAbsolutePosition(Commands, position);
        }

        /// <summary>
        /// All four sound parameters are forwarded unchanged to BuzzerCommands.AppendBuzzerPattern.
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
        /// The data buffer and the layout parameters go to BarcodeCommandWriter.AppendEmptyBarcode
        /// in one call.
        /// </summary>
        public override void WriteBarcodeData(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            BarcodeCommandWriter.AppendEmptyBarcode(commandsList, otherData, symbology, width, height, hri);
        }

        public override void AppendBarcodeData(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            WriteBarcodeData(Commands, otherData, symbology, width, height, hri);
        }

        /// <summary>
        /// Writes two consecutive sequences into the same list.
        /// </summary>
        public override void WriteBarcodeDataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri, int position)
        {
            // The position bytes are written first so that they apply to the barcode emitted on
            // the next line. Swapping the two calls would move the position after the symbol.
            PositionCommands2.SetHorizontalPosition(commandsList, position);
            BarcodeCommandWriter.AppendEmptyBarcode(commandsList, otherData, symbology, width, height, hri);
        }

        public override void AppendBarcodeDataWithAbsolutePosition(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri, int position)
        {
            WriteBarcodeDataWithAbsolutePosition(Commands, otherData, symbology, width, height, hri, position);
        }

        /// <summary>
        /// The PDF417 parameters are all passed to QrCodeCommands.WritePlaceholder.
        /// </summary>
        public override void WritePdf417Data(List<byte> commandsList, IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect)
        {
            QrCodeCommands.WritePlaceholder(commandsList, otherData, line, column, level, module, aspect);
        }

        public override void AppendPdf417Data(IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect)
        {
            WritePdf417Data(Commands, otherData, line, column, level, module, aspect);
        }

        public override void WritePdf417DataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect, int position)
        {
            // As with barcodes, the horizontal position precedes the symbol bytes.
            PositionCommands2.SetHorizontalPosition(commandsList, position);
            QrCodeCommands.WritePlaceholder(commandsList, otherData, line, column, level, module, aspect);
        }

        public override void AppendPdf417DataWithAbsolutePosition(IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect, int position)
        {
            WritePdf417DataWithAbsolutePosition(Commands, otherData, line, column, level, module, aspect, position);
        }

        /// <summary>
        /// The QR data and its settings are forwarded to QrCodeCommands2.AppendQrReserved.
        /// </summary>
        public override void WriteQrCodeData(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
            QrCodeCommands2.AppendQrReserved(commandsList, otherData, model, level, cell);
        }

        public override void AppendQrCodeData(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
            WriteQrCodeData(Commands, otherData, model, level, cell);
        }

        public override void WriteQrCodeDataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell, int position)
        {
            // Positioning comes before the QR bytes, so the position applies to this symbol.
            PositionCommands2.SetHorizontalPosition(commandsList, position);
            QrCodeCommands2.AppendQrReserved(commandsList, otherData, model, level, cell);
        }

        public override void AppendQrCodeDataWithAbsolutePosition(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell, int position)
        {
            WriteQrCodeDataWithAbsolutePosition(Commands, otherData, model, level, cell, position);
        }

        /// <summary>
        /// The converter must already hold a dithered image; the two callers below both await
        /// dithering before calling this. The position, absolutePosition and compression flags pass
        /// straight to RasterCommands.AppendBitImageSingle.
        /// </summary>
        internal override void WriteBitmapFromConverter(List<byte> commandsList, ImageDitherer converter, int position, bool absolutePosition, bool compression)
        {
            RasterCommands.AppendBitImageSingle(commandsList, converter, position, absolutePosition, compression);
        }

        /// <summary>
        /// Creates a fresh ditherer for each image, so concurrent calls do not share converter
        /// state.
        /// </summary>
        public override async System.Threading.Tasks.Task WriteBitmapWithAbsolutePosition(List<byte> commandsList, BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, int position, bool absolutePosition)
        {
            ImageDitherer converter = new ImageDitherer();
            // No bytes are appended until this await completes. If dithering throws, the list is
            // left unchanged.
            await converter.DitherWithRotationAsync(bitmapDecoder, diffusion, width, bothScale, rotation);
            // This path always requests compression, while the alignment path passes false.
            WriteBitmapFromConverter(commandsList, converter, position, absolutePosition, true);
        }

        /// <summary>
        /// Bitmap overloads without a position use the alignment path with Left, so their images
        /// are wrapped in left-alignment bytes.
        /// </summary>
        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, AlignmentPosition.Left).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation)
        {
            // With no width given, width is 0 and bothScale is true, and these values are passed
            // into the ditherer as is.
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, rotation, AlignmentPosition.Left).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale)
        {
            // With no rotation given, ImageRotation.Normal is used.
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, AlignmentPosition.Left).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, ImageRotation.Normal, AlignmentPosition.Left).AsAsyncAction();
        }

        /// <summary>
        /// Every absolute-position overload passes absolutePosition true, so position is always
        /// handed to the raster helper as an absolute value.
        /// </summary>
        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, int position)
        {
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, position, true).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation, int position)
        {
            // Uses the same width 0 and bothScale true defaults as the bitmap overloads without a
            // width.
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
        /// Dithers first, then writes the alignment, the image and a trailing Left alignment. Only
        /// the position argument differs between callers.
        /// </summary>
        public override async System.Threading.Tasks.Task WriteBitmapWithAlignment(List<byte> commandsList, BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, AlignmentPosition position)
        {
            ImageDitherer converter = new ImageDitherer();
            await converter.DitherWithRotationAsync(bitmapDecoder, diffusion, width, bothScale, rotation);
            // Written after the await, so the alignment bytes sit directly before the image even
            // if other appends ran while dithering.
            AlignmentCommands.SetAlignmentExtended(commandsList, position);
            // The position is 0 and not absolute, so horizontal placement comes only from the
            // alignment set above, and the image is not compressed.
            WriteBitmapFromConverter(commandsList, converter, 0, false, false);
            // Restores Left after the image. For example, after AppendAlignment(Center) followed
            // by an aligned image, the text appended next prints left-aligned, not centered.
            AlignmentCommands.SetAlignmentExtended(commandsList, AlignmentPosition.Left);
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, AlignmentPosition position)
        {
            // The returned action completes only after all three sequences are in Commands, so
            // await it before calling GetCommands.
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
        /// The black mark type is forwarded to PrinterCommands.AppendSensorMode.
        /// </summary>
        public override void WriteBlackMark(List<byte> commandsList, BlackMarkType type)
        {
            PrinterCommands.AppendSensorMode(commandsList, type);
        }

        public override void AppendBlackMark(BlackMarkType type)
        {
            WriteBlackMark(Commands, type);
        }

        /// <summary>
        /// Region and rotation are encoded by PrintRegionCommands.Reserved2. Pair this with
        /// WriteEndPageMode so that page mode is closed.
        /// </summary>
        public override void WriteBeginPageMode(List<byte> commandsList, PrintRegion printRegion, ImageRotation rotation)
        {
            PrintRegionCommands.Reserved2(commandsList, printRegion, rotation);
        }

        /// <summary>
        /// Bytes appended between BeginPageMode and EndPageMode belong to the page defined here.
        /// </summary>
        public override void BeginPageMode(PrintRegion printRegion, ImageRotation rotation)
        {
            WriteBeginPageMode(Commands, printRegion, rotation);
        }

        /// <summary>
        /// Writes the closing sequence from ClearCommands.Reserved2.
        /// </summary>
        public override void WriteEndPageMode(List<byte> commandsList)
        {
            ClearCommands.Reserved2(commandsList);
        }

        public override void EndPageMode()
        {
            WriteEndPageMode(Commands);
        }

        /// <summary>
        /// The vertical position is forwarded to PositionCommands.Reserved2. This is a different
        /// class from the PositionCommands2 helper used for horizontal positions.
        /// </summary>
        public override void WritePageModeVerticalAbsolutePosition(List<byte> commandsList, int position)
        {
            PositionCommands.Reserved2(commandsList, position);
        }

        public override void AppendPageModeVerticalAbsolutePosition(int position)
        {
            WritePageModeVerticalAbsolutePosition(Commands, position);
        }

        /// <summary>
        /// The rotation is forwarded to RotationCommands.Reserved2.
        /// </summary>
        public override void WritePageModeRotation(List<byte> commandsList, ImageRotation rotation)
        {
            RotationCommands.Reserved2(commandsList, rotation);
        }

        public override void AppendPageModeRotation(ImageRotation rotation)
        {
            WritePageModeRotation(Commands, rotation);
        }

        /// <summary>
        /// The margin goes unchanged to TopMarginCommands.AppendTopMarginLegacy.
        /// </summary>
        public override void WriteTopMargin(List<byte> commandsList, int margin)
        {
            TopMarginCommands.AppendTopMarginLegacy(commandsList, margin);
        }

        public override void AppendTopMargin(int margin)
        {
            WriteTopMargin(Commands, margin);
        }

        /// <summary>
        /// The area type is encoded by TypeCommands.SendVariant.
        /// </summary>
        public override void WritePrintableArea(List<byte> commandsList, PrintableArea type)
        {
            TypeCommands.SendVariant(commandsList, type);
        }

        public override void AppendPrintableArea(PrintableArea margin)
        {
            WritePrintableArea(Commands, margin);
        }

        /// <summary>
        /// Writes straight into Commands because there is no Write twin here. With params, a call
        /// with no fonts passes an empty array to CjkFontCommands.ConfigureFontsD.
        /// </summary>
        public override void AppendCjkUnifiedIdeographFont(params CjkFont[] fonts)
        {
            CjkFontCommands.ConfigureFontsD(Commands, fonts);
        }

        /// <summary>
        /// Also has no Write twin, so bytes for this setting can only go to Commands.
        /// </summary>
        public override void AppendHoldPrint(HoldPrintType type)
        {
            HoldPrintCommands.WriteHoldPrintReserved(Commands, type);
        }

        /// <summary>
        /// The status type is forwarded to StatusCommands.SendReserved2, targeting Commands.
        /// </summary>
        public override void AppendPaperPresentStatus(PaperPresentStatus type)
        {
            StatusCommands.SendReserved2(Commands, type);
        }

        /// <summary>
        /// The label type is forwarded to ValidationCommands.Reserved3, targeting Commands.
        /// </summary>
        public override void AppendLabel(LabelType type)
        {
            ValidationCommands.Reserved3(Commands, type);
        }
    }
}
#pragma warning restore 1591
