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
		string PortName { get; set; }
		string PortSettings { get; set; }
		string DeviceIdentifier { get; set; }
		bool IsAutoConnectEnabled { get; set; }
		BluetoothPairingMode PairingMode { get; set; }
		bool IsCompressionEnabled { get; set; }
		bool IsBufferEnabled { get; set; }
		bool IsCutterEnabled { get; set; }
		bool IsDrawerEnabled { get; set; }
		SupportState FeatureSupport1 { get; set; }
		SupportState FeatureSupport2 { get; set; }
		SupportState FeatureSupport3 { get; set; }
		SupportState FeatureSupport4 { get; set; }
		SupportState FeatureSupport5 { get; set; }
		SupportState FeatureSupport6 { get; set; }
		SupportState FeatureSupport7 { get; set; }
		SupportState FeatureSupport8 { get; set; }
		Windows.Foundation.IAsyncOperation<bool> ApplySettingsAsync();
		Windows.Foundation.IAsyncOperation<bool> ConnectAsync();
		Windows.Foundation.IAsyncOperation<bool> DisconnectAsync();
		Windows.Foundation.IAsyncOperation<bool> LoadSettingsAsync();
	};
}
