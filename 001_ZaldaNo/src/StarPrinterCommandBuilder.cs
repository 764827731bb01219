/*
 * Turns printing requests into printer command bytes by overriding each operation of
 * CommandBuilderBase and handing the byte encoding to static command writers such as CutCommands,
 * AlignmentCommands or RasterCommands. Most operations come in pairs: a Write method that appends
 * to a caller-supplied List<byte>, and an Append, Begin or End counterpart that passes the
 * builder's shared Commands list to it, so both paths emit identical bytes. Callers build a job
 * through the Append methods and then drain it with GetCommands or the CommandBuffer property,
 * both of which return the buffered bytes and clear the list. Bitmap operations first dither the
 * decoded image asynchronously and only then append raster bytes, so their returned actions must
 * finish before the buffer is drained.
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
    /// Declares no fields of its own; all pending output lives in the inherited Commands list, and
    /// the order of Append calls is the order the bytes appear in the drained buffer.
    /// </summary>
    internal class StarPrinterCommandBuilder : CommandBuilderBase
    {
        public override void WriteCutPaper(List<byte> commandsList, CommandAction action)
        {
            CutCommands.CutWithEscD(commandsList, action);
        }

        /// <summary>
        /// Sends the same bytes as WriteCutPaper into the shared Commands list; most Append methods
        /// below follow this same one-line delegation to their Write counterpart.
        /// </summary>
        public override void AppendCutPaper(CommandAction action)
        {
            this.WriteCutPaper(Commands, action);
        }

        /// <summary>
        /// ToArray copies the bytes before the list is cleared, so the returned IBuffer stays valid
        /// while Commands is emptied and reused for the next job. A second call with no appends in
        /// between returns an empty buffer.
        /// </summary>
        public override IBuffer GetCommands()
        {
            IBuffer result = Commands.ToArray().AsBuffer();
            Commands.Clear();
            return result;
        }

        /// <summary>
        /// Not a plain accessor: every read drains Commands through GetCommands, so reading it
        /// twice, or from a debugger or a log line, empties the pending job.
        /// </summary>
        public override IBuffer CommandBuffer
        {
            get
            {
                return this.GetCommands();
            }
        }

        public override void WriteInitializePrinter(List<byte> commandsList)
        {
            InitCommands.Initialize(commandsList);
        }

        /// <summary>
        /// Writes the initialization sequence into Commands at its current end; bytes appended
        /// before this call stay ahead of it, so call it first if the reset must precede the job's
        /// settings.
        /// </summary>
        public override void BeginDocument()
        {
            this.WriteInitializePrinter(Commands);
        }

        public override void FinishDocument(List<byte> commandsList)
        {
            RasterCommands2.NoOperationFirst();
        }

        public override void EndDocument()
        {
            this.FinishDocument(Commands);
        }

        /// <summary>
        /// The positions array is forwarded whole; how many tab stops are accepted and what an
        /// empty array produces are decided by WriteHorizontalTabs, not checked here.
        /// </summary>
        public override void WriteHorizontalTabPosition(List<byte> commandsList, int[] positions)
        {
            HorizontalTabCommands.WriteHorizontalTabs(commandsList, positions);
        }

        public override void AppendHorizontalTabPosition(int[] positions)
        {
            this.WriteHorizontalTabPosition(Commands, positions);
        }

        /// <summary>
        /// channel and time are passed through unchanged, with no range check on time in this
        /// class.
        /// </summary>
        public override void WritePeripheral(List<byte> commandsList, PeripheralChannel channel, int time)
        {
            HeatCommands.SetHeatingTime(commandsList, channel, time);
        }

        public override void AppendPeripheral(PeripheralChannel channel, int time)
        {
            this.WritePeripheral(Commands, channel, time);
        }

        public override void WriteAlignment(List<byte> commandsList, AlignmentPosition position)
        {
            AlignmentCommands.SetAlignmentExtended(commandsList, position);
        }

        public override void AppendAlignment(AlignmentPosition position)
        {
            this.WriteAlignment(Commands, position);
        }

        public override void WriteInitialization(List<byte> commandsList, InitializationMode type)
        {
            InitializeCommands.Initialize(commandsList, type);
        }

        public override void AppendInitialization(InitializationMode type)
        {
            this.WriteInitialization(Commands, type);
        }

        /// <summary>
        /// WriteBytes and WriteRawBytes both route to the same RawBytesCommands.WriteBytes call, so
        /// they emit identical output; length is forwarded without being compared to bytes.Length
        /// here.
        /// </summary>
        public override void WriteBytes(List<byte> commandsList, byte[] bytes, int length)
        {
            RawBytesCommands.WriteBytes(commandsList, bytes, length);
        }

        public override void AppendBytes(byte[] bytes, int length)
        {
            this.WriteBytes(Commands, bytes, length);
        }

        public override void WriteRawBytes(List<byte> commandsList, byte[] bytes, int length)
        {
            RawBytesCommands.WriteBytes(commandsList, bytes, length);
        }

        public override void AppendRawBytes(byte[] bytes, int length)
        {
            this.WriteRawBytes(Commands, bytes, length);
        }

        public override void WriteFontStyle(List<byte> commandsList, FontStyle type)
        {
            FontCommands.WriteFontSelectionByte(commandsList, type);
        }

        public override void AppendFontStyle(FontStyle type)
        {
            this.WriteFontStyle(Commands, type);
        }

        public override void WriteCodePage(List<byte> commandsList, CodePage type)
        {
            CodePageCommands.SetCodePageWithGroup(commandsList, type);
        }

        public override void AppendCodePage(CodePage type)
        {
            this.WriteCodePage(Commands, type);
        }

        public override void WriteInternational(List<byte> commandsList, InternationalType type)
        {
            InternationalCharacterSet.SelectCountry(commandsList, type);
        }

        public override void AppendInternational(InternationalType type)
        {
            this.WriteInternational(Commands, type);
        }

        public override void WriteLineFeed(List<byte> commandsList)
        {
            LineCommands.LineFeed(commandsList);
        }

        public override void AppendLineFeed()
        {
            this.WriteLineFeed(Commands);
        }

        public override void WriteLineFeed(List<byte> commandsList, int line)
        {
            LineCommands.SetJustification(commandsList, line);
        }

        public override void AppendLineFeed(int line)
        {
            this.WriteLineFeed(Commands, line);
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
            this.WriteEmphasis(Commands, emphasis);
        }

        public override void WriteInvert(List<byte> commandsList, bool invert)
        {
            InvertCommands.SetInvertCharacter(commandsList, invert);
        }

        public override void AppendInvert(bool invert)
        {
            this.WriteInvert(Commands, invert);
        }

        /// <summary>
        /// width and height go unchanged to SetWidthAndHeight; no range check is made in this
        /// class.
        /// </summary>
        public override void WriteMultiple(List<byte> commandsList, int width, int height)
        {
            WidthHeightCommands.SetWidthAndHeight(commandsList, width, height);
        }

        public override void AppendMultiple(int width, int height)
        {
            this.WriteMultiple(Commands, width, height);
        }

        public override void WriteUnderLine(List<byte> commandsList, bool underLine)
        {
            UnderlineCommands.AppendUnderlineBytes(commandsList, underLine);
        }

        public override void AppendUnderLine(bool underLine)
        {
            this.WriteUnderLine(Commands, underLine);
        }

        public override void WriteLogo(List<byte> commandsList, LogoSize size, int number)
        {
            FontSizeCommands.SetCharacterSizeWithNumber(commandsList, size, number);
        }

        public override void AppendLogo(LogoSize size, int number)
        {
            this.WriteLogo(Commands, size, number);
        }

        public override void WriteAbsolutePosition(List<byte> commandsList, int position)
        {
            PositionCommands2.SetHorizontalPosition(commandsList, position);
        }

        public override void AppendAbsolutePosition(int position)
        {
            this.WriteAbsolutePosition(Commands, position);
        }

        /// <summary>
        /// All four values are forwarded as given to the buzzer writer; repeat, driveTime and
        /// delayTime are not validated here.
        /// </summary>
        public override void WriteSound(List<byte> commandsList, SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
            BuzzerCommands.AppendBuzzerPattern(commandsList, channel, repeat, driveTime, delayTime);
        }

        public override void AppendSound(SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
            this.WriteSound(Commands, channel, repeat, driveTime, delayTime);
        }

        /// <summary>
        /// otherData is forwarded as an IBuffer without inspection, together with symbology, width,
        /// height and the hri flag.
        /// </summary>
        public override void WriteBarcodeData(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            BarcodeCommandWriter.AppendLegacyBarcode(commandsList, otherData, symbology, width, height, hri);
        }

        public override void AppendBarcodeData(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            this.WriteBarcodeData(Commands, otherData, symbology, width, height, hri);
        }

        /// <summary>
        /// The horizontal position bytes are written first and the barcode bytes immediately after,
        /// with nothing in between, so the position setting is the last one emitted before the
        /// symbol.
        /// </summary>
        public override void WriteBarcodeDataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri, int position)
        {
            PositionCommands2.SetHorizontalPosition(commandsList, position);
            BarcodeCommandWriter.AppendLegacyBarcode(commandsList, otherData, symbology, width, height, hri);
        }

        public override void AppendBarcodeDataWithAbsolutePosition(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri, int position)
        {
            this.WriteBarcodeDataWithAbsolutePosition(Commands, otherData, symbology, width, height, hri, position);
        }

        public override void WritePdf417Data(List<byte> commandsList, IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect)
        {
            QrCodeCommands.WriteQrCode(commandsList, otherData, line, column, level, module, aspect);
        }

        public override void AppendPdf417Data(IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect)
        {
            this.WritePdf417Data(Commands, otherData, line, column, level, module, aspect);
        }

        /// <summary>
        /// Same ordering as the barcode variant: the position bytes are written first, then the
        /// symbol bytes, both into the same list.
        /// </summary>
        public override void WritePdf417DataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect, int position)
        {
            PositionCommands2.SetHorizontalPosition(commandsList, position);
            QrCodeCommands.WriteQrCode(commandsList, otherData, line, column, level, module, aspect);
        }

        public override void AppendPdf417DataWithAbsolutePosition(IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect, int position)
        {
            this.WritePdf417DataWithAbsolutePosition(Commands, otherData, line, column, level, module, aspect, position);
        }

        /// <summary>
        /// model, level and cell are passed unchanged to AppendQrStoredData; no size check on
        /// otherData is made here.
        /// </summary>
        public override void WriteQrCodeData(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
            QrCodeCommands2.AppendQrStoredData(commandsList, otherData, model, level, cell);
        }

        public override void AppendQrCodeData(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
            WriteQrCodeData(Commands, otherData, model, level, cell);
        }

        /// <summary>
        /// Position first, then the stored QR data, both into the same list; Append calls that go
        /// through here target Commands.
        /// </summary>
        public override void WriteQrCodeDataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell, int position)
        {
            PositionCommands2.SetHorizontalPosition(commandsList, position);
            QrCodeCommands2.AppendQrStoredData(commandsList, otherData, model, level, cell);
        }

        public override void AppendQrCodeDataWithAbsolutePosition(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell, int position)
        {
            this.WriteQrCodeDataWithAbsolutePosition(Commands, otherData, model, level, cell, position);
        }

        /// <summary>
        /// Final step shared by both bitmap paths. The converter must already hold the dithered
        /// image, and position, absolutePosition and compression control how AppendXRaster frames
        /// it: the alignment path passes 0, false and false, while the absolute-position path
        /// passes the caller's position with absolutePosition and compression both true.
        /// </summary>
        internal override void WriteBitmapFromConverter(List<byte> commandsList, ImageDitherer converter, int position, bool absolutePosition, bool compression)
        {
            RasterCommands.AppendXRaster(commandsList, converter, position, absolutePosition, compression);
        }

        /// <summary>
        /// Dithering finishes before any byte is written, so if DitherWithRotationAsync throws,
        /// commandsList is left unchanged. Unlike the alignment path, this one writes no alignment
        /// bytes and always requests compression. Example:
        /// AppendBitmapWithAbsolutePositionAsync(decoder, true, 40) reaches here with width 0,
        /// bothScale true, rotation Normal, position 40 and absolutePosition true.
        /// </summary>
        public override async Task WriteBitmapWithAbsolutePosition(List<byte> commandsList, BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, int position, bool absolutePosition)
        {
            ImageDitherer converter = new ImageDitherer();
            // The Task is wrapped as an IAsyncAction before it is awaited; the await still waits
            // for dithering to complete before the raster bytes are written.
            await converter.DitherWithRotationAsync(bitmapDecoder, diffusion, width, bothScale, rotation).AsAsyncAction();
            this.WriteBitmapFromConverter(commandsList, converter, position, absolutePosition, true);
        }

        /// <summary>
        /// The raster bytes reach Commands only when the returned action completes, so it must be
        /// awaited before GetCommands or CommandBuffer is read, or the image is missing from that
        /// batch. These plain overloads use the alignment path with AlignmentPosition.Left.
        /// </summary>
        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, AlignmentPosition.Left).AsAsyncAction();
        }

        /// <summary>
        /// Overloads without a width pass 0U with bothScale true, and overloads without a rotation
        /// pass ImageRotation.Normal; what a width of 0 means is left to ImageDitherer.
        /// </summary>
        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0U, true, rotation, AlignmentPosition.Left).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, AlignmentPosition.Left).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0U, true, ImageRotation.Normal, AlignmentPosition.Left).AsAsyncAction();
        }

        /// <summary>
        /// The absolute-position overloads fill missing arguments the same way (width 0U, bothScale
        /// true, rotation Normal) and always pass absolutePosition true.
        /// </summary>
        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, int position)
        {
            return this.WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, position, true).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation, int position)
        {
            return this.WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, 0U, true, rotation, position, true).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, int position)
        {
            return this.WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, position, true).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, int position)
        {
            return this.WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, 0U, true, ImageRotation.Normal, position, true).AsAsyncAction();
        }

        /// <summary>
        /// Order matters: dither first, then write the requested alignment, then the uncompressed
        /// raster at position 0 without absolute positioning, and finally Left alignment so that
        /// text appended after the image is not left centered or right aligned by this call. The
        /// closing Left alignment is written even when position is already Left, so the alignment
        /// bytes then appear twice around the image.
        /// </summary>
        public override async Task WriteBitmapWithAlignment(List<byte> commandsList, BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, AlignmentPosition position)
        {
            ImageDitherer converter = new ImageDitherer();
            await converter.DitherWithRotationAsync(bitmapDecoder, diffusion, width, bothScale, rotation).AsAsyncAction();
            AlignmentCommands.SetAlignmentExtended(commandsList, position);
            this.WriteBitmapFromConverter(commandsList, converter, 0, false, false);
            AlignmentCommands.SetAlignmentExtended(commandsList, AlignmentPosition.Left);
        }

        /// <summary>
        /// Same pending-bytes rule as AppendBitmapAsync: Commands gains the alignment, raster and
        /// reset bytes only once the returned action has completed.
        /// </summary>
        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, AlignmentPosition position)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, position).AsAsyncAction();
        }

        /// <summary>
        /// Defaults follow the pattern above: a missing width becomes 0U with bothScale true, and a
        /// missing rotation becomes ImageRotation.Normal.
        /// </summary>
        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation, AlignmentPosition position)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0U, true, rotation, position).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, AlignmentPosition position)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, position).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, AlignmentPosition position)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0U, true, ImageRotation.Normal, position).AsAsyncAction();
        }

        public override void WriteBlackMark(List<byte> commandsList, BlackMarkType type)
        {
            PrinterCommands.AppendSensorMode(commandsList, type);
        }

        public override void AppendBlackMark(BlackMarkType type)
        {
            this.WriteBlackMark(Commands, type);
        }

        /// <summary>
        /// The region and rotation are written together at the point BeginPageMode is called;
        /// EndPageMode appends the ClearCommands reset bytes, so the pair brackets whatever is
        /// appended between them.
        /// </summary>
        public override void WriteBeginPageMode(List<byte> commandsList, PrintRegion printRegion, ImageRotation rotation)
        {
            PrintRegionCommands.SetRotatedPrintRegion(commandsList, printRegion, rotation);
        }

        public override void BeginPageMode(PrintRegion printRegion, ImageRotation rotation)
        {
            this.WriteBeginPageMode(Commands, printRegion, rotation);
        }

        public override void WriteEndPageMode(List<byte> commandsList)
        {
            ClearCommands.ResetPrinterSettings(commandsList);
        }

        public override void EndPageMode()
        {
            this.WriteEndPageMode(Commands);
        }

        /// <summary>
        /// position is forwarded unchanged to PositionCommands.SetHorizontalPosition, a different
        /// writer class from the PositionCommands2 used by the barcode, QR and absolute-position
        /// methods.
        /// </summary>
        public override void WritePageModeVerticalAbsolutePosition(List<byte> commandsList, int position)
        {
            PositionCommands.SetHorizontalPosition(commandsList, position);
        }

        public override void AppendPageModeVerticalAbsolutePosition(int position)
        {
            this.WritePageModeVerticalAbsolutePosition(Commands, position);
        }

        /// <summary>
        /// rotation is forwarded unchanged; no page-mode state is tracked here, so calling it
        /// outside BeginPageMode and EndPageMode is not rejected by this class.
        /// </summary>
        public override void WritePageModeRotation(List<byte> commandsList, ImageRotation rotation)
        {
            RotationCommands.SetRotation(commandsList, rotation);
        }

        public override void AppendPageModeRotation(ImageRotation rotation)
        {
            WritePageModeRotation(Commands, rotation);
        }

        /// <summary>
        /// margin is passed through unchanged, with no range check in this class.
        /// </summary>
        public override void WriteTopMargin(List<byte> commandsList, int margin)
        {
            TopMarginCommands.SetTopMargin(commandsList, margin);
        }

        public override void AppendTopMargin(int margin)
        {
            WriteTopMargin(Commands, margin);
        }

        /// <summary>
        /// The Append counterpart names its parameter margin but passes the PrintableArea value
        /// straight through to SendChoice.
        /// </summary>
        public override void WritePrintableArea(List<byte> commandsList, PrintableArea type)
        {
            TypeCommands.SendChoice(commandsList, type);
        }

        public override void AppendPrintableArea(PrintableArea margin)
        {
            this.WritePrintableArea(Commands, margin);
        }

        /// <summary>
        /// The params array is handed to SelectCjkFonts as is, so a call with no arguments passes
        /// an empty array rather than null. This method and the three after it have no Write
        /// counterpart taking a list; they always write into Commands.
        /// </summary>
        public override void AppendCjkUnifiedIdeographFont(params CjkFont[] fonts)
        {
            CjkFontCommands.SelectCjkFonts(Commands, fonts);
        }

        /// <summary>
        /// Writes into Commands directly; there is no overload that targets a caller-supplied list.
        /// </summary>
        public override void AppendHoldPrint(HoldPrintType type)
        {
            HoldPrintCommands.WriteHoldPrintResume(Commands, type);
        }

        /// <summary>
        /// type is passed unchanged to SendStatusAlt, which writes into the shared Commands list.
        /// </summary>
        public override void AppendPaperPresentStatus(PaperPresentStatus type)
        {
            StatusCommands.SendStatusAlt(Commands, type);
        }

        /// <summary>
        /// Like the three methods above, this writes straight into Commands; type is passed through
        /// unchanged.
        /// </summary>
        public override void AppendLabel(LabelType type)
        {
            ValidationCommands.Reserved(Commands, type);
        }
    }
}
