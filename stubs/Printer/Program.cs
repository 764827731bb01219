// Starts the printer stand-in: dotnet run --project stubs/Printer -- [address] [tcp port] [status] [model] [--bluetooth]
// With --bluetooth it is a paired Bluetooth printer, which answers no LAN search.
using System;
using System.Linq;
using System.Threading;

namespace Printer
{
	static class Program
	{
		static void Main(string[] args)
		{
			bool lan = !args.Contains("--bluetooth");
			args = args.Where(a => a != "--bluetooth").ToArray();
			string address = args.Length > 0 ? args[0] : "127.0.0.2";
			int port = args.Length > 1 ? int.Parse(args[1]) : 9100;
			string status = args.Length > 2 ? args[2] : "online";
			using (var printer = args.Length > 3 ? new VirtualPrinter(address, port, status, args[3]) : new VirtualPrinter(address, port, status))
			{
				printer.Start(lan);
				Console.WriteLine($"Printer {printer.Model} listening on {address}:{port} (TCP)" + (lan ? $" and UDP {VirtualPrinter.SearchPort}" : "") + $", status {status}. Ctrl+C stops it.");
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
