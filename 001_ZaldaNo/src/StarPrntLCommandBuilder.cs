/*
 * Builds a printer command stream by turning each high-level request into bytes appended to a
 * list. Each Write method takes a list from the caller and passes it to a static helper class. The
 * matching Append method passes the inherited Commands list instead, so callers can build into
 * their own list or collect bytes inside the builder and drain them later with GetCommands. The
 * private pageMode flag is the only state the class keeps: beginning page mode sets it,
 * initialization and ending page mode clear it, and bitmap output reads it to choose the raster
 * encoding. Bitmap requests dither the image asynchronously first, then write alignment or
 * position bytes around the raster data.
 */
using System;
namespace ZaldaNo
{
    /// <summary>
    /// Overrides the Write/Append pairs of CommandBuilderBase. Only the bitmap methods are
    /// asynchronous: they await image dithering before any bytes reach the list.
    /// </summary>
    internal class StarPrntLCommandBuilder
        : ZaldaNo.CommandBuilderBase
    {
        /// <summary>
        /// Starts as false. It records whether the last mode change made through this instance
        /// began page mode. It changes on those calls whatever list they write into, so page-mode
        /// bytes written into a caller's list still switch the raster encoding for later bitmap
        /// calls on this builder.
        /// </summary>
        private bool pageMode;

        /// <summary>
        /// The cut action is passed on unchanged; CutCommands decides which bytes it produces.
        /// </summary>
        public override void WriteCutPaper(System.Collections.Generic.List<byte> commandsList, ZaldaNo.CommandAction action)
        {
            ZaldaNo.CutCommands.CutWithEscD(commandsList, action);
        }

        /// <summary>
        /// Like the other paired Append methods, this calls the virtual Write method with the
        /// builder's own list. A subclass that overrides the Write method therefore changes the
        /// Append output as well.
        /// </summary>
        public override void AppendCutPaper(ZaldaNo.CommandAction action)
        {
            this.WriteCutPaper(Commands, action);
        }

        /// <summary>
        /// Copies the collected bytes into a new array, wraps it as a Windows Runtime buffer, then
        /// empties the list. Each call returns only the bytes appended since the previous call;
        /// with nothing appended in between, the second call returns an empty buffer.
        /// </summary>
        public override Windows.Storage.Streams.IBuffer GetCommands()
        {
            Windows.Storage.Streams.IBuffer buffer;
            // ToArray makes a copy before Clear runs, so the returned buffer keeps its bytes after
            // the list is emptied.
            buffer = System.Runtime.InteropServices.WindowsRuntime.WindowsRuntimeBufferExtensions.AsBuffer(Commands.ToArray());
            Commands.Clear();
            return buffer;
        }

        /// <summary>
        /// Reading this property drains the list the same way GetCommands does. Two reads in a row
        /// return the bytes once and then an empty buffer, so inspecting it in a debugger or log
        /// also consumes the pending commands.
        /// </summary>
        public override Windows.Storage.Streams.IBuffer CommandBuffer
        {
            get
            {
                return GetCommands();
            }
        }

        /// <summary>
        /// pageMode is cleared after the initialize bytes are written. Bitmaps that follow use the
        /// non-page-mode raster encoding until page mode is begun again.
        /// </summary>
        public override void WriteInitializePrinter(System.Collections.Generic.List<byte> commandsList)
        {
            ZaldaNo.InitCommands.Initialize(commandsList);
            pageMode = false;
        }

        /// <summary>
        /// Starts a document by writing the initialize sequence into the builder's own list, which
        /// also clears pageMode.
        /// </summary>
        public override void BeginDocument()
        {
            this.WriteInitializePrinter(Commands);
        }

        public override void FinishDocument(System.Collections.Generic.List<byte> commandsList)
        {
            ZaldaNo.RasterCommands2.NoOperationFirst();
        }

        public override void EndDocument()
        {
            this.FinishDocument(Commands);
        }

        /// <summary>
        /// The positions array is passed on as is; range checks and the handling of an empty or
        /// null array are left to HorizontalTabCommands.
        /// </summary>
        public override void WriteHorizontalTabPosition(System.Collections.Generic.List<byte> commandsList, int[] positions)
        {
            ZaldaNo.HorizontalTabCommands.WriteHorizontalTabs(commandsList, positions);
        }

        public override void AppendHorizontalTabPosition(int[] positions)
        {
            this.WriteHorizontalTabPosition(Commands, positions);
        }

        public override void WritePeripheral(System.Collections.Generic.List<byte> commandsList, ZaldaNo.PeripheralChannel channel, int time)
        {
            ZaldaNo.HeatCommands.SetHeatingTime(commandsList, channel, time);
        }

        public override void AppendPeripheral(ZaldaNo.PeripheralChannel channel, int time)
        {
            this.WritePeripheral(Commands, channel, time);
        }

        /// <summary>
        /// Uses the same alignment helper as WriteBitmapWithAlignment, so text and image alignment
        /// produce the same kind of command.
        /// </summary>
        public override void WriteAlignment(System.Collections.Generic.List<byte> commandsList, ZaldaNo.AlignmentPosition position)
        {
            ZaldaNo.AlignmentCommands.SetAlignmentExtended(commandsList, position);
        }

        public override void AppendAlignment(ZaldaNo.AlignmentPosition position)
        {
            this.WriteAlignment(Commands, position);
        }

        /// <summary>
        /// Like WriteInitializePrinter, this clears pageMode after the bytes are written, whichever
        /// initialization mode is chosen.
        /// </summary>
        public override void WriteInitialization(System.Collections.Generic.List<byte> commandsList, ZaldaNo.InitializationMode type)
        {
            ZaldaNo.InitializeCommands.Initialize(commandsList, type);
            pageMode = false;
        }

        public override void AppendInitialization(ZaldaNo.InitializationMode type)
        {
            this.WriteInitialization(Commands, type);
        }

        /// <summary>
        /// WriteBytes and WriteRawBytes both pass the bytes and the length to the same
        /// RawBytesCommands helper, so they produce identical output for the same arguments.
        /// </summary>
        public override void WriteBytes(System.Collections.Generic.List<byte> commandsList, byte[] bytes, int length)
        {
            ZaldaNo.RawBytesCommands.WriteBytes(commandsList, bytes, length);
        }

        public override void AppendBytes(byte[] bytes, int length)
        {
            this.WriteBytes(Commands, bytes, length);
        }

        public override void WriteRawBytes(System.Collections.Generic.List<byte> commandsList, byte[] bytes, int length)
        {
            ZaldaNo.RawBytesCommands.WriteBytes(commandsList, bytes, length);
        }

        public override void AppendRawBytes(byte[] bytes, int length)
        {
            this.WriteRawBytes(Commands, bytes, length);
        }

        public override void WriteFontStyle(System.Collections.Generic.List<byte> commandsList, ZaldaNo.FontStyle type)
        {
            ZaldaNo.FontCommands.WriteFontSelectionByte(commandsList, type);
        }

        public override void AppendFontStyle(ZaldaNo.FontStyle type)
        {
            this.WriteFontStyle(Commands, type);
        }

        public override void WriteCodePage(System.Collections.Generic.List<byte> commandsList, ZaldaNo.CodePage type)
        {
            ZaldaNo.CodePageCommands.SetCodePageWithGroup(commandsList, type);
        }

        public override void AppendCodePage(ZaldaNo.CodePage type)
        {
            this.WriteCodePage(Commands, type);
        }

        public override void WriteInternational(System.Collections.Generic.List<byte> commandsList, ZaldaNo.InternationalType type)
        {
            ZaldaNo.InternationalCharacterSet.SelectCountry(commandsList, type);
        }

        public override void AppendInternational(ZaldaNo.InternationalType type)
        {
            this.WriteInternational(Commands, type);
        }

        public override void WriteLineFeed(System.Collections.Generic.List<byte> commandsList)
        {
            ZaldaNo.LineCommands.LineFeed(commandsList);
        }

        public override void AppendLineFeed()
        {
            this.WriteLineFeed(Commands);
        }

        public override void WriteLineFeed(System.Collections.Generic.List<byte> commandsList, int line)
        {
            ZaldaNo.LineCommands.SetJustification(commandsList, line);
        }

        public override void AppendLineFeed(int line)
        {
            this.WriteLineFeed(Commands, line);
        }

        /// <summary>
        /// UnitFeedCommands clamps the unit to 0..255 and writes nothing for 0. AppendUnitFeed(0)
        /// or a negative unit leaves the list unchanged, and 400 is sent as 255.
        /// </summary>
        public override void WriteUnitFeed(System.Collections.Generic.List<byte> commandsList, int unit)
        {
            ZaldaNo.UnitFeedCommands.AppendLineFeedUnitBytes(commandsList, unit);
        }

        public override void AppendUnitFeed(int unit)
        {
            WriteUnitFeed(Commands, unit);
        }

        public override void WriteCharacterSpace(System.Collections.Generic.List<byte> commandsList, int space)
        {
            ZaldaNo.SpacingCommands.SetStandardSpacing(commandsList, space);
        }

        public override void AppendCharacterSpace(int space)
        {
            WriteCharacterSpace(Commands, space);
        }

        public override void WriteLineSpace(System.Collections.Generic.List<byte> commandsList, int lineSpace)
        {
            ZaldaNo.LineSpacingCommands.SetLineSpacingMode(commandsList, lineSpace);
        }

        public override void AppendLineSpace(int lineSpace)
        {
            WriteLineSpace(Commands, lineSpace);
        }

        public override void WriteEmphasis(System.Collections.Generic.List<byte> commandsList, bool emphasis)
        {
            ZaldaNo.EmphasisCommands.SetEmphasisLegacy(commandsList, emphasis);
        }

        public override void AppendEmphasis(bool emphasis)
        {
            this.WriteEmphasis(Commands, emphasis);
        }

        public override void WriteInvert(System.Collections.Generic.List<byte> commandsList, bool invert)
        {
            ZaldaNo.InvertCommands.SetInvertCharacter(commandsList, invert);
        }

        public override void AppendInvert(bool invert)
        {
            this.WriteInvert(Commands, invert);
        }

        /// <summary>
        /// Width and height are passed on unchecked; WidthHeightCommands enforces any limits.
        /// </summary>
        public override void WriteMultiple(System.Collections.Generic.List<byte> commandsList, int width, int height)
        {
            ZaldaNo.WidthHeightCommands.SetWidthAndHeight(commandsList, width, height);
        }

        public override void AppendMultiple(int width, int height)
        {
            this.WriteMultiple(Commands, width, height);
        }

        /// <summary>
        /// UnderlineCommands writes a three-byte sequence whose last byte is the ASCII character
        /// '0' or '1', chosen by the flag.
        /// </summary>
        public override void WriteUnderLine(System.Collections.Generic.List<byte> commandsList, bool underLine)
        {
            ZaldaNo.UnderlineCommands.AppendUnderlineBytes(commandsList, underLine);
        }

        public override void AppendUnderLine(bool underLine)
        {
            this.WriteUnderLine(Commands, underLine);
        }

        public override void WriteLogo(System.Collections.Generic.List<byte> commandsList, ZaldaNo.LogoSize size, int number)
        {
            ZaldaNo.FontSizeCommands.SetCharacterScale(commandsList, size, number);
        }

        public override void AppendLogo(ZaldaNo.LogoSize size, int number)
        {
            this.WriteLogo(Commands, size, number);
        }

        /// <summary>
        /// Uses PositionCommands2, the same helper the barcode, PDF417 and QR methods with an
        /// absolute position call before their symbol bytes.
        /// </summary>
        public override void WriteAbsolutePosition(System.Collections.Generic.List<byte> commandsList, int position)
        {
            ZaldaNo.PositionCommands2.SetHorizontalPosition(commandsList, position);
        }

        public override void AppendAbsolutePosition(int position)
        {
            this.WriteAbsolutePosition(Commands, position);
        }

        /// <summary>
        /// All four sound values are passed on unchanged; any limits on repeat, drive time or delay
        /// time are applied inside BuzzerCommands.
        /// </summary>
        public override void WriteSound(System.Collections.Generic.List<byte> commandsList, ZaldaNo.SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
            ZaldaNo.BuzzerCommands.AppendBuzzerPattern(commandsList, channel, repeat, driveTime, delayTime);
        }

        public override void AppendSound(ZaldaNo.SoundChannel channel, int repeat, int driveTime, int delayTime)
        {
            this.WriteSound(Commands, channel, repeat, driveTime, delayTime);
        }

        public override void WriteBarcodeData(System.Collections.Generic.List<byte> commandsList, Windows.Storage.Streams.IBuffer otherData, ZaldaNo.BarcodeSymbology symbology, ZaldaNo.BarcodeWidth width, int height, bool hri)
        {
            ZaldaNo.BarcodeCommandWriter.AppendLegacyBarcode(commandsList, otherData, symbology, width, height, hri);
        }

        public override void AppendBarcodeData(Windows.Storage.Streams.IBuffer otherData, ZaldaNo.BarcodeSymbology symbology, ZaldaNo.BarcodeWidth width, int height, bool hri)
        {
            this.WriteBarcodeData(Commands, otherData, symbology, width, height, hri);
        }

        /// <summary>
        /// The position bytes are written before the barcode bytes so the symbol starts at that
        /// horizontal position. If the two calls were swapped, the position would apply to whatever
        /// is printed after the barcode.
        /// </summary>
        public override void WriteBarcodeDataWithAbsolutePosition(System.Collections.Generic.List<byte> commandsList, Windows.Storage.Streams.IBuffer otherData, ZaldaNo.BarcodeSymbology symbology, ZaldaNo.BarcodeWidth width, int height, bool hri, int position)
        {
            ZaldaNo.PositionCommands2.SetHorizontalPosition(commandsList, position);
            ZaldaNo.BarcodeCommandWriter.AppendLegacyBarcode(commandsList, otherData, symbology, width, height, hri);
        }

        public override void AppendBarcodeDataWithAbsolutePosition(Windows.Storage.Streams.IBuffer otherData, ZaldaNo.BarcodeSymbology symbology, ZaldaNo.BarcodeWidth width, int height, bool hri, int position)
        {
            this.WriteBarcodeDataWithAbsolutePosition(Commands, otherData, symbology, width, height, hri, position);
        }

        public override void WritePdf417Data(System.Collections.Generic.List<byte> commandsList, Windows.Storage.Streams.IBuffer otherData, int line, int column, ZaldaNo.Pdf417Level level, int module, int aspect)
        {
            ZaldaNo.QrCodeCommands.WriteQrCode(commandsList, otherData, line, column, level, module, aspect);
        }

        public override void AppendPdf417Data(Windows.Storage.Streams.IBuffer otherData, int line, int column, ZaldaNo.Pdf417Level level, int module, int aspect)
        {
            this.WritePdf417Data(Commands, otherData, line, column, level, module, aspect);
        }

        public override void WritePdf417DataWithAbsolutePosition(System.Collections.Generic.List<byte> commandsList, Windows.Storage.Streams.IBuffer otherData, int line, int column, ZaldaNo.Pdf417Level level, int module, int aspect, int position)
        {
            ZaldaNo.PositionCommands2.SetHorizontalPosition(commandsList, position);
            ZaldaNo.QrCodeCommands.WriteQrCode(commandsList, otherData, line, column, level, module, aspect);
        }

        public override void AppendPdf417DataWithAbsolutePosition(Windows.Storage.Streams.IBuffer otherData, int line, int column, ZaldaNo.Pdf417Level level, int module, int aspect, int position)
        {
            this.WritePdf417DataWithAbsolutePosition(Commands, otherData, line, column, level, module, aspect, position);
        }

        public override void WriteQrCodeData(System.Collections.Generic.List<byte> commandsList, Windows.Storage.Streams.IBuffer otherData, ZaldaNo.QrCodeModel model, ZaldaNo.QrCodeLevel level, int cell)
        {
            ZaldaNo.QrCodeCommands2.AppendQrStoredData(commandsList, otherData, model, level, cell);
        }

        public override void AppendQrCodeData(Windows.Storage.Streams.IBuffer otherData, ZaldaNo.QrCodeModel model, ZaldaNo.QrCodeLevel level, int cell)
        {
            WriteQrCodeData(Commands, otherData, model, level, cell);
        }

        /// <summary>
        /// Same order as the barcode variant: the horizontal position first, then the stored QR
        /// data.
        /// </summary>
        public override void WriteQrCodeDataWithAbsolutePosition(System.Collections.Generic.List<byte> commandsList, Windows.Storage.Streams.IBuffer otherData, ZaldaNo.QrCodeModel model, ZaldaNo.QrCodeLevel level, int cell, int position)
        {
            ZaldaNo.PositionCommands2.SetHorizontalPosition(commandsList, position);
            ZaldaNo.QrCodeCommands2.AppendQrStoredData(commandsList, otherData, model, level, cell);
        }

        public override void AppendQrCodeDataWithAbsolutePosition(Windows.Storage.Streams.IBuffer otherData, ZaldaNo.QrCodeModel model, ZaldaNo.QrCodeLevel level, int cell, int position)
        {
            this.WriteQrCodeDataWithAbsolutePosition(Commands, otherData, model, level, cell, position);
        }

        /// <summary>
        /// Chooses the raster encoding from pageMode. Outside page mode the image goes through
        /// AppendGraphicsRle; inside page mode it goes through AppendRasterK. Both receive the same
        /// position, absolutePosition and compression arguments.
        /// </summary>
        internal override void WriteBitmapFromConverter(System.Collections.Generic.List<byte> commandsList, ZaldaNo.ImageDitherer converter, int position, bool absolutePosition, bool compression)
        {
            // pageMode reflects the most recent mode calls on this builder. The choice therefore
            // depends on the order of calls, not on what the target list already holds.
            if (pageMode == false)
            {
                ZaldaNo.RasterCommands.AppendGraphicsRle(commandsList, converter, position, absolutePosition, compression);
            }
            else
            {
                ZaldaNo.RasterCommands.AppendRasterK(commandsList, converter, position, absolutePosition, compression);
            }
        }

        /// <summary>
        /// The image is dithered before anything is written, so if dithering throws, no bytes are
        /// added to the list. The image is then written with compression on, and absolutePosition
        /// is taken from the caller; every Append overload passes true.
        /// </summary>
        public async override System.Threading.Tasks.Task WriteBitmapWithAbsolutePosition(System.Collections.Generic.List<byte> commandsList, Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ZaldaNo.ImageRotation rotation, int position, bool absolutePosition)
        {
            ZaldaNo.ImageDitherer converter = new ZaldaNo.ImageDitherer();
            // The dithering Task is wrapped as an IAsyncAction and awaited, so the converter holds
            // the finished image before it is encoded.
            await converter.DitherWithRotationAsync(bitmapDecoder, diffusion, width, bothScale, rotation).AsAsyncAction();
            this.WriteBitmapFromConverter(commandsList, converter, position, absolutePosition, true);
        }

        /// <summary>
        /// Surrounds the image with alignment commands: the requested alignment before it, then an
        /// uncompressed raster at position 0 with no absolute positioning, then Left alignment
        /// after it.
        /// </summary>
        public async override System.Threading.Tasks.Task WriteBitmapWithAlignment(System.Collections.Generic.List<byte> commandsList, Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ZaldaNo.ImageRotation rotation, ZaldaNo.AlignmentPosition position)
        {
            ZaldaNo.ImageDitherer converter = new ZaldaNo.ImageDitherer();
            await converter.DitherWithRotationAsync(bitmapDecoder, diffusion, width, bothScale, rotation).AsAsyncAction();
            ZaldaNo.AlignmentCommands.SetAlignmentExtended(commandsList, position);
            this.WriteBitmapFromConverter(commandsList, converter, 0, false, false);
            // Always restores Left, not the alignment that was in force before the call, because
            // the builder keeps no record of it. Text appended after an image is therefore
            // left-aligned even if an earlier command asked for centre or right.
            ZaldaNo.AlignmentCommands.SetAlignmentExtended(commandsList, ZaldaNo.AlignmentPosition.Left);
        }

        /// <summary>
        /// Every AppendBitmapAsync overload goes through WriteBitmapWithAlignment with Left
        /// alignment. Overloads without a rotation use Normal, and overloads without a width pass
        /// width 0 with bothScale true.
        /// </summary>
        public override Windows.Foundation.IAsyncAction AppendBitmapAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ZaldaNo.ImageRotation rotation)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, ZaldaNo.AlignmentPosition.Left).AsAsyncAction();
        }

        public override Windows.Foundation.IAsyncAction AppendBitmapAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, ZaldaNo.ImageRotation rotation)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, rotation, ZaldaNo.AlignmentPosition.Left).AsAsyncAction();
        }

        public override Windows.Foundation.IAsyncAction AppendBitmapAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, ZaldaNo.ImageRotation.Normal, ZaldaNo.AlignmentPosition.Left).AsAsyncAction();
        }

        /// <summary>
        /// Shortest form: width 0, bothScale true, rotation Normal and Left alignment, with only
        /// the diffusion choice left to the caller.
        /// </summary>
        public override Windows.Foundation.IAsyncAction AppendBitmapAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, ZaldaNo.ImageRotation.Normal, ZaldaNo.AlignmentPosition.Left).AsAsyncAction();
        }

        /// <summary>
        /// These overloads always pass absolutePosition true, so the given position is written as
        /// an absolute horizontal position. Missing width and rotation get the same defaults as
        /// AppendBitmapAsync: 0, true and Normal.
        /// </summary>
        public override Windows.Foundation.IAsyncAction AppendBitmapWithAbsolutePositionAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ZaldaNo.ImageRotation rotation, int position)
        {
            return this.WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, position, true).AsAsyncAction();
        }

        public override Windows.Foundation.IAsyncAction AppendBitmapWithAbsolutePositionAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, ZaldaNo.ImageRotation rotation, int position)
        {
            return this.WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, 0, true, rotation, position, true).AsAsyncAction();
        }

        public override Windows.Foundation.IAsyncAction AppendBitmapWithAbsolutePositionAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, int position)
        {
            return this.WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, width, bothScale, ZaldaNo.ImageRotation.Normal, position, true).AsAsyncAction();
        }

        public override Windows.Foundation.IAsyncAction AppendBitmapWithAbsolutePositionAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, int position)
        {
            return this.WriteBitmapWithAbsolutePosition(Commands, bitmapDecoder, diffusion, 0, true, ZaldaNo.ImageRotation.Normal, position, true).AsAsyncAction();
        }

        /// <summary>
        /// The caller's alignment is used for the image only; WriteBitmapWithAlignment still resets
        /// alignment to Left afterwards.
        /// </summary>
        public override Windows.Foundation.IAsyncAction AppendBitmapWithAlignmentAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ZaldaNo.ImageRotation rotation, ZaldaNo.AlignmentPosition position)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, rotation, position).AsAsyncAction();
        }

        public override Windows.Foundation.IAsyncAction AppendBitmapWithAlignmentAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, ZaldaNo.ImageRotation rotation, ZaldaNo.AlignmentPosition position)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, rotation, position).AsAsyncAction();
        }

        public override Windows.Foundation.IAsyncAction AppendBitmapWithAlignmentAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ZaldaNo.AlignmentPosition position)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, width, bothScale, ZaldaNo.ImageRotation.Normal, position).AsAsyncAction();
        }

        public override Windows.Foundation.IAsyncAction AppendBitmapWithAlignmentAsync(Windows.Graphics.Imaging.BitmapDecoder bitmapDecoder, bool diffusion, ZaldaNo.AlignmentPosition position)
        {
            return this.WriteBitmapWithAlignment(Commands, bitmapDecoder, diffusion, 0, true, ZaldaNo.ImageRotation.Normal, position).AsAsyncAction();
        }

        public override void WriteBlackMark(System.Collections.Generic.List<byte> commandsList, ZaldaNo.BlackMarkType type)
        {
            ZaldaNo.PrinterCommands.AppendPrintMode(commandsList, type);
        }

        public override void AppendBlackMark(ZaldaNo.BlackMarkType type)
        {
            this.WriteBlackMark(Commands, type);
        }

        /// <summary>
        /// Writes the print-region and rotation bytes, then sets pageMode. Bitmaps written after
        /// this call use the page-mode raster encoding until EndPageMode or an initialization
        /// clears the flag.
        /// </summary>
        public override void WriteBeginPageMode(System.Collections.Generic.List<byte> commandsList, ZaldaNo.PrintRegion printRegion, ZaldaNo.ImageRotation rotation)
        {
            ZaldaNo.PrintRegionCommands.SetRotatedPrintRegion(commandsList, printRegion, rotation);
            pageMode = true;
        }

        public override void BeginPageMode(ZaldaNo.PrintRegion printRegion, ZaldaNo.ImageRotation rotation)
        {
            this.WriteBeginPageMode(Commands, printRegion, rotation);
        }

        /// <summary>
        /// Writes the reset sequence and clears pageMode, so later bitmaps go back to the
        /// non-page-mode raster encoding.
        /// </summary>
        public override void WriteEndPageMode(System.Collections.Generic.List<byte> commandsList)
        {
            ZaldaNo.ClearCommands.ResetPrinterSettings(commandsList);
            pageMode = false;
        }

        public override void EndPageMode()
        {
            this.WriteEndPageMode(Commands);
        }

        public override void WritePageModeVerticalAbsolutePosition(System.Collections.Generic.List<byte> commandsList, int position)
        {
            ZaldaNo.PositionCommands.SetHorizontalPosition(commandsList, position);
        }

        public override void AppendPageModeVerticalAbsolutePosition(int position)
        {
            this.WritePageModeVerticalAbsolutePosition(Commands, position);
        }

        public override void WritePageModeRotation(System.Collections.Generic.List<byte> commandsList, ZaldaNo.ImageRotation rotation)
        {
            ZaldaNo.RotationCommands.SetRotation(commandsList, rotation);
        }

        public override void AppendPageModeRotation(ZaldaNo.ImageRotation rotation)
        {
            WritePageModeRotation(Commands, rotation);
        }

        /// <summary>
        /// TopMarginCommands clamps the margin to 0..255 instead of rejecting out-of-range values.
        /// For example, 300 is sent as 255 and -1 as 0.
        /// </summary>
        public override void WriteTopMargin(System.Collections.Generic.List<byte> commandsList, int margin)
        {
            ZaldaNo.TopMarginCommands.AppendTopMarginBytes(commandsList, margin);
        }

        public override void AppendTopMargin(int margin)
        {
            WriteTopMargin(Commands, margin);
        }

        public override void WritePrintableArea(System.Collections.Generic.List<byte> commandsList, ZaldaNo.PrintableArea type)
        {
            ZaldaNo.TypeCommands.SendSelection(commandsList, type);
        }

        public override void AppendPrintableArea(ZaldaNo.PrintableArea margin)
        {
            this.WritePrintableArea(Commands, margin);
        }

        /// <summary>
        /// This method and the three after it write straight into Commands through their helpers
        /// and have no Write method that takes a caller's list. Overriding a Write method therefore
        /// does not affect them. An empty params call still reaches SelectCjkFonts, with a
        /// zero-length array.
        /// </summary>
        public override void AppendCjkUnifiedIdeographFont(params ZaldaNo.CjkFont[] fonts)
        {
            ZaldaNo.CjkFontCommands.SelectCjkFonts(Commands, fonts);
        }

        public override void AppendHoldPrint(ZaldaNo.HoldPrintType type)
        {
            ZaldaNo.HoldPrintCommands.WriteHoldPrintCancel(Commands, type);
        }

        public override void AppendPaperPresentStatus(ZaldaNo.PaperPresentStatus type)
        {
            ZaldaNo.StatusCommands.SendStatus(Commands, type);
        }

        public override void AppendLabel(ZaldaNo.LabelType type)
        {
            ZaldaNo.ValidationCommands.SetValidation(Commands, type);
        }
    }
}
