/*
 * Turns printing requests into a printer byte stream that builds up in the inherited Commands
 * list. Nearly every feature comes as a pair: a Write method that appends to whatever list it is
 * given by delegating to a static helper class, and an Append method that calls it with Commands.
 * GetCommands, and the CommandBuffer property that calls it, hand the gathered bytes over as an
 * IBuffer and empty the list. IsPageMode is the only field declared here; page-mode and
 * initialisation calls set it and bitmap output reads it. Bitmap methods dither the image
 * asynchronously before appending anything.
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
    internal class PrinterCommandBuilder : CommandBuilderBase
    {
        /// <summary>
        /// Set true by WriteBeginPageMode and false by WriteInitializePrinter, WriteInitialization
        /// and WriteEndPageMode, then passed to RasterCommands.AppendPageImage. The Write methods
        /// change it whatever list they are given. So writing these commands into a separate list
        /// still changes the value that later bitmap writes pass on.
        /// </summary>
        private bool IsPageMode;

        public override void WriteCutPaper(List<byte> commandsList, CommandAction action)
        {
            // The action is passed unchanged to CutCommands.FeedBeforeCut, and no builder state is
            // touched.
            CutCommands.FeedBeforeCut(commandsList, action);
        }

        public override void AppendCutPaper(CommandAction action)
        {
            WriteCutPaper(Commands, action);
        }

        public override IBuffer GetCommands()
        {
            // ToArray copies the bytes before the list is cleared, so the returned buffer keeps
            // the data. Each call returns only what was appended since the previous one, and two
            // calls in a row give an empty second buffer.
            var sendBuffer = Commands.ToArray().AsBuffer();
            Commands.Clear();
            return sendBuffer;
        }

        /// <summary>
        /// Reading this property has a side effect: it calls GetCommands, so it empties Commands.
        /// </summary>
        public override IBuffer CommandBuffer => GetCommands();

        public override void WriteInitializePrinter(List<byte> commandsList)
        {
            InitCommands.ResetPrinter(commandsList);
            // The flag is cleared here, as in WriteInitialization and WriteEndPageMode, so bitmaps
            // written after a reset pass false to the raster helper.
            IsPageMode = false;
        }

        public override void BeginDocument()
        {
            // Bytes already in Commands are kept, and the reset is appended after them.
            WriteInitializePrinter(Commands);
        }

        public override void FinishDocument(List<byte> commandsList)
        {
            // The commandsList argument is not used; the result depends only on what
            // RasterCommands2.NoOperationSecond does by itself.
            RasterCommands2.NoOperationSecond();
        }

        public override void EndDocument()
        {
            FinishDocument(Commands);
        }

        public override void WriteAlignment(List<byte> commandsList, AlignmentPosition position)
        {
            AlignmentCommands.SetAlignment(commandsList, position);
        }

        public override void AppendAlignment(AlignmentPosition position)
        {
            WriteAlignment(Commands, position);
        }

        public override void WriteInitialization(List<byte> commandsList, InitializationMode type)
        {
            InitializeCommands.ResetInitialize(commandsList, type);
            IsPageMode = false;
        }

        public override void AppendInitialization(InitializationMode type)
        {
            WriteInitialization(Commands, type);
        }

        /// <summary>
        /// WriteBytes and WriteRawBytes use the same helper, which appends the whole array and
        /// ignores length. Passing a shorter length still sends every byte.
        /// </summary>
        public override void WriteBytes(List<byte> commandsList, byte[] bytes, int length)
        {
            RawBytesCommands.WriteBytes(commandsList, bytes, length);
        }

        public override void AppendBytes(byte[] bytes, int length)
        {
            WriteBytes(Commands, bytes, length);
        }

        public override void WriteRawBytes(List<byte> commandsList, byte[] bytes, int length)
        {
            RawBytesCommands.WriteBytes(commandsList, bytes, length);
        }

        public override void AppendRawBytes(byte[] bytes, int length)
        {
            WriteRawBytes(Commands, bytes, length);
        }

        public override void WriteFontStyle(List<byte> commandsList, FontStyle type)
        {
            // FontCommands.WriteFontSelectionSkip appends nothing, so font-style requests leave
            // the list unchanged with this builder.
            FontCommands.WriteFontSelectionSkip(commandsList, type);
        }

        public override void AppendFontStyle(FontStyle type)
        {
            WriteFontStyle(Commands, type);
        }

        public override void WriteCodePage(List<byte> commandsList, CodePage type)
        {
            CodePageCommands.SetCodePageLegacy(commandsList, type);
        }

        public override void AppendCodePage(CodePage type)
        {
            WriteCodePage(Commands, type);
        }

        public override void WriteInternational(List<byte> commandsList, InternationalType type)
        {
            InternationalCharacterSet.SelectCountryWithZeroFallback(commandsList, type);
        }

        public override void AppendInternational(InternationalType type)
        {
            WriteInternational(Commands, type);
        }

        public override void WriteLineFeed(List<byte> commandsList)
        {
            // The parameterless overload and the int overload below use different helpers,
            // CarriageReturnLineFeed and FeedLines. So AppendLineFeed() and AppendLineFeed(1) need
            // not produce the same bytes.
            LineCommands.CarriageReturnLineFeed(commandsList);
        }

        public override void AppendLineFeed()
        {
            WriteLineFeed(Commands);
        }

        public override void WriteLineFeed(List<byte> commandsList, int line)
        {
            LineCommands.FeedLines(commandsList, line);
        }

        public override void AppendLineFeed(int line)
        {
            WriteLineFeed(Commands, line);
        }

        public override void WriteUnitFeed(List<byte> commandsList, int unit)
        {
            UnitFeedCommands.AppendPageFeedBytes(commandsList, unit);
        }

        public override void AppendUnitFeed(int unit)
        {
            WriteUnitFeed(Commands, unit);
        }

        public override void WriteCharacterSpace(List<byte> commandsList, int space)
        {
            SpacingCommands.SetKanjiSpacing(commandsList, space);
        }

        public override void AppendCharacterSpace(int space)
        {
            WriteCharacterSpace(Commands, space);
        }

        public override void WriteLineSpace(List<byte> commandsList, int lineSpace)
        {
            LineSpacingCommands.SetDefaultLineSpacing(commandsList, lineSpace);
        }

        public override void AppendLineSpace(int lineSpace)
        {
            WriteLineSpace(Commands, lineSpace);
        }

        public override void WriteEmphasis(List<byte> commandsList, bool emphasis)
        {
            EmphasisCommands.SetEmphasis(commandsList, emphasis);
        }

        public override void AppendEmphasis(bool emphasis)
        {
            WriteEmphasis(Commands, emphasis);
        }

        public override void WriteInvert(List<byte> commandsList, bool invert)
        {
            InvertCommands.SetInvertBinary(commandsList, invert);
        }

        public override void AppendInvert(bool invert)
        {
            WriteInvert(Commands, invert);
        }

        public override void WriteMultiple(List<byte> commandsList, int width, int height)
        {
            WidthHeightCommands.SetBarcodeSize(commandsList, width, height);
        }

        public override void AppendMultiple(int width, int height)
        {
            WriteMultiple(Commands, width, height);
        }

        public override void WriteUnderLine(List<byte> commandsList, bool underLine)
        {
            UnderlineCommands.AppendUnderlineBytesAlt(commandsList, underLine);
        }

        public override void AppendUnderLine(bool underLine)
        {
            WriteUnderLine(Commands, underLine);
        }

        public override void WriteLogo(List<byte> commandsList, LogoSize size, int number)
        {
            FontSizeCommands.FeedLinesWithNewLine(commandsList, size, number);
        }

        public override void AppendLogo(LogoSize size, int number)
        {
            WriteLogo(Commands, size, number);
        }

        /// <summary>
        /// PositionCommands2.SetAbsolutePosition is the same helper that the barcode, PDF417 and QR
        /// WithAbsolutePosition methods write first.
        /// </summary>
        public override void WriteAbsolutePosition(List<byte> commandsList, int position)
        {
            PositionCommands2.SetAbsolutePosition(commandsList, position);
        }

        public override void AppendAbsolutePosition(int position)
        {
            WriteAbsolutePosition(Commands, position);
        }

        public override void WriteSound(List<byte> commandsList, SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
            BuzzerCommands.AppendBuzzerPlaceholder(commandsList, channel, repeat, driveTime, delayTime);
        }

        public override void AppendSound(SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
            WriteSound(Commands, channel, repeat, driveTime, delayTime);
        }

        public override void WriteBarcodeData(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            BarcodeCommandWriter.AppendCode128Barcode(commandsList, otherData, symbology, width, height, hri);
        }

        public override void AppendBarcodeData(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            WriteBarcodeData(Commands, otherData, symbology, width, height, hri);
        }

        public override void WriteBarcodeDataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height,
            bool hri, int position)
        {
            // The position command is appended first so it comes before the barcode bytes in the
            // stream. The PDF417 and QR variants below use the same order.
            PositionCommands2.SetAbsolutePosition(commandsList, position);
            BarcodeCommandWriter.AppendCode128Barcode(commandsList, otherData, symbology, width, height, hri);
        }

        public override void AppendBarcodeDataWithAbsolutePosition(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height,
            bool hri, int position)
        {
            WriteBarcodeDataWithAbsolutePosition(Commands, otherData, symbology, width, height, hri, position);
        }

        public override void WritePdf417Data(List<byte> commandsList, IBuffer otherData, int line, int column, Pdf417Level level, int module,
            int aspect)
        {
            // PDF417 requests go to QrCodeCommands.WriteBarcodeLabel, a different class from the
            // QrCodeCommands2 helper used for QR codes below.
            QrCodeCommands.WriteBarcodeLabel(commandsList, otherData, line, column, level, module, aspect);
        }

        public override void AppendPdf417Data(IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect)
        {
            WritePdf417Data(Commands, otherData, line, column, level, module, aspect);
        }

        public override void WritePdf417DataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, int line, int column, Pdf417Level level, int module,
            int aspect, int position)
        {
            PositionCommands2.SetAbsolutePosition(commandsList, position);
            QrCodeCommands.WriteBarcodeLabel(commandsList, otherData, line, column, level, module, aspect);
        }

        public override void AppendPdf417DataWithAbsolutePosition(IBuffer otherData, int line, int column, Pdf417Level level,
            int module, int aspect, int position)
        {
            WritePdf417DataWithAbsolutePosition(Commands, otherData, line, column, level, module, aspect, position);
        }

        public override void WriteQrCodeData(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
            QrCodeCommands2.AppendQrEscZCommands(commandsList, otherData, model, level, cell);
        }

        public override void AppendQrCodeData(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
            WriteQrCodeData(Commands, otherData, model, level, cell);
        }

        public override void WriteHorizontalTabPosition(List<byte> commandsList, int[] positions)
        {
            // HorizontalTabCommands.WriteHorizontalTabsNone appends nothing, so tab positions
            // produce no bytes with this builder.
            HorizontalTabCommands.WriteHorizontalTabsNone(commandsList, positions);
        }

        public override void AppendHorizontalTabPosition(int[] positions)
        {
            WriteHorizontalTabPosition(Commands, positions);
        }

        public override void WritePeripheral(List<byte> commandsList, PeripheralChannel channel, int time)
        {
            HeatCommands.SendReserved(commandsList, channel, time);
        }

        public override void AppendPeripheral(PeripheralChannel channel, int time)
        {
            WritePeripheral(Commands, channel, time);
        }

        public override void WriteQrCodeDataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell, int position)
        {
            PositionCommands2.SetAbsolutePosition(commandsList, position);
            QrCodeCommands2.AppendQrEscZCommands(commandsList, otherData, model, level, cell);
        }

        public override void AppendQrCodeDataWithAbsolutePosition(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell,
            int position)
        {
            WriteQrCodeDataWithAbsolutePosition(Commands, otherData, model, level, cell, position);
        }

        internal override void WriteBitmapFromConverter(List<byte> commandsList, ImageDitherer converter, int position,
            bool absolutePosition, bool compression)
        {
            // IsPageMode is read when this runs. For the async bitmap methods that is after
            // dithering completes, not at the moment the Append call was made.
            RasterCommands.AppendPageImage(commandsList, converter, position, absolutePosition, compression, IsPageMode);
        }


        /// <summary>
        /// Dithering runs first into a local converter, so a failure in DitherWithRotationAsync
        /// surfaces from the await before anything is appended.
        /// </summary>
        public override async Task WriteBitmapWithAbsolutePosition(List<byte> commandsList, BitmapDecoder bitmapDecoder, bool diffusion,
            uint width,
            bool bothScale, ImageRotation rotation, int position, bool absolutePosition)
        {
            var converter = new ImageDitherer();
            await converter.DitherWithRotationAsync(bitmapDecoder, diffusion, width, bothScale, rotation).AsAsyncAction();
            // This path asks for compression, while WriteBitmapWithAlignment does not;
            // absolutePosition is passed on as given.
            WriteBitmapFromConverter(commandsList, converter, position, absolutePosition, true);
        }

        /// <summary>
        /// The bytes reach Commands only after dithering finishes. The returned action should be
        /// awaited before GetCommands or further appends, or the image lands after those appends or
        /// is missed by the read.
        /// </summary>
        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width,
            bool bothScale,
            ImageRotation rotation)
        {
            // Every AppendBitmapAsync overload calls WriteBitmapWithAlignment with left alignment.
            // Shorter overloads supply width 0, bothScale true and ImageRotation.Normal for what
            // they omit, and ImageDitherer decides what those values mean.
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, AlignmentPosition.Left)
                .AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, rotation, AlignmentPosition.Left)
                .AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width,
            bool bothScale)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, AlignmentPosition.Left)
                .AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, ImageRotation.Normal, AlignmentPosition.Left)
                .AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder,
            bool diffusion, uint width,
            bool bothScale, ImageRotation rotation, int position)
        {
            // Every AppendBitmapWithAbsolutePositionAsync overload passes absolutePosition true.
            // Shorter overloads use the same width 0, bothScale true and ImageRotation.Normal
            // defaults as the AppendBitmapAsync group.
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, position, true)
                .AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion,
            ImageRotation rotation, int position)
        {
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, 0, true, rotation, position, true)
                .AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion,
            uint width,
            bool bothScale, int position)
        {
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, position, true)
                .AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion,
            int position)
        {
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, 0, true, ImageRotation.Normal, position, true)
                .AsAsyncAction();
        }

        // Draw Bitmap
        public override async Task WriteBitmapWithAlignment(List<byte> commandsList, BitmapDecoder bitmapDecoder, bool diffusion,
            uint width,
            bool bothScale, ImageRotation rotation, AlignmentPosition position)
        {
            // As in WriteBitmapWithAbsolutePosition, a failed dither leaves commandsList
            // untouched, because the alignment command is only written after the await.
            var converter = new ImageDitherer();

            await converter.DitherWithRotationAsync(bitmapDecoder, diffusion, width, bothScale, rotation).AsAsyncAction();

            // Alignment is set before the image and reset to Left after it, so text appended later
            // is left aligned whatever position was requested.
            AlignmentCommands.SetAlignment(commandsList, position);

            // Position 0, absolutePosition false and no compression: alignment, not an offset,
            // places this image.
            WriteBitmapFromConverter(commandsList, converter, 0, false, false);

            AlignmentCommands.SetAlignment(commandsList, AlignmentPosition.Left);
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion,
            uint width,
            bool bothScale, ImageRotation rotation, AlignmentPosition position)
        {
            // The AppendBitmapWithAlignmentAsync overloads differ only in which of width,
            // bothScale and rotation they fill with the defaults 0, true and Normal.
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, position)
                .AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion,
            ImageRotation rotation,
            AlignmentPosition position)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, rotation, position)
                .AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion,
            uint width,
            bool bothScale, AlignmentPosition position)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, position)
                .AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion,
            AlignmentPosition position)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, ImageRotation.Normal, position)
                .AsAsyncAction();
        }

        public override void WriteBlackMark(List<byte> commandsList, BlackMarkType type)
        {
            PrinterCommands.AppendStandbyCommand(commandsList, type);
        }

        public override void AppendBlackMark(BlackMarkType type)
        {
            WriteBlackMark(Commands, type);
        }

        public override void WriteBeginPageMode(List<byte> commandsList, PrintRegion printRegion, ImageRotation rotation)
        {
            PrintRegionCommands.SetPrintRegion(commandsList, printRegion, rotation);
            // The flag is set only after the region command is in the list, and it stays on until
            // WriteEndPageMode or an initialisation call clears it.
            IsPageMode = true;
        }

        public override void BeginPageMode(PrintRegion printRegion, ImageRotation rotation)
        {
            WriteBeginPageMode(Commands, printRegion, rotation);
        }

        public override void WriteEndPageMode(List<byte> commandsList)
        {
            // Clearing the flag here means bitmaps written after the form feed pass false to the
            // raster helper again.
            ClearCommands.FormFeed(commandsList);
            IsPageMode = false;
        }

        public override void EndPageMode()
        {
            WriteEndPageMode(Commands);
        }

        public override void WritePageModeVerticalAbsolutePosition(List<byte> commandsList, int position)
        {
            // Vertical positioning uses PositionCommands, while horizontal absolute positions in
            // this class go through PositionCommands2.
            PositionCommands.SetAbsolutePosition(commandsList, position);
        }

        public override void AppendPageModeVerticalAbsolutePosition(int position)
        {
            WritePageModeVerticalAbsolutePosition(Commands, position);
        }

        public override void WritePageModeRotation(List<byte> commandsList, ImageRotation rotation)
        {
            // Rotation inside page mode uses RotationCommands.SetRotationLegacy, whereas
            // WriteBeginPageMode hands its rotation to PrintRegionCommands.
            RotationCommands.SetRotationLegacy(commandsList, rotation);
        }

        public override void AppendPageModeRotation(ImageRotation rotation)
        {
            WritePageModeRotation(Commands, rotation);
        }

        public override void WriteTopMargin(List<byte> commandsList, int margin)
        {
            TopMarginCommands.AppendTopMarginVariant(commandsList, margin);
        }

        public override void AppendTopMargin(int margin)
        {
            WriteTopMargin(Commands, margin);
        }

        public override void WritePrintableArea(List<byte> commandsList, PrintableArea type)
        {
            TypeCommands.SendReserved(commandsList, type);
        }

        public override void AppendPrintableArea(PrintableArea margin)
        {
            WritePrintableArea(Commands, margin);
        }

        /// <summary>
        /// This method and the three Append methods below write straight into Commands; none has a
        /// Write counterpart that takes a list.
        /// </summary>
        public override void AppendCjkUnifiedIdeographFont(params CjkFont[] fonts)
        {
            CjkFontCommands.ConfigureFontsC(Commands, fonts);
        }

        public override void AppendHoldPrint(HoldPrintType type)
        {
            // HoldPrintCommands.WriteHoldPrintIdle appends nothing, so hold-print requests leave
            // Commands unchanged here.
            HoldPrintCommands.WriteHoldPrintIdle(Commands, type);
        }

        public override void AppendPaperPresentStatus(PaperPresentStatus type)
        {
            StatusCommands.SendReserved4(Commands, type);
        }

        public override void AppendLabel(LabelType type)
        {
            ValidationCommands.Reserved4(Commands, type);
        }
    }
}
