/*
 * Pins down the exact bytes that QuaveNia command builders emit for each Emulation: document
 * start, cut, alignment, peripheral pulse, one- and two-dimensional barcodes, bitmaps and page
 * mode. GetCommands returns the bytes appended since its previous call and leaves CommandBuffer
 * empty, as the first test checks. EachEmulationWritesItsOwnCommands relies on this to slice one
 * builder's output step by step. Bitmaps are drawn with SkiaSharp, encoded as PNG and decoded by
 * BitmapDecoder. StarGraphic output is also walked as raster rows, checking structure where exact
 * bytes would be too long.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading.Tasks;
using SkiaSharp;
using Windows.Graphics.Imaging;
using ZaldaNo;
using Xunit;

namespace ZaldaNo.Tests
{
	public class CommandBuilderTests
	{
		/// <summary>
		/// For example, "0A-1B" gives { 0x0A, 0x1B }. The empty-string case returns no bytes,
		/// because splitting "" yields one empty token that Convert.ToByte would fail on.
		/// </summary>
		static byte[] Hex(string hex) => hex.Length == 0 ? new byte[0] : hex.Split('-').Select(h => Convert.ToByte(h, 16)).ToArray();

		static byte[] Bytes(string text) => Encoding.ASCII.GetBytes(text);

		/// <summary>A PNG of the given size, white with a black rectangle at the top left.</summary>
		static async Task<BitmapDecoder> Image(int width, int height, int blackWidth, int blackHeight)
		{
			var bitmap = new SKBitmap(width, height);
			using (var canvas = new SKCanvas(bitmap))
			{
				canvas.Clear(SKColors.White);
				// The black rectangle always starts at the top-left pixel, so the dark columns are
				// the leftmost blackWidth ones.
				canvas.DrawRect(0, 0, blackWidth, blackHeight, new SKPaint { Color = SKColors.Black });
			}
			var png = new MemoryStream();
			bitmap.Encode(png, SKEncodedImageFormat.Png, 100);
			// Encode leaves the stream at its end, so it is rewound before BitmapDecoder reads it.
			png.Position = 0;
			return await BitmapDecoder.CreateAsync(png);
		}

		[Fact]
		public void StarLineReceiptIsTextThenCut()
		{
			var builder = QuaveNia.CreateCommandBuilder(Emulation.StarLine);

			builder.AppendData(Bytes("Hello").AsBuffer());
			builder.AppendCutPaper(CommandAction.PartialCutWithFeed);

			// The cut's own bytes start with 0x0A, which appears directly after the text.
			Assert.Equal(Bytes("Hello").Concat(Hex("0A-1B-64-33")), builder.GetCommands().ToArray());
			Assert.Equal(0u, builder.CommandBuffer.Length);
		}

		[Theory]
		[InlineData(Emulation.None, "1B-40", "0A-1B-64-33", "1B-1D-61-31", "1B-07-14-14-07")]
		[InlineData(Emulation.StarPRNT, "1B-40", "0A-1B-64-33", "1B-1D-61-31", "1B-07-14-14-07")]
		[InlineData(Emulation.StarPRNTL, "1B-40", "0A-1B-64-33", "1B-1D-61-31", "1B-07-14-14-07")]
		[InlineData(Emulation.StarDotImpact, "1B-40", "0A-1B-64-33", "1B-1D-61-31", "1B-07-14-14-07")]
		[InlineData(Emulation.StarGraphic, "1B-2A-72-41-1B-2A-72-50-30-00-1B-2A-72-45-31-00", "1B-2A-72-65-31-33-00-1B-0C-19-1B-2A-72-46-31-33-00-1B-0C-00", "", "1B-07-14-14-07")]
		[InlineData(Emulation.EscPos, "1B-40-1D-50-B4-B4-1C-43-31", "0A-1D-56-42-00", "1B-61-31", "1B-70-30-64-64")]
		[InlineData(Emulation.EscPosMobile, "1B-40", "0A-0A-0A-0A-1B-7A-1B-79", "1B-61-31", "")]
		public void EachEmulationWritesItsOwnCommands(Emulation emulation, string begin, string cut, string center, string drawer)
		{
			var builder = QuaveNia.CreateCommandBuilder(emulation);

			builder.BeginDocument();
			var beginBytes = builder.GetCommands().ToArray();
			builder.AppendCutPaper(CommandAction.PartialCutWithFeed);
			var cutBytes = builder.GetCommands().ToArray();
			builder.AppendAlignment(AlignmentPosition.Center);
			var centerBytes = builder.GetCommands().ToArray();
			// No GetCommands call follows this step, so the final GetCommands returns only the
			// peripheral bytes. An empty expected string, as for StarGraphic alignment or the
			// EscPosMobile drawer, means that emulation emits nothing for that step.
			builder.AppendPeripheral(PeripheralChannel.No1, 200);

			Assert.Equal(Hex(begin), beginBytes);
			Assert.Equal(Hex(cut), cutBytes);
			Assert.Equal(Hex(center), centerBytes);
			Assert.Equal(Hex(drawer), builder.GetCommands().ToArray());
		}

		[Theory]
		[InlineData(Emulation.StarLine, "1B-62-34-32-31-28-31-32-33-34-35-1E")]
		[InlineData(Emulation.EscPos, "1D-48-02-1D-68-28-1D-77-02-1D-6B-45-05-31-32-33-34-35")]
		[InlineData(Emulation.EscPosMobile, "1D-48-01-1D-68-28-1D-77-02-1D-6B-45-05-31-32-33-34-35-0A")]
		[InlineData(Emulation.StarDotImpact, "")]
		public void Code39BarcodeCommands(Emulation emulation, string expected)
		{
			var builder = QuaveNia.CreateCommandBuilder(emulation);

			// Height 40 with the text flag set. StarDotImpact is expected to emit nothing for this
			// barcode at all.
			builder.AppendBarcodeData(Bytes("12345").AsBuffer(), BarcodeSymbology.Code39, BarcodeWidth.Mode1, 40, true);

			Assert.Equal(Hex(expected), builder.GetCommands().ToArray());
		}

		[Fact]
		public void StarGraphicDrawsCode39BarsAndItsTextLine()
		{
			var builder = QuaveNia.CreateCommandBuilder(Emulation.StarGraphic);

			builder.AppendBarcodeData(Bytes("12345").AsBuffer(), BarcodeSymbology.Code39, BarcodeWidth.Mode1, 40, true);
			var output = builder.GetCommands().ToArray();

			// "*12345*": 7 characters of 3 wide (6 dots) and 6 narrow (2 dots) elements, 6 gaps: 222 dots, 28 bytes a row.
			var row = output.Take(31).ToArray();
			// Each row is 'b' (0x62), then nL 0x1C and nH 0x00, which is the 28 data bytes, so 3 +
			// 28 = 31 bytes per row.
			Assert.Equal(Hex("62-1C-00-C0-CF-CF-CC"), row.Take(7));
			// All 40 rows, one per dot of the requested height, must equal the first row.
			Assert.All(Enumerable.Range(0, 40), i => Assert.Equal(row, output.Skip(i * 31).Take(31)));
			Assert.Equal(Hex("1B-2A-72-59-32-00"), output.Skip(40 * 31).Take(6));
			var text = output.Skip(40 * 31 + 6).Take(24 * 31).ToArray();
			// The 24 text rows only need to hold some byte other than header values, which shows
			// that the text was drawn.
			Assert.Contains(text, b => b != 0x62 && b != 0x1C && b != 0x00);
			// Skip with no Take compares the whole remainder, so this feed must be the last six
			// bytes of the output.
			Assert.Equal(Hex("1B-2A-72-59-38-00"), output.Skip(40 * 31 + 6 + 24 * 31));
		}

		[Theory]
		[InlineData(BarcodeSymbology.UPCA, "01234567890")]
		[InlineData(BarcodeSymbology.JAN13, "490123456789")]
		[InlineData(BarcodeSymbology.Code128, "{B12ab")]
		[InlineData(BarcodeSymbology.NW7, "A123A")]
		[InlineData(BarcodeSymbology.NW7, "A1 3A")]
		[InlineData(BarcodeSymbology.ITF, "A2")]
		public void StarGraphicStopsAtHiddenBarPatterns(BarcodeSymbology symbology, string data)
		{
			var builder = QuaveNia.CreateCommandBuilder(Emulation.StarGraphic);

			// Their bar patterns are masked literals or hidden tables, which are not decoded; data outside the symbology gives no barcode either.
			builder.AppendBarcodeData(Bytes(data).AsBuffer(), symbology, BarcodeWidth.Mode2, 40, true);

			// Length 0 shows that a refused barcode leaves no partial header or rows behind.
			Assert.Equal(0u, builder.GetCommands().Length);
		}

		[Fact]
		public void LegacyCode128KeepsTheCharacterAfterAShift()
		{
			var builder = QuaveNia.CreateCommandBuilder(Emulation.StarLine);

			builder.AppendBarcodeData(Bytes("{BAB{Sab").AsBuffer(), BarcodeSymbology.Code128, BarcodeWidth.Mode1, 40, false);

			// The two-character escapes "{B" and "{S" are dropped, while every data character,
			// including the one after the shift, is kept, so "{BAB{Sab" becomes "ABab".
			Assert.Equal(Hex("1B-62-36-31-31-28").Concat(Bytes("ABab")).Concat(Hex("1E")), builder.GetCommands().ToArray());
		}

		[Theory]
		[InlineData(Emulation.StarPRNT, "1B-1D-79-53-30-32-1B-1D-79-53-31-30-1B-1D-79-53-32-04-1B-1D-79-44-31-00-02-00-48-69-1B-1D-79-50")]
		[InlineData(Emulation.EscPos, "1D-28-6B-04-00-31-41-32-00-1D-28-6B-03-00-31-45-30-1D-28-6B-03-00-31-43-04-1D-28-6B-05-00-31-50-30-48-69-1D-28-6B-03-00-31-51-30")]
		[InlineData(Emulation.EscPosMobile, "1D-5A-02-1B-5A-00-4C-04-02-00-48-69-0A")]
		public void QrCodeCommands(Emulation emulation, string expected)
		{
			var builder = QuaveNia.CreateCommandBuilder(emulation);

			builder.AppendQrCodeData(Bytes("Hi").AsBuffer(), QrCodeModel.No2, QrCodeLevel.L, 4);

			// In the EscPos row, the 05 00 of the store step counts its three parameter bytes plus
			// the two data bytes 48 69.
			Assert.Equal(Hex(expected), builder.GetCommands().ToArray());
		}

		[Theory]
		[InlineData(Emulation.StarPRNT, "1B-1D-78-53-30-01-00-03-1B-1D-78-53-31-02-1B-1D-78-53-32-02-1B-1D-78-53-33-03-1B-1D-78-44-02-00-48-69-1B-1D-78-50")]
		[InlineData(Emulation.EscPos, "1D-28-6B-03-00-30-41-03-1D-28-6B-03-00-30-42-00-1D-28-6B-03-00-30-43-02-1D-28-6B-03-00-30-44-03-1D-28-6B-04-00-30-45-30-32-1D-28-6B-05-00-30-50-30-48-69-1D-28-6B-03-00-30-51-30")]
		public void Pdf417Commands(Emulation emulation, string expected)
		{
			var builder = QuaveNia.CreateCommandBuilder(emulation);

			builder.AppendPdf417Data(Bytes("Hi").AsBuffer(), 0, 3, Pdf417Level.ECC2, 2, 3);

			Assert.Equal(Hex(expected), builder.GetCommands().ToArray());
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void StarGraphicRastersTwoDimensionalCodes(bool qr)
		{
			var builder = QuaveNia.CreateCommandBuilder(Emulation.StarGraphic);

			if (qr)
			{
				builder.AppendQrCodeData(Bytes("Hi").AsBuffer(), QrCodeModel.No2, QrCodeLevel.L, 4);
			}
			else
			{
				builder.AppendPdf417Data(Bytes("Hi").AsBuffer(), 0, 3, Pdf417Level.ECC2, 2, 3);
			}
			var output = builder.GetCommands().ToArray();

			// Raster rows 'b' nL nH data, each carrying the bytes its header states, or ESC * r Y skips.
			int index = 0;
			while (index < output.Length)
			{
				if (output[index] == 0x1B)
				{
					Assert.Equal(Hex("1B-2A-72-59"), output.Skip(index).Take(4));
					index += 8;
					continue;
				}
				Assert.Equal((byte)'b', output[index]);
				// For example, nL 0x1C and nH 0x00 give 3 + 28 = 31 bytes.
				int rowLength = 3 + output[index + 1] + output[index + 2] * 256;
				if (qr)
				{
					// Compressed rows end at their last dark byte.
					Assert.NotEqual(0, output[index + rowLength - 1]);
				}
				index += rowLength;
			}
			// Landing exactly on the end shows that the rows and feeds fill the output with no
			// partial record left over.
			Assert.Equal(output.Length, index);
		}

		[Fact]
		public void StarGraphicPdf417CutAtThePaperEdgeKeepsItsColumns()
		{
			var full = QuaveNia.CreateCommandBuilder(Emulation.StarGraphic);
			full.AppendPdf417Data(Bytes("Hi").AsBuffer(), 0, 3, Pdf417Level.ECC2, 2, 3);
			var cut = QuaveNia.CreateCommandBuilder(Emulation.StarGraphic);
			cut.AppendPdf417DataWithAbsolutePosition(Bytes("Hi").AsBuffer(), 0, 3, Pdf417Level.ECC2, 2, 3, 1000);

			// At 1000 dots only 24 dots fit: each row is 125 offset bytes, then the first 3 bytes of the full row.
			var fullRows = RasterRows(full.GetCommands().ToArray());
			var cutRows = RasterRows(cut.GetCommands().ToArray());
			Assert.Equal(fullRows.Length, cutRows.Length);
			// Skip(3) drops the header of a full row, and Skip(128) drops the cut row's 3 header
			// bytes plus 1000 / 8 = 125 offset bytes.
			Assert.All(Enumerable.Range(0, fullRows.Length), i => Assert.Equal(fullRows[i].Skip(3).Take(3), cutRows[i].Skip(128).Take(3)));
		}

		/// <summary>The 'b' nL nH rows of a StarGraphic raster, skipping ESC * r Y feeds.</summary>
		static byte[][] RasterRows(byte[] output)
		{
			var rows = new System.Collections.Generic.List<byte[]>();
			for (int index = 0; index < output.Length; )
			{
				// Any record starting with 0x1B is taken as an 8-byte feed. Otherwise the header
				// length is used, and only records starting with 'b' are collected.
				int length = output[index] == 0x1B ? 8 : 3 + output[index + 1] + output[index + 2] * 256;
				if (output[index] == (byte)'b')
				{
					rows.Add(output.Skip(index).Take(length).ToArray());
				}
				index += length;
			}
			return rows.ToArray();
		}

		[Theory]
		[InlineData(Emulation.StarPRNT, "1B-1D-61-30-1B-1D-53-01-02-00-04-00-00-FF-00-FF-00-FF-00-FF-00-1B-1D-61-30")]
		[InlineData(Emulation.EscPos, "1B-61-30-1D-76-30-00-02-00-04-00-FF-00-FF-00-FF-00-FF-00-1B-61-30")]
		[InlineData(Emulation.StarGraphic, "62-02-00-FF-00-62-02-00-FF-00-62-02-00-FF-00-62-02-00-FF-00")]
		[InlineData(Emulation.StarDotImpact, "1B-1D-61-30-1B-4B-10-00-F0-F0-F0-F0-F0-F0-F0-F0-00-00-00-00-00-00-00-00-1B-4A-04-1B-1D-61-30")]
		public async Task BitmapIsRasterised(Emulation emulation, string expected)
		{
			var builder = QuaveNia.CreateCommandBuilder(emulation);

			await builder.AppendBitmapAsync(await Image(16, 4, 8, 4), false);

			// With the left 8 of 16 columns black, StarGraphic rows read FF 00. StarDotImpact
			// instead sends 16 (0x10) column bytes, with the dark columns as F0 because the image
			// is only four dots tall.
			Assert.Equal(Hex(expected), builder.GetCommands().ToArray());
		}

		[Fact]
		public async Task StarGraphicBitmapAtPositionCountsItsOffsetInBytes()
		{
			var builder = QuaveNia.CreateCommandBuilder(Emulation.StarGraphic);

			// The image is fully black, so the single row's two data bytes are FF FF.
			await builder.AppendBitmapWithAbsolutePositionAsync(await Image(16, 1, 16, 1), false, 40);

			// 40 dots are 5 offset bytes, then the 2 bytes of the row.
			Assert.Equal(Hex("62-07-00-00-00-00-00-00-FF-FF"), builder.GetCommands().ToArray());
		}

		[Theory]
		[InlineData(ImageRotation.Right90, false, "1B-1D-61-30-1B-1D-53-01-01-00-08-00-00-FF-FF-FF-FF-FF-FF-FF-FF-1B-49-08-1B-1D-61-30")]
		[InlineData(ImageRotation.Left90, true, "1B-1D-61-30-1B-49-08-1B-1D-53-01-01-00-08-00-00-FF-FF-FF-FF-FF-FF-FF-FF-1B-1D-61-30")]
		[InlineData(ImageRotation.Rotate180, false, "1B-1D-61-30-1B-1D-53-01-01-00-04-00-00-0F-0F-0F-0F-1B-1D-61-30")]
		public async Task RotatedBitmapIsScaledThenTurned(ImageRotation rotation, bool diffusion, string expected)
		{
			var builder = QuaveNia.CreateCommandBuilder(Emulation.StarPRNT);

			// 16x4 with the left half black, scaled to 16x8 (8x4 for a half turn), then turned.
			await builder.AppendBitmapAsync(await Image(16, 4, 8, 4), diffusion, 8, false, rotation);

			// In the half-turn row, each 8-dot row reads 0F because the dark left half ends up on
			// the right.
			Assert.Equal(Hex(expected), builder.GetCommands().ToArray());
		}

		[Fact]
		public async Task StarPrntLBitmapStopsBeforeBlankRows()
		{
			var builder = QuaveNia.CreateCommandBuilder(Emulation.StarPRNTL);

			await builder.AppendBitmapAsync(await Image(16, 12, 8, 4), false);

			// Four dark rows as the header says, then the eight blank rows as a feed.
			Assert.Equal(Hex("1B-1D-61-30-1B-1D-53-01-02-00-04-00-00-FF-00-FF-00-FF-00-FF-00-1B-49-08-1B-1D-61-30"), builder.GetCommands().ToArray());
		}

		[Fact]
		public async Task EscPosPageModeBitmapFeedsItsTrailingBlankRows()
		{
			var builder = QuaveNia.CreateCommandBuilder(Emulation.EscPos);
			builder.BeginPageMode(new PageModePrintRegion(0, 0, 100, 100), ImageRotation.Normal);
			// The page-mode setup bytes are taken off here, so the next GetCommands holds only the
			// bitmap.
			builder.GetCommands();

			await builder.AppendBitmapAsync(await Image(16, 48, 8, 4), false);

			// One 24-dot stripe (ESC * 33), its feed, then the blank second stripe fed the same way.
			var output = builder.GetCommands().ToArray();
			// ESC * 33 with 10 00 sends 16 columns of three bytes each. The first column is F0 00
			// 00: four dark dots at the top of the 24-dot stripe.
			Assert.Equal(Hex("1B-61-30-1B-2A-21-10-00-F0-00-00"), output.Take(11));
			// 48 rows make two 24-dot stripes, so two feeds of 0x18 (24) come before the closing
			// alignment bytes.
			Assert.Equal(Hex("1B-4A-18-1B-4A-18-1B-61-30"), output.Skip(output.Length - 9));
		}

		[Theory]
		[InlineData(Emulation.EscPos, 8, "C0-00-00")]
		[InlineData(Emulation.EscPosMobile, 20, "81-FF-FA-00-FA-00-CB-00-81-FF-FA-00-FA-00-CB-00")]
		public async Task BitmapWiderThan1024DotsKeepsItsRows(Emulation emulation, int skip, string expected)
		{
			var builder = QuaveNia.CreateCommandBuilder(emulation);
			if (emulation == Emulation.EscPos)
			{
				builder.BeginPageMode(new PageModePrintRegion(0, 0, 100, 100), ImageRotation.Normal);
				// As in the previous test, EscPos is put into page mode and its setup bytes are
				// discarded first.
				builder.GetCommands();
			}

			// 1040x2 with the first 8 columns black, cut at 1024: both rows start dark (24-dot column bytes; run-length rows).
			await builder.AppendBitmapAsync(await Image(1040, 2, 8, 2), false);

			// Only a window after each emulation's own leading bytes is compared, since the
			// surrounding bytes are not pinned here.
			Assert.Equal(Hex(expected), builder.GetCommands().ToArray().Skip(skip).Take(Hex(expected).Length));
		}

		[Theory]
		[InlineData(Emulation.StarPRNT, "1B-1D-50-30-1B-1D-50-32-30-1B-1D-50-33-0A-00-14-00-2C-01-90-01-1B-1D-50-34-32-00-1B-1D-50-37")]
		[InlineData(Emulation.EscPos, "1B-4C-1B-54-30-1B-57-0A-00-14-00-2C-01-90-01-1D-24-32-00-0C")]
		[InlineData(Emulation.StarDotImpact, "")]
		public void PageModeRegionPositionAndEnd(Emulation emulation, string expected)
		{
			var builder = QuaveNia.CreateCommandBuilder(emulation);

			builder.BeginPageMode(new PageModePrintRegion(10, 20, 300, 400), ImageRotation.Normal);
			builder.AppendPageModeVerticalAbsolutePosition(50);
			builder.EndPageMode();

			// In both rows the region appears little-endian: 10 = 0A 00, 20 = 14 00, 300 = 2C 01,
			// 400 = 90 01, and the position 50 = 32 00. StarDotImpact emits nothing for page mode.
			Assert.Equal(Hex(expected), builder.GetCommands().ToArray());
		}
	}
}
