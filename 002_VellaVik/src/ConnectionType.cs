/*
 * Internal enums whose values match PrinterInterfaceType and ProductId one for one.
 */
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
