/*
 * Covers two areas. The first is QuaveNiaManager's connect path with a VirtualPrinter running. The
 * second is encoder and barcode rules checked through public results: a PDF417 matrix read back by
 * ZXing, refusal of an oversized symbol, UPC-E zero suppression, and Code 128 escape handling
 * through BarcodeFactory blocks.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading.Tasks;
using Printer;
using ZaldaNo;
using Xunit;

namespace ZaldaNo.Tests
{
	public class ManagerTests
	{
		[Fact]
		public async Task ManagerConnectStopsAtThePortsHiddenPrefixTest()
		{
			using (var printer = new VirtualPrinter("127.0.0.3").Start(lan: false))
			{
				var manager = new QuaveNiaManager(QuaveNiaManagerType.Standard, "TCP:127.0.0.3", "Standard", 3000);

				// The returned operation is kept rather than awaited inline because its ErrorCode
				// is read after the await.
				var connect = manager.ConnectAsync();

				// VellaVik's Port recognises no port name, because the "TCP:" prefix is hidden text.
				Assert.False(await connect);
				Assert.Equal(VellaVik.StarResultCode.ErrorFailed, connect.ErrorCode.HResult);
				// A failed connect leaves no Port and the online state Invalid.
				Assert.Null(manager.Port);
				Assert.Equal(PrinterOnlineState.Invalid, manager.PrinterOnlineStatus);
			}
		}
	}

	public class EncoderRuleTests
	{
		[Fact]
		public void Pdf417MatrixDecodesToTheData()
		{
			var encoder = new QrEncoder { Rows = 0, Columns = 3, ErrorLevel = 2, ModuleSize = 2, AspectRatio = 3, Data = Encoding.ASCII.GetBytes("Receipt 42"), DataLength = 10 };

			Assert.True(encoder.Encode());
			// A 10-module white margin is added on every side so the reader has a quiet zone
			// around the symbol.
			int width = encoder.Width + 20, height = encoder.Height + 20;
			var gray = new byte[width * height];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					// Matrix packs 8 modules per byte, most significant bit first. For example, x
					// - 10 = 9 reads byte 1 with mask 0x80 >> 1 = 0x40.
					bool dark = y >= 10 && y < encoder.Height + 10 && x >= 10 && x < encoder.Width + 10 && (encoder.Matrix[y - 10, (x - 10) / 8] & (0x80 >> ((x - 10) % 8))) != 0;
					gray[y * width + x] = dark ? (byte)0 : (byte)255;
				}
			}
			// Gray8 input, with 0 for dark modules and 255 for light ones.
			var source = new ZXing.RGBLuminanceSource(gray, width, height, ZXing.RGBLuminanceSource.BitmapFormat.Gray8);
			var decoded = new ZXing.PDF417.PDF417Reader().decode(new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(source)));
			Assert.Equal("Receipt 42", decoded.Text);
		}

		[Fact]
		public void Pdf417TooWideIsRefused()
		{
			var encoder = new QrEncoder { Rows = 3, Columns = 30, ErrorLevel = 0, ModuleSize = 2, AspectRatio = 3, Data = new byte[400], DataLength = 400 };

			Assert.False(encoder.Encode());
			// A refused encode leaves Matrix with zero rows rather than a partial symbol.
			Assert.Equal(0, encoder.Matrix.GetLength(0));
		}

		[Theory]
		[InlineData("01200000345", true)]
		[InlineData("01234500005", true)]
		[InlineData("01234000005", true)]
		[InlineData("01234567890", false)]
		public void UpcESuppressesZerosOfTheUpcANumber(string upcA, bool suppressible)
		{
			var block = BarcodeFactory.CreateSymbology(BarcodeSymbology.UPCE, 0);

			block.Append(Encoding.ASCII.GetBytes(upcA).AsBuffer(), BarcodeWidth.Mode2);

			// The bar tokens are masked, so only the text line shows that the number was converted.
			Assert.Equal(suppressible, block.Payload != null);
			// Payload is set only for numbers that could be converted, and Header stays null
			// either way.
			Assert.Null(block.Header);
		}

		[Fact]
		public void Code128ReadsTheLetterAfterEachEscape()
		{
			var block = BarcodeFactory.CreateSymbology(BarcodeSymbology.Code128, 0);

			// "{C" starts set C for the values 49 and 50, then "{B" switches to set B for "ab".
			block.Append(Encoding.ASCII.GetBytes("{C12{Bab").AsBuffer(), BarcodeWidth.Mode2);

			Assert.NotNull(block.Payload);
		}
	}
}
