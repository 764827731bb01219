/*
 * Exercises printer discovery and printing against two VirtualPrinter instances: one answers on
 * the LAN, and one is reached only as a paired Bluetooth device listed in an environment variable.
 * xUnit builds a new instance for each test, so the constructor sets that variable and Dispose
 * clears it and disposes both printers. This holds even when a test has already cleared the
 * variable itself. Discovery through ProductInformation and PrinterDevice is checked for names,
 * interface filtering and reply fields. A found printer is then opened with Port to write a
 * checked block and to read status and firmware back.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading.Tasks;
using Printer;
using VellaVik;
using Xunit;

namespace VellaVik.Tests
{
	/// <summary>The jobs of 002 against the printer stand-in: a LAN printer on 127.0.0.2 and a paired Bluetooth printer.</summary>
	public class PrinterJobTests : IDisposable
	{
		/// <summary>
		/// The tests expect the Bluetooth entry to be named "BT:" followed by this value's first
		/// comma-separated field. Its last field matches the 9101 passed to the Bluetooth
		/// VirtualPrinter below.
		/// </summary>
		const string BluetoothPrinter = "Star Micronics,VID&00010519_PID&0002,9101";
		readonly VirtualPrinter lan = new VirtualPrinter("127.0.0.2").Start();
		/// <summary>
		/// Started with lan: false, and the LAN-only search is expected not to list it. Its Model
		/// is what GetFirmwareInformationAsync must report in FoundPrinterOpensThroughPort.
		/// </summary>
		readonly VirtualPrinter bluetooth = new VirtualPrinter("127.0.0.1", 9101, "online", "SM-S210i").Start(lan: false);

		public PrinterJobTests()
		{
			Environment.SetEnvironmentVariable("WINDOWS_BLUETOOTH_DEVICES", BluetoothPrinter);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("WINDOWS_BLUETOOTH_DEVICES", null);
			lan.Dispose();
			bluetooth.Dispose();
		}

		[Fact]
		public async Task FindAllSearchesBluetoothAndLan()
		{
			var found = await ProductInformation.FindAllAsync();

			Assert.Contains(found, p => p.Name == "TCP:127.0.0.2");
			Assert.Contains(found, p => p.Name == "BT:Star Micronics");
		}

		[Fact]
		public async Task FindAllByInterfaceTypeSearchesThatInterfaceOnly()
		{
			// Both extra printers report non-online states, yet the LAN search must still list
			// them, so discovery does not filter on printer status.
			using (new VirtualPrinter("127.0.0.3", status: "cover-open").Start())
			using (new VirtualPrinter("127.0.0.4", status: "paper-empty").Start())
			{
				var onLan = await ProductInformation.FindAllAsync(PrinterInterfaceType.LAN);
				var paired = await ProductInformation.FindAllAsync(PrinterInterfaceType.Bluetooth);

				// Names are sorted before comparing, so the order in which replies arrive does not
				// matter.
				Assert.Equal(new[] { "TCP:127.0.0.2", "TCP:127.0.0.3", "TCP:127.0.0.4" }, onLan.Select(p => p.Name).OrderBy(n => n));
				Assert.Equal(new[] { "BT:Star Micronics" }, paired.Select(p => p.Name));
			}
		}

		[Fact]
		public async Task LanSearchReadsModelAndHexMacFromTheReply()
		{
			var device = (await PrinterDevice.FindAllAsync(ConnectionType.LAN)).Single(d => d.Name == "TCP:127.0.0.2");

			Assert.Equal(PrinterModel.LANPOSPrinter, device.ProductId);
			Assert.Equal("TSP143IIILAN", device.ModelName);
			Assert.Equal("00:11:7F:00:00:02", device.MacAddress);
		}

		[Fact]
		public async Task SearchWithNoPrinterFails()
		{
			// With no paired device listed, a Bluetooth-only search must throw with HResult
			// ErrorFailed rather than return an empty list.
			Environment.SetEnvironmentVariable("WINDOWS_BLUETOOTH_DEVICES", null);

			var error = await Assert.ThrowsAnyAsync<Exception>(() => ProductInformation.FindAllAsync(PrinterInterfaceType.Bluetooth).AsTask());
			Assert.Equal(StarResultCode.ErrorFailed, error.HResult);
		}

		[Fact]
		public async Task PortByNameStopsAtTheHiddenPrefixTest()
		{
			var port = new Port(5000);

			// The "BT:" and "TCP:" prefixes are hidden text, so no name is recognised.
			var error = await Assert.ThrowsAnyAsync<Exception>(() => port.ConnectAsync("TCP:127.0.0.2", "Standard").AsTask());
			Assert.Equal(StarResultCode.ErrorFailed, error.HResult);
			port.Close();
		}

		[Theory]
		[InlineData(PrinterInterfaceType.LAN, "online")]
		[InlineData(PrinterInterfaceType.LAN, "paper-empty")]
		[InlineData(PrinterInterfaceType.Bluetooth, "online")]
		[InlineData(PrinterInterfaceType.Bluetooth, "cover-open")]
		public async Task FoundPrinterOpensThroughPort(PrinterInterfaceType type, string state)
		{
			// The theory sets Status on the shared printer before searching, so every status flag
			// checked below comes from that state.
			var printer = type == PrinterInterfaceType.LAN ? lan : bluetooth;
			printer.Status = state;
			var found = (await ProductInformation.FindAllAsync(type)).Single(p => p.Name == (type == PrinterInterfaceType.LAN ? "TCP:127.0.0.2" : "BT:Star Micronics"));
			var port = new Port(5000);
			await port.ConnectAsync(found, "Standard");

			await port.BeginCheckedBlockAsync();
			uint written = await port.WriteAsync(Encoding.ASCII.GetBytes("Hello\n").AsBuffer());
			var end = await port.EndCheckedBlockAsync();
			var status = await port.GetParsedStatusAsync(5000);
			bool online = await port.GetOnlineStatusAsync();
			var firmware = await port.GetFirmwareInformationAsync();
			// Close runs before any assertion, so a failing assertion cannot skip it.
			port.Close();

			// 6 is the byte count of the ASCII text "Hello\n".
			Assert.Equal(6u, written);
			Assert.Contains("Hello\n", Encoding.ASCII.GetString(printer.Received));
			Assert.Equal(2, end.ETBCounter);
			Assert.Equal(state == "online", online);
			// Every state other than "online" sets Offline, while CoverOpen and ReceiptPaperEmpty
			// are each set only by their own state.
			Assert.Equal(state != "online", status.Offline);
			Assert.Equal(state == "cover-open", status.CoverOpen);
			Assert.Equal(state == "paper-empty", status.ReceiptPaperEmpty);
			Assert.Equal(printer.Model, firmware.ModelName);
			Assert.Equal("1.0", firmware.FirmwareVersion);
		}

		[Fact]
		public async Task BluetoothSettingsManagerStopsAtTheHiddenPrefixTest()
		{
			var manager = new StarBluetoothManager("BT:Star Micronics", "Standard", 5000, StarDeviceType.StarDeviceTypeDesktopPrinter);

			// The settings protocol opens the port by name, which stops at the hidden prefix test.
			Assert.False(await manager.ConnectAsync());
			// A manager built from a "TCP:" name throws in its constructor, whereas the Bluetooth
			// name above is accepted and only ConnectAsync fails.
			Assert.ThrowsAny<Exception>(() => new StarBluetoothManager("TCP:127.0.0.2", "", 5000, StarDeviceType.StarDeviceTypePortablePrinter));
		}
	}
}
