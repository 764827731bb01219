/*
 * Builds a stream of printer command bytes. Each feature has a Write method that emits into a list
 * the caller supplies, and an Append method that emits into the inherited Commands list. Both hand
 * the actual byte encoding to a static helper class. Callers append commands in print order, then
 * read GetCommands or CommandBuffer, which returns the accumulated bytes as a WinRT IBuffer and
 * empties the list. The isPageMode flag is set when page mode begins and cleared by initialization
 * or by ending page mode; it decides which raster encoding bitmaps get.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace ZaldaNo
{
    /// <summary>
    /// The only state held here is isPageMode; the bytes themselves accumulate in the Commands list
    /// inherited from CommandBuilderBase.
    /// </summary>
    internal class StarPrntCommandBuilder : CommandBuilderBase
    {
        /// <summary>
        /// True from WriteBeginPageMode until the next WriteEndPageMode, WriteInitializePrinter or
        /// WriteInitialization. The flag belongs to the builder, not to a list, so calling a Write
        /// method on a separate list still changes how later bitmaps in Commands are encoded.
        /// </summary>
        private bool isPageMode;

        public override void WriteCutPaper(List<byte> commandsList, CommandAction action)
        {
            CutCommands.CutWithEscD(commandsList, action);
        }

        /// <summary>
        /// Every Append method with a Write counterpart has this shape: it calls that virtual Write
        /// method with Commands. Overriding the Write method in a subclass therefore changes both
        /// entry points.
        /// </summary>
        public override void AppendCutPaper(CommandAction action)
        {
            WriteCutPaper(Commands, action);
        }

        /// <summary>
        /// Copies, then clears. ToArray copies the current bytes and AsBuffer wraps that copy
        /// before the list is emptied, so the returned buffer keeps its contents. Two calls in a
        /// row return the full stream and then an empty buffer.
        /// </summary>
        public override IBuffer GetCommands()
        {
            IBuffer buffer = Commands.ToArray().AsBuffer();
            Commands.Clear();

            return buffer;
        }

        /// <summary>
        /// Each read of this property drains Commands through GetCommands. A second read returns
        /// only the bytes appended since the first.
        /// </summary>
        public override IBuffer CommandBuffer => GetCommands();
        
        /// <summary>
        /// Besides emitting the initialize sequence, this clears isPageMode. A document started
        /// with BeginDocument therefore writes bitmaps through the line-mode path until
        /// BeginPageMode is called again.
        /// </summary>
        public override void WriteInitializePrinter(List<byte> commandsList)
        {
            InitCommands.Initialize(commandsList);

            isPageMode = false;
        }

        public override void BeginDocument()
        {
            WriteInitializePrinter(Commands);
        }

        public override void FinishDocument(List<byte> commandsList)
        {
            RasterCommands2.NoOperationFirst();
        }

        public override void EndDocument()
        {
            FinishDocument(Commands);
        }

        public override void WriteHorizontalTabPosition(List<byte> commandsList, int[] positions)
        {
            HorizontalTabCommands.WriteHorizontalTabs(commandsList, positions);
        }

        public override void AppendHorizontalTabPosition(int[] positions)
        {
            WriteHorizontalTabPosition(Commands, positions);
        }

        public override void WritePeripheral(List<byte> commandsList, PeripheralChannel channel, int time)
        {
            HeatCommands.SetHeatingTime(commandsList, channel, time);
        }

        public override void AppendPeripheral(PeripheralChannel channel, int time)
        {
            WritePeripheral(Commands, channel, time);
        }

        public override void WriteAlignment(List<byte> commandsList, AlignmentPosition position)
        {
            AlignmentCommands.SetAlignmentExtended(commandsList, position);
        }

        public override void AppendAlignment(AlignmentPosition position)
        {
            WriteAlignment(Commands, position);
        }

        /// <summary>
        /// Clears isPageMode after the initialize bytes, as WriteInitializePrinter does, so later
        /// bitmaps take the AppendGraphicsS path in WriteBitmapFromConverter.
        /// </summary>
        public override void WriteInitialization(List<byte> commandsList, InitializationMode type)
        {
            InitializeCommands.Initialize(commandsList, type);

            isPageMode = false;
        }

        public override void AppendInitialization(InitializationMode type)
        {
            WriteInitialization(Commands, type);
        }

        /// <summary>
        /// The bytes and length go straight to RawBytesCommands; how length relates to bytes.Length
        /// is left to that helper. WriteRawBytes below calls the same helper with the same
        /// arguments, so both pairs emit identical output.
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
            FontCommands.WriteFontSelectionByte(commandsList, type);
        }

        public override void AppendFontStyle(FontStyle type)
        {
            WriteFontStyle(Commands, type);
        }

        public override void WriteCodePage(List<byte> commandsList, CodePage type)
        {
            CodePageCommands.SetCodePageWithGroup(commandsList, type);
        }

        public override void AppendCodePage(CodePage type)
        {
            WriteCodePage(Commands, type);
        }

        public override void WriteInternational(List<byte> commandsList, InternationalType type)
        {
            InternationalCharacterSet.SelectCountry(commandsList, type);
        }

        public override void AppendInternational(InternationalType type)
        {
            WriteInternational(Commands, type);
        }

        public override void WriteLineFeed(List<byte> commandsList)
        {
            LineCommands.LineFeed(commandsList);
        }

        public override void AppendLineFeed()
        {
            WriteLineFeed(Commands);
        }

        /// <summary>
        /// The int overload hands the count to LineCommands unchanged; any range limit on line is
        /// left to that helper.
        /// </summary>
        public override void WriteLineFeed(List<byte> commandsList, int line)
        {
            LineCommands.SetJustification(commandsList, line);
        }

        public override void AppendLineFeed(int line)
        {
            WriteLineFeed(Commands, line);
        }

        public override void WriteUnitFeed(List<byte> commandsList, int unit)
        {
            UnitFeedCommands.AppendLineFeedUnitBytes(commandsList, unit);
        }

        public override void AppendUnitFeed(int unit)
        {
            WriteUnitFeed(Commands, unit);
        }

        public override void WriteCharacterSpace(List<byte> commandsList, int space)
        {
            SpacingCommands.SetStandardSpacing(commandsList, space);
        }

        public override void AppendCharacterSpace(int space)
        {
            WriteCharacterSpace(Commands, space);
        }

        public override void WriteLineSpace(List<byte> commandsList, int lineSpace)
        {
            LineSpacingCommands.SetLineSpacingMode(commandsList, lineSpace);
        }

        public override void AppendLineSpace(int lineSpace)
        {
            WriteLineSpace(Commands, lineSpace);
        }

        public override void WriteEmphasis(List<byte> commandsList, bool emphasis)
        {
            EmphasisCommands.SetEmphasisLegacy(commandsList, emphasis);
        }

        public override void AppendEmphasis(bool emphasis)
        {
            WriteEmphasis(Commands, emphasis);
        }

        public override void WriteInvert(List<byte> commandsList, bool invert)
        {
            InvertCommands.SetInvertCharacter(commandsList, invert);
        }

        public override void AppendInvert(bool invert)
        {
            WriteInvert(Commands, invert);
        }

        public override void WriteMultiple(List<byte> commandsList, int width, int height)
        {
            WidthHeightCommands.SetWidthAndHeight(commandsList, width, height);
        }

        public override void AppendMultiple(int width, int height)
        {
            WriteMultiple(Commands, width, height);
        }

        public override void WriteUnderLine(List<byte> commandsList, bool underLine)
        {
            UnderlineCommands.AppendUnderlineBytes(commandsList, underLine);
        }

        public override void AppendUnderLine(bool underLine)
        {
            WriteUnderLine(Commands, underLine);
        }

        public override void WriteLogo(List<byte> commandsList, LogoSize size, int number)
        {
            FontSizeCommands.SetCharacterScale(commandsList, size, number);
        }

        public override void AppendLogo(LogoSize size, int number)
        {
            WriteLogo(Commands, size, number);
        }

        /// <summary>
        /// Line-mode absolute position uses PositionCommands2, the same helper that prefixes the
        /// positioned barcode, PDF417 and QR variants below.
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
        /// All four sound arguments pass through unchanged; repeat, driveTime and delayTime are not
        /// checked here.
        /// </summary>
        public override void WriteSound(List<byte> commandsList, SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
            BuzzerCommands.AppendBuzzerPattern(commandsList, channel, repeat, driveTime, delayTime);
        }

        public override void AppendSound(SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
            WriteSound(Commands, channel, repeat, driveTime, delayTime);
        }

        public override void WriteBarcodeData(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            BarcodeCommandWriter.AppendLegacyBarcode(commandsList, otherData, symbology, width, height, hri);
        }

        public override void AppendBarcodeData(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            WriteBarcodeData(Commands, otherData, symbology, width, height, hri);
        }

        /// <summary>
        /// The positioned variants emit the horizontal position first and the symbol second. Keep
        /// that order: the position bytes must come before the symbol they place.
        /// </summary>
        public override void WriteBarcodeDataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri, int position)
        {
            PositionCommands2.SetHorizontalPosition(commandsList, position);
            BarcodeCommandWriter.AppendLegacyBarcode(commandsList, otherData, symbology, width, height, hri);
        }

        public override void AppendBarcodeDataWithAbsolutePosition(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri, int position)
        {
            WriteBarcodeDataWithAbsolutePosition(Commands, otherData, symbology, width, height, hri, position);
        }

        /// <summary>
        /// The data and all five layout parameters pass to the helper unchanged. The positioned
        /// overload below only adds the leading position command.
        /// </summary>
        public override void WritePdf417Data(List<byte> commandsList, IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect)
        {
            QrCodeCommands.WriteQrCode(commandsList, otherData, line, column, level, module, aspect);
        }

        public override void AppendPdf417Data(IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect)
        {
            WritePdf417Data(Commands, otherData, line, column, level, module, aspect);
        }

        public override void WritePdf417DataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect, int position)
        {
            PositionCommands2.SetHorizontalPosition(commandsList, position);
            QrCodeCommands.WriteQrCode(commandsList, otherData, line, column, level, module, aspect);
        }

        public override void AppendPdf417DataWithAbsolutePosition(IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect, int position)
        {
            WritePdf417DataWithAbsolutePosition(Commands, otherData, line, column, level, module, aspect, position);
        }

        /// <summary>
        /// Model, level and cell size reach QrCodeCommands2 unchanged; cell is not range-checked
        /// here.
        /// </summary>
        public override void WriteQrCodeData(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
            QrCodeCommands2.AppendQrStoredData(commandsList, otherData, model, level, cell);
        }

        public override void AppendQrCodeData(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
            WriteQrCodeData(Commands, otherData, model, level, cell);
        }

        public override void WriteQrCodeDataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell, int position)
        {
            PositionCommands2.SetHorizontalPosition(commandsList, position);
            QrCodeCommands2.AppendQrStoredData(commandsList, otherData, model, level, cell);
        }

        public override void AppendQrCodeDataWithAbsolutePosition(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell, int position)
        {
            WriteQrCodeDataWithAbsolutePosition(Commands, otherData, model, level, cell, position);
        }

        /// <summary>
        /// Picks the raster encoding from isPageMode: AppendGraphicsS in line mode, AppendRasterK
        /// after BeginPageMode. The choice is made when the bitmap is written, so its encoding
        /// depends on page-mode calls made before it, not on when the buffer is sent.
        /// </summary>
        internal override void WriteBitmapFromConverter(List<byte> commandsList, ImageDitherer converter, int position, bool absolutePosition, bool compression)
        {
            if (!isPageMode)
            {
                RasterCommands.AppendGraphicsS(commandsList, converter, position, absolutePosition, compression);
            }
            else
            {
                RasterCommands.AppendRasterK(commandsList, converter, position, absolutePosition, compression);
            }
        }

        /// <summary>
        /// Dithers first and writes afterwards, so nothing reaches commandsList until the await
        /// completes. This path passes compression true, while the alignment path below always
        /// passes false.
        /// </summary>
        public override async Task WriteBitmapWithAbsolutePosition(List<byte> commandsList, Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, int position, bool absolutePosition)
        {
            // A new ditherer is created for each call. It holds the converted image that
            // WriteBitmapFromConverter reads, so bitmaps never share one.
            ImageDitherer converter = new ImageDitherer();
            await converter.DitherWithRotationAsync(bitmapDecoder, diffusion, width, bothScale, rotation).AsAsyncAction();
            WriteBitmapFromConverter(commandsList, converter, position, absolutePosition, true);
        }

        /// <summary>
        /// The Append bitmap overloads only fill in defaults and wrap the Task as a WinRT
        /// IAsyncAction. The bitmap bytes are added to Commands when the action completes, so await
        /// it before the next Append or GetCommands. Otherwise the image can land after later
        /// commands or in the next buffer.
        /// </summary>
        public override IAsyncAction AppendBitmapAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, AlignmentPosition.Left).AsAsyncAction();
        }

        /// <summary>
        /// Leaving out width passes 0 with bothScale true; leaving out rotation passes
        /// ImageRotation.Normal. For example, AppendBitmapAsync(decoder, true) becomes
        /// WriteBitmapWithAlignment(Commands, decoder, true, 0, true, Normal, Left).
        /// </summary>
        public override IAsyncAction AppendBitmapAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, rotation, AlignmentPosition.Left).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, AlignmentPosition.Left).AsAsyncAction();
        }

        /// <summary>
        /// Plain bitmap overloads always use Left alignment, so they emit a Left alignment command
        /// before the image and another after it.
        /// </summary>
        public override IAsyncAction AppendBitmapAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, ImageRotation.Normal, AlignmentPosition.Left).AsAsyncAction();
        }

        /// <summary>
        /// These overloads always pass absolutePosition true and apply the same width and rotation
        /// defaults. For example, AppendBitmapWithAbsolutePositionAsync(decoder, false, 40) becomes
        /// WriteBitmapWithAbsolutePosition(Commands, decoder, false, 0, true, Normal, 40, true).
        /// </summary>
        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, int position)
        {
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, position, true).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation, int position)
        {
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, 0, true, rotation, position, true).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, int position)
        {
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, position, true).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, int position)
        {
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, 0, true, ImageRotation.Normal, position, true).AsAsyncAction();
        }

        /// <summary>
        /// Wraps the image in alignment commands: the requested alignment first, then the raster
        /// with position 0, absolutePosition false and compression false, then a reset to Left.
        /// Because of that reset, text after the image is left-aligned even if Center was set
        /// before the call.
        /// </summary>
        public override async Task WriteBitmapWithAlignment(List<byte> commandsList, Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, AlignmentPosition position)
        {
            ImageDitherer converter = new ImageDitherer();
            // The alignment bytes are written only after dithering finishes, so an await that
            // fails leaves commandsList untouched.
            await converter.DitherWithRotationAsync(bitmapDecoder, diffusion, width, bothScale, rotation).AsAsyncAction();
            AlignmentCommands.SetAlignmentExtended(commandsList, position);
            WriteBitmapFromConverter(commandsList, converter, 0, false, false);
            // Without this reset, the chosen alignment would stay in effect for everything
            // appended after the image.
            AlignmentCommands.SetAlignmentExtended(commandsList, AlignmentPosition.Left);
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, AlignmentPosition position)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, position).AsAsyncAction();
        }

        /// <summary>
        /// Same defaults as the plain overloads, but the caller's alignment is used instead of
        /// Left.
        /// </summary>
        public override IAsyncAction AppendBitmapWithAlignmentAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation, AlignmentPosition position)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, rotation, position).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, AlignmentPosition position)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, position).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, AlignmentPosition position)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, ImageRotation.Normal, position).AsAsyncAction();
        }

        public override void WriteBlackMark(List<byte> commandsList, BlackMarkType type)
        {
            PrinterCommands.AppendPrintMode(commandsList, type);
        }

        public override void AppendBlackMark(BlackMarkType type)
        {
            WriteBlackMark(Commands, type);
        }

        /// <summary>
        /// Emits the print region with the requested rotation, then marks page mode. Any bitmap
        /// written after this, to any list, uses AppendRasterK until page mode ends or the printer
        /// is initialized again.
        /// </summary>
        public override void WriteBeginPageMode(List<byte> commandsList, PrintRegion printRegion, ImageRotation rotation)
        {
            PrintRegionCommands.SetRotatedPrintRegion(commandsList, printRegion, rotation);
            // The flag is set after the region bytes, so a bitmap is only encoded for page mode
            // once the region command has been emitted.
            isPageMode = true;
        }

        public override void BeginPageMode(PrintRegion printRegion, ImageRotation rotation)
        {
            WriteBeginPageMode(Commands, printRegion, rotation);
        }

        /// <summary>
        /// Leaves page mode by emitting the reset sequence and clearing isPageMode, which switches
        /// raster output back to AppendGraphicsS.
        /// </summary>
        public override void WriteEndPageMode(List<byte> commandsList)
        {
            ClearCommands.ResetPrinterSettings(commandsList);

            isPageMode = false;
        }

        public override void EndPageMode()
        {
            WriteEndPageMode(Commands);
        }

        /// <summary>
        /// Uses PositionCommands, not the PositionCommands2 helper used by WriteAbsolutePosition
        /// and the positioned symbols.
        /// </summary>
        public override void WritePageModeVerticalAbsolutePosition(List<byte> commandsList, int position)
        {
            PositionCommands.SetHorizontalPosition(commandsList, position);
        }

        public override void AppendPageModeVerticalAbsolutePosition(int position)
        {
            WritePageModeVerticalAbsolutePosition(Commands, position);
        }

        /// <summary>
        /// Rotation can be changed inside page mode without touching isPageMode, so the raster path
        /// stays AppendRasterK.
        /// </summary>
        public override void WritePageModeRotation(List<byte> commandsList, ImageRotation rotation)
        {
            RotationCommands.SetRotation(commandsList, rotation);
        }

        public override void AppendPageModeRotation(ImageRotation rotation)
        {
            WritePageModeRotation(Commands, rotation);
        }

        public override void WriteTopMargin(List<byte> commandsList, int margin)
        {
            TopMarginCommands.AppendTopMarginBytes(commandsList, margin);
        }

        public override void AppendTopMargin(int margin)
        {
            WriteTopMargin(Commands, margin);
        }

        public override void WritePrintableArea(List<byte> commandsList, PrintableArea type)
        {
            TypeCommands.SendSelection(commandsList, type);
        }

        public override void AppendPrintableArea(PrintableArea margin)
        {
            WritePrintableArea(Commands, margin);
        }

        /// <summary>
        /// The remaining Append methods have no Write counterpart and always emit into Commands.
        /// The params array reaches the helper as given, even when it is empty.
        /// </summary>
        public override void AppendCjkUnifiedIdeographFont(params CjkFont[] fonts)
        {
            CjkFontCommands.SelectCjkFonts(Commands, fonts);
        }

        /// <summary>
        /// The hold-print type goes to HoldPrintCommands unchanged; like the methods after it, this
        /// call ignores isPageMode.
        /// </summary>
        public override void AppendHoldPrint(HoldPrintType type)
        {
            HoldPrintCommands.WriteHoldPrintCancel(Commands, type);
        }

        public override void AppendPaperPresentStatus(PaperPresentStatus type)
        {
            StatusCommands.SendStatus(Commands, type);
        }

        /// <summary>
        /// The label type is encoded by ValidationCommands into Commands and is sent with the next
        /// GetCommands.
        /// </summary>
        public override void AppendLabel(LabelType type)
        {
            ValidationCommands.SetValidation(Commands, type);
        }
    }
}
