/*
 * Declares the commands a caller can queue for one printer emulation: text styling and feeds,
 * barcodes, PDF417, QR codes, bitmaps, page mode, sound and peripherals. Most operations come in
 * several shapes. There is an IBuffer form and a form taking a byte array with a separate length.
 * There are also plain, WithAbsolutePosition and WithAlignment forms, which differ only in a
 * trailing placement argument. The bitmap appends return IAsyncAction; every other Append method
 * returns void. CommandBuilderBase implements BeginPageMode explicitly and hands only the region
 * inside the PageModePrintRegion to its own BeginPageMode.
 */
using Windows.Foundation;
using Windows.Graphics.Imaging;
using Windows.Storage.Streams;

namespace ZaldaNo
{
	/// <summary>
	/// Builds the commands for a printer of one emulation. Each Append method adds to the builder's
	/// buffer; GetCommands and CommandBuffer hand the bytes over and empty the buffer.
	/// </summary>
	public interface ICommandBuilder
	{
		/// <summary>Gets the commands built so far and empties the buffer, as GetCommands does.</summary>
		IBuffer CommandBuffer { get; }

		/// <summary>
		/// Both this and CommandBuffer empty the buffer, so reading one right after the other gives
		/// the second read only what was appended in between.
		/// </summary>
		IBuffer GetCommands();
		void BeginDocument();
		void EndDocument();
		void AppendInitialization(InitializationMode type);
		/// <summary>
		/// The byte-array forms take the array plus a separate length instead of an IBuffer.
		/// AppendRawBytes has the same parameters as AppendBytes, just as AppendRawByte and
		/// AppendRawData mirror AppendByte and AppendData.
		/// </summary>
		void AppendBytes(byte[] bytes, int length);
		void AppendRawBytes(byte[] bytes, int length);
		void AppendFontStyle(FontStyle type);
		void AppendCodePage(CodePage type);
		void AppendInternational(InternationalType type);
		void AppendLineFeed();
		/// <summary>
		/// Overload that takes a count of lines, where the parameterless form takes none.
		/// </summary>
		void AppendLineFeed(int line);
		void AppendUnitFeed(int unit);
		void AppendCharacterSpace(int space);
		void AppendLineSpace(int lineSpace);
		void AppendEmphasis(bool emphasis);
		void AppendInvert(bool invert);
		/// <summary>
		/// Sets width and height together; AppendMultipleWidth and AppendMultipleHeight further
		/// down set one at a time.
		/// </summary>
		void AppendMultiple(int width, int height);
		void AppendUnderLine(bool underLine);
		void AppendLogo(LogoSize size, int number);
		void AppendAbsolutePosition(int position);
		void AppendAlignment(AlignmentPosition position);
		/// <summary>
		/// Takes every tab stop in one array instead of one call per stop.
		/// </summary>
		void AppendHorizontalTabPosition(int[] positions);
		void AppendCutPaper(CommandAction action);
		void AppendPeripheral(PeripheralChannel channel, int time);
		void AppendSound(SoundChannel channel, int repeat, int driveTime, int delayTime);
		/// <summary>
		/// The barcode family takes a symbology, a width, an int height and an hri flag. The
		/// absolute-position and alignment forms add only the trailing placement argument, and the
		/// Bytes forms swap the IBuffer for an array and a length.
		/// </summary>
		void AppendBarcodeData(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri);
		void AppendBarcodeDataWithAbsolutePosition(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri, int position);
		/// <summary>
		/// PDF417 takes line and column counts, a level, a module size and an aspect value; the QR
		/// appends below take a model, a level and a cell size instead.
		/// </summary>
		void AppendPdf417Data(IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect);
		void AppendPdf417DataWithAbsolutePosition(IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect, int position);
		void AppendQrCodeData(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell);
		void AppendQrCodeDataWithAbsolutePosition(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell, int position);
		/// <summary>
		/// The twelve bitmap overloads fall into three families of four. Each family has four
		/// shapes: width with bothScale and rotation, rotation alone, width with bothScale, and
		/// neither. They are asynchronous because a BitmapDecoder hands out its pixels only through
		/// asynchronous reads.
		/// </summary>
		IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation);
		IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation);
		IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale);
		IAsyncAction AppendBitmapAsync(BitmapDecoder bitmapDecoder, bool diffusion);
		/// <summary>
		/// The absolute-position family uses the same four shapes with an int position last.
		/// </summary>
		IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, int position);
		IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation, int position);
		IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, int position);
		IAsyncAction AppendBitmapWithAbsolutePositionAsync(BitmapDecoder bitmapDecoder, bool diffusion, int position);
		/// <summary>
		/// The alignment family uses the same four shapes with an AlignmentPosition last.
		/// </summary>
		IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, ImageRotation rotation, AlignmentPosition position);
		IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, ImageRotation rotation, AlignmentPosition position);
		IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, uint width, bool bothScale, AlignmentPosition position);
		IAsyncAction AppendBitmapWithAlignmentAsync(BitmapDecoder bitmapDecoder, bool diffusion, AlignmentPosition position);
		void AppendBlackMark(BlackMarkType type);
		/// <summary>
		/// Takes a PageModePrintRegion, but the explicit implementation in CommandBuilderBase uses
		/// only its Region together with the rotation.
		/// </summary>
		void BeginPageMode(PageModePrintRegion printRegion, ImageRotation rotation);
		void EndPageMode();
		void AppendPageModeVerticalAbsolutePosition(int position);
		void AppendPageModeRotation(ImageRotation rotation);
		void AppendTopMargin(int margin);
		void AppendPrintableArea(PrintableArea type);
		/// <summary>
		/// Because of params, callers may list any number of CjkFont values, including none.
		/// </summary>
		void AppendCjkUnifiedIdeographFont(params CjkFont[] fonts);
		void AppendHoldPrint(HoldPrintType type);
		void AppendPaperPresentStatus(PaperPresentStatus type);
		void AppendLabel(LabelType type);
		void AppendByte(byte data);
		void AppendRawByte(byte data);
		void AppendData(IBuffer otherData);
		void AppendRawData(IBuffer otherData);
		/// <summary>
		/// Each Data/Bytes pair here combines content with one setting, and both members of a pair
		/// take the same trailing arguments.
		/// </summary>
		void AppendDataWithLineFeed(IBuffer otherData);
		void AppendBytesWithLineFeed(byte[] bytes, int length);
		void AppendDataWithLineFeed(IBuffer otherData, int line);
		void AppendBytesWithLineFeed(byte[] bytes, int length, int line);
		void AppendDataWithUnitFeed(IBuffer otherData, int unit);
		void AppendBytesWithUnitFeed(byte[] bytes, int length, int unit);
		void AppendDataWithEmphasis(IBuffer otherData);
		void AppendBytesWithEmphasis(byte[] bytes, int length);
		void AppendDataWithInvert(IBuffer otherData);
		void AppendBytesWithInvert(byte[] bytes, int length);
		void AppendDataWithMultiple(IBuffer otherData, int width, int height);
		void AppendBytesWithMultiple(byte[] bytes, int length, int width, int height);
		void AppendMultipleHeight(int height);
		void AppendDataWithMultipleHeight(IBuffer otherData, int height);
		void AppendBytesWithMultipleHeight(byte[] bytes, int length, int height);
		void AppendMultipleWidth(int width);
		void AppendDataWithMultipleWidth(IBuffer otherData, int width);
		void AppendBytesWithMultipleWidth(byte[] bytes, int length, int width);
		void AppendDataWithUnderLine(IBuffer otherData);
		void AppendBytesWithUnderLine(byte[] bytes, int length);
		void AppendDataWithAbsolutePosition(IBuffer otherData, int position);
		void AppendBytesWithAbsolutePosition(byte[] bytes, int length, int position);
		void AppendDataWithAlignment(IBuffer otherData, AlignmentPosition position);
		void AppendBytesWithAlignment(byte[] bytes, int length, AlignmentPosition position);
		/// <summary>
		/// Shorter overloads of AppendPeripheral and AppendSound that leave out the trailing timing
		/// arguments of the fuller forms declared earlier.
		/// </summary>
		void AppendPeripheral(PeripheralChannel channel);
		void AppendSound(SoundChannel channel, int repeat);
		void AppendSound(SoundChannel channel);
		/// <summary>
		/// Each of these mirrors an IBuffer or absolute-position form above with the same symbology
		/// or symbol arguments, swapping in a byte array with a length or an AlignmentPosition.
		/// </summary>
		void AppendBarcodeBytes(byte[] bytes, int length, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri);
		void AppendBarcodeBytesWithAbsolutePosition(byte[] bytes, int length, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri, int position);
		void AppendBarcodeDataWithAlignment(IBuffer otherData, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri, AlignmentPosition position);
		void AppendBarcodeBytesWithAlignment(byte[] bytes, int length, BarcodeSymbology symbology, BarcodeWidth width, int height, bool hri, AlignmentPosition position);
		void AppendPdf417Bytes(byte[] bytes, int length, int line, int column, Pdf417Level level, int module, int aspect);
		void AppendPdf417BytesWithAbsolutePosition(byte[] bytes, int length, int line, int column, Pdf417Level level, int module, int aspect, int position);
		void AppendPdf417DataWithAlignment(IBuffer otherData, int line, int column, Pdf417Level level, int module, int aspect, AlignmentPosition position);
		void AppendPdf417BytesWithAlignment(byte[] bytes, int length, int line, int column, Pdf417Level level, int module, int aspect, AlignmentPosition position);
		void AppendQrCodeBytes(byte[] bytes, int length, QrCodeModel model, QrCodeLevel level, int cell);
		void AppendQrCodeBytesWithAbsolutePosition(byte[] bytes, int length, QrCodeModel model, QrCodeLevel level, int cell, int position);
		void AppendQrCodeDataWithAlignment(IBuffer otherData, QrCodeModel model, QrCodeLevel level, int cell, AlignmentPosition position);
		void AppendQrCodeBytesWithAlignment(byte[] bytes, int length, QrCodeModel model, QrCodeLevel level, int cell, AlignmentPosition position);
	}
}
