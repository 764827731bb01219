/*
 * Calls VellaVik's parsers directly with no printer or connection. It covers firmware replies
 * framed by a header and a terminator, the retry timeout read from a settings string, the status
 * length taken from a header byte, and the timeout values PortConnection accepts.
 */
using System;
using System.Text;
using VellaVik;
using Xunit;

namespace VellaVik.Tests
{
	public class ParsingTests
	{
		static PrinterFirmwareInfo Firmware(string text)
		{
			var reply = new byte[128];
			// "\x1b#*," holds the same bytes as the header passed below (0x1B 0x23 0x2A 0x2C), and
			// "\n\0" holds the terminator 0x0A 0x00. The rest of the 128-byte reply stays zero,
			// like a padded read.
			var bytes = Encoding.ASCII.GetBytes("\x1b#*," + text + "\n\0");
			Array.Copy(bytes, reply, bytes.Length);
			return new PrinterFirmwareInfo().ParseFirmwareInfo(reply, new byte[] { 0x1B, 0x23, 0x2A, 0x2C }, new byte[] { 0x0A, 0x00 });
		}

		/// <summary>
		/// The last two cases expect the LAN or FU suffix to be dropped from the model, while the
		/// version keeps its leading space.
		/// </summary>
		[Theory]
		[InlineData("TSP654IIFirmware: 2.3", "TSP654II", "2.3")]
		[InlineData("Star WebPRNT TSP100III4.0", "TSP100III", "4.0")]
		[InlineData("Star WebPRNT TSP100IIILAN FirmwareVersionUP 1.1", "TSP100III", " FirmwareVersionUP 1.1")]
		[InlineData("Star WebPRNT TSP100IIIFU FirmwareVersionUP 1.1", "TSP100III", " FirmwareVersionUP 1.1")]
		[InlineData("mC-Print3", "mC-Print3", "")]
		public void FirmwareReplySplitsModelAndVersion(string reply, string model, string version)
		{
			var info = Firmware(reply);

			Assert.Equal(model, info.ModelName);
			Assert.Equal(version, info.FirmwareVersion);
		}

		[Fact]
		public void FirmwareReplyWithoutItsHeaderIsAPortError()
		{
			// An all-zero reply has no header, and the test expects the error code to be carried
			// in HResult.
			var error = Assert.Throws<StarPortException>(() => new PrinterFirmwareInfo().ParseFirmwareInfo(new byte[128], new byte[] { 0x1B, 0x23, 0x2A, 0x2C }, new byte[] { 0x0A, 0x00 }));

			Assert.Equal(StarResultCode.ErrorFailed, error.HResult);
		}

		/// <summary>
		/// A value too large (400000) or absent falls back to the port timeout of 100, while text
		/// or a negative number gives -1.
		/// </summary>
		[Theory]
		[InlineData("R5000", 100, 5000)]
		[InlineData("R400000", 100, 100)]
		[InlineData("R", 100, 100)]
		[InlineData("Standard", 100, -1)]
		[InlineData("R-5", 100, -1)]
		public void RetryTimeoutComesFromEachSettingsItem(string settings, int portTimeout, int expected)
		{
			// The item's prefix is hidden text (empty here), so every item is read as the retry item.
			Assert.Equal(expected, ResponseParser.GetRetryTimeoutMilliSeconds(settings, portTimeout));
		}

		[Fact]
		public void EmptySettingsItemFailsTheRetryTimeout()
		{
			Assert.Throws<ArgumentOutOfRangeException>(() => ResponseParser.GetRetryTimeoutMilliSeconds("", 100));
		}

		[Theory]
		[InlineData(0x23, 9)]
		[InlineData(0x2F, 15)]
		[InlineData(0x0F, 7)]
		[InlineData(0x33, 0)]
		[InlineData(0x22, 0)]
		[InlineData(0xA3, 0)]
		public void StatusLengthComesFromTheHeaderByte(byte header, int length)
		{
			Assert.Equal(length, ResponseParser.CalculatedStatusLength(header));
		}

		[Fact]
		public void TimeoutsBelowMinusOneAreRefused()
		{
			Assert.Throws<ArgumentOutOfRangeException>(() => new PortConnection(-2));
			var connection = new PortConnection(-1);
			// Assert.Throws only catches an exception raised during the call itself, so the range
			// check must run before any asynchronous work starts.
			Assert.Throws<ArgumentOutOfRangeException>(() => connection.ReadAsync(-2));
			Assert.Throws<ArgumentOutOfRangeException>(() => connection.GetParsedStatusAsync(-2));
		}
	}
}
