using Windows.Storage.Streams;
using System.Runtime.InteropServices.WindowsRuntime;

using VellaVik;

namespace VellaVik
{
	internal enum ConnectionType
	{
		Bluetooth = 0,
		LAN = 1,
	};

	internal enum PrinterModel
	{
		BluetoothPOSPrinter = 0,
		BluetoothMobilePrinter = 1,
		LANPOSPrinter = 2,
	};
}
