/*
 * Covers QuaveNia's display, melody speaker and barcode reader support. It checks exact display
 * bytes and their pass-through wrapping, speaker commands for two models and the argument checks
 * that guard them, and refusal of a WAV upload. It also covers connect-reply parsing, the version
 * and description strings, and the Bluetooth manager factory.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using ZaldaNo;
using Xunit;

namespace ZaldaNo.Tests
{
	public class PeripheralTests
	{
		/// <summary>
		/// Has no empty-string case, so every call in this class passes at least one byte.
		/// </summary>
		static byte[] Hex(string hex) => hex.Split('-').Select(h => Convert.ToByte(h, 16)).ToArray();

		[Fact]
		public void DisplayCommandsPassThroughThePrinter()
		{
			var display = QuaveNia.CreateDisplayCommandBuilder(DisplayModel.SCD222);

			display.AppendClearScreen();
			display.AppendSpecifiedPosition(3, 2);
			display.AppendSpecifiedPosition(21, 3);
			display.AppendCursorMode(DisplayCursorMode.Blink);
			display.AppendInternational(DisplayInternationalType.Japan);
			display.AppendCodePage(DisplayCodePageType.CP437);
			var commands = Hex("1B-5B-32-4A-1B-5B-02-3B-03-48-1B-5B-01-3B-01-48-1B-5C-3F-4C-43-01-1B-52-08-1B-52-30");

			// GetCommands leaves the commands in place; the pass-through form wraps them after their length and clears them.
			Assert.Equal(commands, display.GetCommands().ToArray());
			// The 28 command bytes give the length bytes 1C 00. The (byte) cast keeps only the low
			// byte, which suffices while the commands stay under 256 bytes.
			Assert.Equal(Hex("1B-1D-42-40").Concat(new byte[] { (byte)commands.Length, 0 }).Concat(commands), display.PassThrouhCommands.ToArray());
			// Reading PassThrouhCommands clears the builder, so a later GetCommands returns
			// nothing.
			Assert.Equal(0u, display.GetCommands().Length);
		}

		[Theory]
		[InlineData(MelodySpeakerModel.FVP10, "1B-1D-73-4F-00-01-03-01-00-00-00-00-00")]
		[InlineData(MelodySpeakerModel.MCS10, "1B-1D-19-11-02-01-06-1B-1D-19-12-02-02-00-1B-1D-19-11-02-08-02-1B-1D-19-12-02-01-00-1B-1D-19-11-02-06-04-1B-1D-19-12-02-01-00-1B-1D-19-11-02-09-01-1B-1D-19-12-02-01-00")]
		public void SpeakerPlaysAStoredSound(MelodySpeakerModel model, string expected)
		{
			var speaker = QuaveNia.CreateMelodySpeakerCommandBuilder(model);

			speaker.AppendSound(new SoundSetting { SoundStorageArea = model == MelodySpeakerModel.FVP10 ? StorageArea.Area2 : StorageArea.Area1, SoundNumber = 3 });

			Assert.Equal(Hex(expected), speaker.Commands);
		}

		[Fact]
		public void SpeakerSettingRulesAreChecked()
		{
			var fvp10 = QuaveNia.CreateMelodySpeakerCommandBuilder(MelodySpeakerModel.FVP10);
			var mcs10 = QuaveNia.CreateMelodySpeakerCommandBuilder(MelodySpeakerModel.MCS10);

			// The first three calls each lack a required part of the setting and throw
			// ArgumentException. Sound number 256 is rejected as out of range.
			Assert.Throws<ArgumentException>(() => fvp10.AppendSound(new SoundSetting { SoundNumber = 3 }));
			Assert.Throws<ArgumentException>(() => fvp10.AppendSound(new SoundSetting { SoundStorageArea = StorageArea.Area1 }));
			Assert.Throws<ArgumentException>(() => fvp10.AppendSound(new SoundSetting { Volume = SoundSetting.VolumeMax }));
			Assert.Throws<ArgumentOutOfRangeException>(() => fvp10.AppendSound(new SoundSetting { SoundStorageArea = StorageArea.Area1, SoundNumber = 256 }));
			// An undefined storage area on MCS10 and any sound upload to FVP10 throw
			// InvalidOperationException instead.
			Assert.Throws<InvalidOperationException>(() => mcs10.AppendSound(new SoundSetting { SoundStorageArea = (StorageArea)7, SoundNumber = 3 }));
			Assert.Throws<InvalidOperationException>(() => fvp10.AppendSoundData(new byte[44], new SoundSetting()));
		}

		[Fact]
		public void SoundUploadStopsAtTheHiddenWaveTags()
		{
			var speaker = QuaveNia.CreateMelodySpeakerCommandBuilder(MelodySpeakerModel.MCS10);
			var wave = new byte[44 + 800];
			Encoding.ASCII.GetBytes("RIFF").CopyTo(wave, 0);
			Encoding.ASCII.GetBytes("WAVEfmt ").CopyTo(wave, 8);
			// The standard WAV fmt fields: chunk size 16, PCM format 1, one channel, 0x1F40 = 8000
			// Hz, 0x3E80 = 16000 bytes per second, block align 2 and 16 bits. The 800 zero bytes
			// after the header are the samples.
			new byte[] { 16, 0, 0, 0, 1, 0, 1, 0, 0x40, 0x1F, 0, 0, 0x80, 0x3E, 0, 0, 2, 0, 16, 0 }.CopyTo(wave, 16);
			Encoding.ASCII.GetBytes("data").CopyTo(wave, 36);

			// The chunk names that ImageReader looks for are hidden text, so even a PCM file is refused.
			Assert.Throws<FormatException>(() => speaker.AppendSoundData(wave, new SoundSetting()));
		}

		[Theory]
		[InlineData("1B-1D-42-31-02", true)]
		[InlineData("00-1B-1D-42-31-00", false)]
		public void BarcodeReaderParserReadsTheConnectedBit(string reply, bool connected)
		{
			var parser = QuaveNia.CreateBcrConnectParser(BcrModel.POP1);

			Assert.Equal(Hex("1B-1D-42-31"), parser.CreateSendCommands().ToArray());
			// Both replies parse as Success. The byte after the echoed command sets IsConnected,
			// and a leading extra byte before the echo is tolerated.
			Assert.Equal(Result.Success, parser.Parse(Hex(reply).AsBuffer()));
			Assert.Equal(connected, parser.IsConnected);
		}

		[Theory]
		[InlineData("1B-1D-42")]
		[InlineData("1B-1D-43-31-02")]
		public void ConnectParsersRefuseOtherReplies(string reply)
		{
			// A truncated reply or a different command byte is Invalid for all three parsers.
			Assert.Equal(Result.Invalid, QuaveNia.CreateBcrConnectParser(BcrModel.POP1).Parse(Hex(reply).AsBuffer()));
			Assert.Equal(Result.Invalid, QuaveNia.CreateDisplayConnectParser(DisplayModel.SCD222).Parse(Hex(reply).AsBuffer()));
			Assert.Equal(Result.Invalid, QuaveNia.CreateMelodySpeakerConnectParser(MelodySpeakerModel.MCS10).Parse(Hex(reply).AsBuffer()));
			// FVP10 has no connect parser, so creating one throws.
			Assert.Throws<InvalidOperationException>(() => QuaveNia.CreateMelodySpeakerConnectParser(MelodySpeakerModel.FVP10));
		}

		[Fact]
		public void VersionAndDescriptionNameTheAssembly()
		{
			var version = typeof(QuaveNia).Assembly.GetName().Version;

			Assert.Equal($"{version.Major}.{version.Minor}.{version.Build}", QuaveNia.GetZaldaNoVersion());
			// The description is a fixed prefix followed by the same version string.
			Assert.Equal("ZaldaNo for .NET Standard 2.1 " + QuaveNia.GetZaldaNoVersion(), QuaveNia.GetDescription());
		}

		[Fact]
		public void BluetoothManagerFactoryNeedsABluetoothName()
		{
			Assert.NotNull(StarBluetoothManagerFactory.GetManager("BT:Star Micronics", "", 1000, Emulation.StarLine));
			Assert.NotNull(StarBluetoothManagerFactory.GetManager("BT:Star Micronics", "", 1000, Emulation.StarPRNT));
			// Only a "BT:" name is accepted, for both StarLine and StarPRNT, while a "TCP:" name
			// throws.
			Assert.ThrowsAny<Exception>(() => StarBluetoothManagerFactory.GetManager("TCP:127.0.0.2", "", 1000, Emulation.StarLine));
		}
	}
}
