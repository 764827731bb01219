// Builds a small receipt with ZaldaNo, finds a printer on the LAN with VellaVik and sends the
// receipt to it: opening by name stops at hidden text, so it opens the printer that the search
// found. Start the printer stand-in first: dotnet run --project stubs/Printer
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading.Tasks;
using VellaVik;
using ZaldaNo;

static class Program
{
	static async Task Main()
	{
		var builder = QuaveNia.CreateCommandBuilder(Emulation.StarPRNT);
		builder.BeginDocument();
		builder.AppendAlignment(AlignmentPosition.Center);
		builder.AppendDataWithLineFeed(Encoding.ASCII.GetBytes("Coffee        2.50").AsBuffer());
		builder.AppendBarcodeData(Encoding.ASCII.GetBytes("12345").AsBuffer(), BarcodeSymbology.Code39, BarcodeWidth.Mode2, 40, true);
		builder.AppendQrCodeData(Encoding.ASCII.GetBytes("Thank you").AsBuffer(), QrCodeModel.No2, QrCodeLevel.M, 4);
		builder.AppendCutPaper(CommandAction.PartialCutWithFeed);
		builder.EndDocument();
		var receipt = builder.GetCommands();
		Console.WriteLine($"Built a receipt of {receipt.Length} bytes ({ZaldaNo.QuaveNia.GetDescription()}).");

		ProductInformation printer = null;
		try
		{
			Console.WriteLine("Searching the LAN for printers...");
			foreach (var found in await ProductInformation.FindAllAsync(PrinterInterfaceType.LAN))
			{
				Console.WriteLine($"  found {found.Name}");
				printer = printer ?? found;
			}
		}
		catch (Exception error)
		{
			Console.WriteLine($"  search failed: {error.Message}");
			return;
		}

		var port = new Port(10000);
		await Step($"Opening {printer.Name} by name", async () => await port.ConnectAsync(printer.Name, "Standard"));
		await Step($"Opening {printer.Name} as the search found it", async () => await port.ConnectAsync(printer, "Standard"));
		await Step("Writing the receipt", async () => Console.WriteLine($"  wrote {await port.WriteAsync(receipt)} bytes"));
		await Step("Reading the online status", async () => Console.WriteLine($"  online: {await port.GetOnlineStatusAsync()}"));
		port.Close();
	}

	static async Task Step(string name, Func<Task> step)
	{
		Console.WriteLine(name + "...");
		try
		{
			await step();
		}
		catch (Exception error)
		{
			Console.WriteLine($"  failed ({error.GetType().Name}, code {error.HResult}): {error.Message}");
		}
	}
}
