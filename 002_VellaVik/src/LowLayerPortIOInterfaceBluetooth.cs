using Windows.Networking.Proximity;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;
using System.Runtime.InteropServices.WindowsRuntime;

using VellaVik;

namespace VellaVik
{
	internal enum BluetoothPairingMode
	{
		UNKNOWN = 0,
		DISABLE = 1,
		SSP = 2,
		PINCODE = 3
	};

	internal enum SupportState
	{
		SUPPORT = 0,
		NOSUPPORT = 1,
	};

	internal enum DeviceCategory
	{
		StarDeviceTypeDesktopPrinter = 0,
		StarDeviceTypePortablePrinter = 1,
	};
}
