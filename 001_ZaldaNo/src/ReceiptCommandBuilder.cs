/*
 * Builds a receipt printer command byte stream by turning each high-level request into bytes
 * appended to a list, with the encoding delegated to static command helper classes. Most Append
 * methods write into the inherited Commands buffer through a matching Write method, and the Write
 * methods accept any list so the same encoding can target another buffer. GetCommands and the
 * CommandBuffer property hand out the accumulated bytes and empty the buffer, so a caller appends
 * a whole document, awaits any bitmap actions, and then reads the result once. Bitmaps are
 * dithered asynchronously before encoding, and the encoding depends on whether page mode was last
 * begun or ended.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Storage.Streams;


namespace ZaldaNo
{
    /// <summary>
    /// Concrete builder with no byte buffer of its own: Commands comes from CommandBuilderBase, and
    /// the only state added here is the page mode flag that steers bitmap encoding.
    /// </summary>
    internal class ReceiptCommandBuilder : CommandBuilderBase
    {
#region class Instance fields
        /// <summary>
        /// Set only by the page mode and initialization Write methods. Because it is one instance
        /// field, it follows call order across all lists: a Write call into a separate list still
        /// changes how later bitmaps in Commands are encoded. It starts false, so bitmaps use the
        /// raster path until page mode begins.
        /// </summary>
        private bool _isPageMode = false;
#endregion

#region Class methods
        public override void AppendLabel(LabelType type)
        {
            // Writes straight into Commands with no Write counterpart, so this output cannot be
            // directed to another list.
            ValidationCommands.Reserved4(Commands, type);
        }
#endregion

#region Instance methods
        public override void AppendCutPaper(CommandAction action)
        {
            // Each Append and Write pair follows this pattern: the Append form targets the shared
            // Commands buffer, and the Write form does the encoding into whatever list it is
            // given.
            WriteCutPaper(Commands, action);
        }

        public override void WriteCutPaper(List<byte> commandsList, CommandAction action)
        {
            CutCommands.CutWithGsV(commandsList, action);
        }

        /// <summary>
        /// ToArray makes a new array before the clear, so the returned IBuffer keeps its bytes
        /// while Commands starts empty. Calling this twice in a row gives an empty buffer the
        /// second time.
        /// </summary>
        public override IBuffer GetCommands()
        {
            IBuffer response = Commands.ToArray().AsBuffer();
            // Clearing here lets one builder produce several documents in turn; anything appended
            // after this call starts a new byte sequence.
            Commands.Clear();

            return response;
        }

        /// <summary>
        /// Reading this property has a side effect: it calls GetCommands, so each read drains the
        /// buffer, and a second read or a debugger watch empties the data.
        /// </summary>
        public override IBuffer CommandBuffer
        {
            get
            {
                return GetCommands();
            }
        }

        public override void AppendInitialization(InitializationMode type)
        {
            WriteInitialization(Commands, type);
        }

        public override void WriteInitialization(List<byte> commandsList, InitializationMode type)
        {
            InitializeCommands.InitializeAndSelectCodePage(commandsList, type);
            // The flag is cleared after the initialization bytes, so bitmaps written afterwards
            // take the raster path in WriteBitmapFromConverter.
            _isPageMode = false;
        }

        /// <summary>
        /// Writes the initialize sequence into Commands, which also clears the page mode flag;
        /// bytes already in Commands are kept, not discarded.
        /// </summary>
        public override void BeginDocument()
        {
            WriteInitializePrinter(Commands);
        }

        public override void AppendBytes(byte[] bytes, int length)
        {
            WriteBytes(Commands, bytes, length);
        }

        public override void WriteBytes(List<byte> commandsList, byte[] bytes, int length)
        {
            RawBytesCommands.WriteBytes(commandsList, bytes, length);
        }

        public override void AppendRawBytes(byte[] bytes, int length)
        {
            WriteRawBytes(Commands, bytes, length);
        }

        public override void WriteRawBytes(List<byte> commandsList, byte[] bytes, int length)
        {
            // Uses the same helper as WriteBytes, so AppendRawBytes and AppendBytes produce
            // identical output for the same arguments.
            RawBytesCommands.WriteBytes(commandsList, bytes, length);
        }

        public override void AppendFontStyle(FontStyle type)
        {
            WriteFontStyle(Commands, type);
        }

        public override void WriteFontStyle(List<byte> commandsList, FontStyle type)
        {
            FontCommands.WriteFontSelectionDigit(commandsList, type);
        }

        public override void AppendCodePage(CodePage type)
        {
            WriteCodePage(Commands, type);
        }

        public override void WriteCodePage(List<byte> commandsList, CodePage type)
        {
            CodePageCommands.SetCodePage(commandsList, type);
        }

        public override void AppendInternational(InternationalType type)
        {
            WriteInternational(Commands, type);
        }

        public override void WriteInternational(List<byte> commandsList, InternationalType type)
        {
            InternationalCharacterSet.SelectCountryWithIrelandFallback(commandsList, type);
        }
        
        public override void WriteInitializePrinter(List<byte> commandsList)
        {
            InitCommands.InitializeWithMotionUnits(commandsList);
            // Reached from BeginDocument; like WriteInitialization, it resets the page mode flag
            // once its bytes are written.
            _isPageMode = false;
        }

        public override void AppendHorizontalTabPosition(int[] positions)
        {
            WriteHorizontalTabPosition(Commands, positions);
        }

        public override void WriteHorizontalTabPosition(List<byte> commandsList, int[] positions)
        {
            HorizontalTabCommands.WriteHorizontalTabsExtended(commandsList, positions);
        }

        public override void AppendPeripheral(PeripheralChannel channel, int time)
        {
            WritePeripheral(Commands, channel, time);
        }

        public override void WritePeripheral(List<byte> commandsList, PeripheralChannel channel, int time)
        {
            HeatCommands.SendPulse(commandsList, channel, time);
        }

        public override void EndDocument()
        {
            FinishDocument(Commands);
        }

        public override void FinishDocument(List<byte> commandsList)
        {
            RasterCommands2.NoOperationSecond();
        }

        public override void AppendLineFeed()
        {
            WriteLineFeed(Commands);
        }

        public override void WriteLineFeed(List<byte> commandsList)
        {
            LineCommands.CarriageReturnLineFeed(commandsList);
        }

        public override void AppendLineFeed(int line)
        {
            WriteLineFeed(Commands, line);
        }

        public override void WriteLineFeed(List<byte> commandsList, int line)
        {
            LineCommands.FeedLines(commandsList, line);
        }

        public override void AppendUnitFeed(int unit)
        {
            WriteUnitFeed(Commands, unit);
        }

        public override void WriteUnitFeed(List<byte> commandsList, int unit)
        {
            UnitFeedCommands.AppendFormFeedBytes(commandsList, unit);
        }

        public override void AppendAbsolutePosition(int position)
        {
            WriteAbsolutePosition(Commands, position);
        }

        public override void WriteAbsolutePosition(List<byte> commandsList, int position)
        {
            // Horizontal absolute positions go through PositionCommands2, while the page mode
            // vertical position below uses PositionCommands, so the two helpers are not
            // interchangeable.
            PositionCommands2.SetAbsolutePosition(commandsList, position);
        }

        public override void AppendAlignment(AlignmentPosition position)
        {
            WriteAlignment(Commands, position);
        }

        public override void WriteAlignment(List<byte> commandsList, AlignmentPosition position)
        {
            AlignmentCommands.SetAlignment(commandsList, position);
        }

        public override void AppendCharacterSpace(int space)
        {
            WriteCharacterSpace(Commands, space);
        }

        public override void WriteCharacterSpace(List<byte> commandsList, int space)
        {
            SpacingCommands.SetKanjiSpacing(commandsList, space);
        }

        public override void AppendLineSpace(int lineSpace)
        {
            WriteLineSpace(Commands, lineSpace);
        }

        public override void WriteLineSpace(List<byte> commandsList, int lineSpace)
        {
            LineSpacingCommands.SetLineSpacing(commandsList, lineSpace);
        }

        public override void AppendEmphasis(bool emphasis)
        {
            WriteEmphasis(Commands, emphasis);
        }

        public override void WriteEmphasis(List<byte> commandsList, bool emphasis)
        {
            EmphasisCommands.SetEmphasis(commandsList, emphasis);
        }

        public override void AppendInvert(bool invert)
        {
            WriteInvert(Commands, invert);
        }

        public override void WriteInvert(List<byte> commandsList, bool invert)
        {
            InvertCommands.SetInvertBinary(commandsList, invert);
        }

        public override void AppendMultiple(int width, int height)
        {
            WriteMultiple(Commands, width, height);
        }

        public override void WriteMultiple(List<byte> commandsList, int width, int height)
        {
            WidthHeightCommands.SetBarcodeSize(commandsList, width, height);
        }

        public override void AppendUnderLine(bool underLine)
        {
            WriteUnderLine(Commands, underLine);
        }

        public override void WriteUnderLine(List<byte> commandsList, bool underLine)
        {
            UnderlineCommands.SetUnderline(commandsList, underLine);
        }

        public override void AppendLogo(LogoSize size, int number)
        {
            WriteLogo(Commands, size, number);
        }

        public override void WriteLogo(List<byte> commandsList, LogoSize size, int number)
        {
            FontSizeCommands.SetCharacterSize(commandsList, size, number);
        }

        public override void AppendSound(SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
            WriteSound(Commands, channel, repeat, driveTime, delayTime);
        }

        public override void WriteSound(List<byte> commandsList, SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
            BuzzerCommands.AppendBuzzerSequence(commandsList, channel, repeat, driveTime, delayTime);
        }

        public override void AppendBlackMark(BlackMarkType type)
        {
            WriteBlackMark(Commands, type);
        }

        public override void WriteBlackMark(List<byte> commandsList, BlackMarkType type)
        {
            PrinterCommands.AppendDetectionMode(commandsList, type);
        }

        public override void BeginPageMode(PrintRegion printRegion, ImageRotation rotation)
        {
            WriteBeginPageMode(Commands, printRegion, rotation);
        }

        /// <summary>
        /// No check is made that page mode was begun; ending without beginning still writes the
        /// form feed and clears the flag.
        /// </summary>
        public override void EndPageMode()
        {
            WriteEndPageMode(Commands);
        }

        public override void WriteBeginPageMode(List<byte> commandsList, PrintRegion printRegion, ImageRotation rotation)
        {
            PrintRegionCommands.SetPrintRegion(commandsList, printRegion, rotation);
            // Set after the region bytes, so later bitmaps take the bit image path in
            // WriteBitmapFromConverter until page mode ends or the printer is initialized again.
            _isPageMode = true;
        }

        public override void WriteEndPageMode(List<byte> commandsList)
        {
            // The form feed is written first and the flag cleared after it; a bitmap appended
            // after this call is encoded as a raster image again.
            ClearCommands.FormFeed(commandsList);
            _isPageMode = false;
        }

        public override void AppendPageModeVerticalAbsolutePosition(int position)
        {
            WritePageModeVerticalAbsolutePosition(Commands, position);
        }

        public override void WritePageModeVerticalAbsolutePosition(List<byte> commandsList, int position)
        {
            // Uses PositionCommands, not the PositionCommands2 helper used for horizontal and
            // barcode positions in this class.
            PositionCommands.SetAbsolutePosition(commandsList, position);
        }

        public override void AppendPageModeRotation(ImageRotation rotation)
        {
            WritePageModeRotation(Commands, rotation);
        }

        public override void WritePageModeRotation(List<byte> commandsList, ImageRotation rotation)
        {
            RotationCommands.SetRotationLegacy(commandsList, rotation);
        }

        public override void AppendTopMargin(int margin)
        {
            WriteTopMargin(Commands, margin);
        }

        public override void WriteTopMargin(List<byte> commandsList, int margin)
        {
            TopMarginCommands.SetTopMargin(commandsList, margin);
        }

        public override void AppendPrintableArea(PrintableArea margin)
        {
            WritePrintableArea(Commands, margin);
        }

        public override void WritePrintableArea(List<byte> commandsList, PrintableArea type)
        {
            TypeCommands.SendSetting(commandsList, type);
        }

        public override void AppendCjkUnifiedIdeographFont(params CjkFont[] fonts)
        {
            // This method and the next two write into Commands directly and have no Write form
            // here, so their output always lands in the shared buffer.
            CjkFontCommands.ConfigureFontsC(Commands, fonts);
        }

        public override void AppendHoldPrint(HoldPrintType type)
        {
            HoldPrintCommands.WriteHoldPrintStop(Commands, type);
        }

        public override void AppendPaperPresentStatus(PaperPresentStatus type)
        {
            StatusCommands.SendReserved3(Commands, type);
        }

        public override void AppendBarcodeData(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            WriteBarcodeData(Commands, otherData, symbology, width, height, hri);
        }
        public override void WriteBarcodeData(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri)
        {
            BarcodeCommandWriter.AppendStandardBarcode(commandsList, otherData, symbology, width, height, hri);
        }
        public override void AppendBarcodeDataWithAbsolutePosition(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri, int position)
        {
            WriteBarcodeDataWithAbsolutePosition(Commands, otherData, symbology, width, height, hri, position);
        }
        public override void WriteBarcodeDataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri, int position)
        {
            // The position bytes are written before the barcode bytes in the same list, so the two
            // stay adjacent in the output; the PDF417 and QR variants below keep the same order.
            PositionCommands2.SetAbsolutePosition(commandsList, position);
            BarcodeCommandWriter.AppendStandardBarcode(commandsList, otherData, symbology, width, height, hri);
        }

        public override void AppendPdf417Data(IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect)
        {
            WritePdf417Data(Commands, otherData, line, column, level, module, aspect);
        }
        public override void WritePdf417Data(List<byte> commandsList, IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect)
        {
            // PDF417 data is encoded by a helper in QrCodeCommands, while QR codes further down
            // use QrCodeCommands2.
            QrCodeCommands.WritePdf417Code(commandsList, otherData, line, column, level, module, aspect);
        }
        public override void AppendPdf417DataWithAbsolutePosition(IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect, int position)
        {
            WritePdf417DataWithAbsolutePosition(Commands, otherData, line, column, level, module, aspect, position);
        }
        public override void WritePdf417DataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect, int position)
        {
            PositionCommands2.SetAbsolutePosition(commandsList, position);
            QrCodeCommands.WritePdf417Code(commandsList, otherData, line, column, level, module, aspect);
        }
        public override void AppendQrCodeData(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
            WriteQrCodeData(Commands, otherData, model, level, cell);
        }
        public override void WriteQrCodeData(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell)
        {
            QrCodeCommands2.AppendQrGsCommands(commandsList, otherData, model, level, cell);
        }
        public override void AppendQrCodeDataWithAbsolutePosition(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell, int position)
        {
            WriteQrCodeDataWithAbsolutePosition(Commands, otherData, model, level, cell, position);
        }
        public override void WriteQrCodeDataWithAbsolutePosition(List<byte> commandsList, IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell, int position)
        {
            PositionCommands2.SetAbsolutePosition(commandsList, position);
            QrCodeCommands2.AppendQrGsCommands(commandsList, otherData, model, level, cell);
        }

        internal override void WriteBitmapFromConverter(List<byte> commandsList, ImageDitherer converter, int position, bool absolutePosition, bool compression)
        {
            // The encoding is chosen from the flag at the moment of writing: AppendRasterV0
            // outside page mode, AppendBitImage24 inside it. The choice follows call order, not
            // which list is passed, because the flag is shared instance state.
            if (_isPageMode == false) {
                RasterCommands.AppendRasterV0(commandsList, converter, position, absolutePosition, compression);
            } else {
                RasterCommands.AppendBitImage24(commandsList, converter, position, absolutePosition, compression);
            }
        }

        /// <summary>
        /// Dithers first and writes only after the await completes, so the bytes reach commandsList
        /// when the task finishes, not when the method is called; compression is passed as true on
        /// this path.
        /// </summary>
        public override async System.Threading.Tasks.Task WriteBitmapWithAbsolutePosition(
            List<byte> commandsList, 
            BitmapDecoder bitmapDecoder, 
            bool diffusion, 
            uint width, 
            bool bothScale,
            ImageRotation rotation,
            int position,
            bool absolutePosition
            )
        {
            // A fresh converter per call holds the dithered image only until it is written below.
            ImageDitherer converter = new ImageDitherer();

            // The dither must finish before WriteBitmapFromConverter reads the converter, which is
            // why the write follows the await.
            await converter.DitherWithRotationAsync(bitmapDecoder, diffusion, width, bothScale, rotation).AsAsyncAction();

            WriteBitmapFromConverter(commandsList, converter, position, absolutePosition, true);
        }

        public override IAsyncAction AppendBitmapAsync(
            BitmapDecoder bitmapDecoder, 
            bool diffusion, 
            uint width, 
            bool bothScale,
            ImageRotation rotation
            )
        {
            // The Task is wrapped as an IAsyncAction. The caller must await it before GetCommands,
            // or the image bytes are appended after the buffer was read and end up at the start of
            // the next document.
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, AlignmentPosition.Left).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation)
        {
            // The shorter overloads fill omitted arguments with width 0u, bothScale true,
            // ImageRotation.Normal and left alignment before delegating to
            // WriteBitmapWithAlignment.
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0u, true, rotation, AlignmentPosition.Left).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, AlignmentPosition.Left).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0u, true, ImageRotation.Normal, AlignmentPosition.Left).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(
            BitmapDecoder bitmapDecoder, 
            bool diffusion, 
            uint width, 
            bool bothScale,
            ImageRotation rotation,
            int position
            )
        {
            // Every AppendBitmapWithAbsolutePositionAsync overload passes absolutePosition true.
            // Where omitted, width, bothScale and rotation take the same values as in
            // AppendBitmapAsync: 0u, true and Normal.
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, position, true).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation, int position)
        {
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, 0u, true, rotation, position, true).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, int position)
        {
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, position, true).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, int position)
        {
            return WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, 0u, true, ImageRotation.Normal, position, true).AsAsyncAction();
        }

        /// <summary>
        /// The alignment path writes the image with position 0, absolutePosition false and
        /// compression false, unlike the absolute position path, which compresses.
        /// </summary>
        public override async System.Threading.Tasks.Task WriteBitmapWithAlignment(
            List<byte> commandsList, 
            BitmapDecoder bitmapDecoder, 
            bool diffusion, 
            uint width, 
            bool bothScale,
            ImageRotation rotation,
            AlignmentPosition position
            )
        {
            ImageDitherer converter = new ImageDitherer();

            await converter.DitherWithRotationAsync(bitmapDecoder, diffusion, width, bothScale, rotation).AsAsyncAction();

            // Alignment is written into the same list just before the image. For example, passing
            // Center gives the center alignment bytes, then the image bytes, then the left
            // alignment bytes.
            AlignmentCommands.SetAlignment(commandsList, position);
            WriteBitmapFromConverter(commandsList, converter, 0, false, false);
            // Alignment is reset to Left rather than restored, so any alignment set before the
            // image is lost; append it again if later text needs it.
            AlignmentCommands.SetAlignment(commandsList, AlignmentPosition.Left);
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(
            BitmapDecoder bitmapDecoder, 
            bool diffusion, 
            uint width, 
            bool bothScale,
            ImageRotation rotation,
            AlignmentPosition position
            )
        {
            // These overloads are the only ones that take an alignment argument; AppendBitmapAsync
            // always passes Left.
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, position).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation, AlignmentPosition position)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0u, true, rotation, position).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, AlignmentPosition position)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, ImageRotation.Normal, position).AsAsyncAction();
        }

        public override IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, AlignmentPosition position)
        {
            return WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0u, true, ImageRotation.Normal, position).AsAsyncAction();
        }
#endregion
    }
}
