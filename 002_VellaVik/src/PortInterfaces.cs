/*
 * Internal contracts that split printer communication into three roles. IPortAsync covers the
 * connection's life: connecting by an id string or a PrinterDevice, writing, reading and
 * disconnecting. Each of these calls takes its own timeout, and the interface is disposable.
 * IPrinterStatusQuery asks the printer for status, online state and firmware information, each
 * within a timeout, and also holds a print timeout setting. IStarPortSettings holds Bluetooth
 * settings beside per-setting SupportState capabilities, with connect, load, apply and disconnect
 * steps around them.
 */
using System;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace VellaVik
{
    internal interface IPortAsync : IDisposable
	{
		Task ConnectAsync(string id, string portSettings, int timeout);
		Task ConnectAsync(PrinterDevice info, string portSettings, int timeout);
		Task DisconnectAsync();
		Task<uint> WriteAsync(IBuffer buffer, int timeout);
		Task<IBuffer> ReadAsync(int timeout);
	};

	internal interface IPrinterStatusQuery
	{
		Task<PrinterStatus> GetPrinterStatusAsync(int timeout);
		Task<bool> GetOnlineStatusAsync(int timeout);
		Task<PrinterFirmwareInfo> GetDeviceInfoAsync(int timeout);
		Task<PrinterStatus> GetPrinterStatusDetailAsync(int timeout);
		Task<PrinterStatus> EndCheckedBlockAsync(int timeout);
		int HoldPrintTimeout { get; set; }
	};

	internal interface IStarPortSettings
	{
		string BluetoothDeviceName { get; set; }
		string iOSPortName { get; set; }
		string PinCode { get; set; }
		bool AutoConnect { get; set; }
		/// <summary>
		/// Default for an unset field is UNKNOWN, since that member is zero.
		/// </summary>
		BluetoothPairingMode SecurityType { get; set; }
		bool PairingPermission { get; set; }
		bool DiscoveryPermission { get; set; }
		bool BluetoothDiagnosticMode { get; set; }
		bool IsOpened { get; set; }
		/// <summary>
		/// SupportState has SUPPORT as zero, so a default-initialized capability reads as SUPPORT
		/// rather than NOSUPPORT.
		/// </summary>
		SupportState BluetoothDeviceNameCapability { get; set; }
		SupportState iOSPortNameCapability { get; set; }
		SupportState PinCodeCapability { get; set; }
		SupportState AutoConnectCapability { get; set; }
		SupportState SecurityTypeCapability { get; set; }
		SupportState PairingPermissionCapability { get; set; }
		SupportState DiscoveryPermissionCapability { get; set; }
		SupportState BluetoothDiagnosticModeCapability { get; set; }
		Windows.Foundation.IAsyncOperation<bool> ConnectAsync();
		Windows.Foundation.IAsyncOperation<bool> DisconnectAsync();
		Windows.Foundation.IAsyncOperation<bool> ApplySettingsAsync();
		Windows.Foundation.IAsyncOperation<bool> LoadSettingsAsync();
	};
}
