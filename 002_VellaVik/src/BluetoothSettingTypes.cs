/*
 * Internal enums for Bluetooth pairing mode, feature support state and device category;
 * StarBluetoothManager casts StarDeviceType onto DeviceCategory by value.
 */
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
