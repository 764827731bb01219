using System;
using System.Threading.Tasks;

namespace VellaVik
{
	public sealed partial class Port
	{
		readonly PortConnection connection;

		readonly int defaultPortTimeOut;

		IPortAsync port => connection.communication;

		Windows.Foundation.IAsyncAction connectAsync(string id, string portSettings)
		{
			return connection.ConnectAsync(id, portSettings);
		}

		Task<bool> getOnlineStatusAsync(int timeout)
		{
			return connection.GetOnlineStatusAsync(timeout).AsTask();
		}

		///<summary>Gets the parsed status of the connected device.</summary>
		///<returns>Target printer status</returns>
		public Windows.Foundation.IAsyncOperation<PrinterStatus> GetParsedStatusAsync()
		{
			return connection.GetParsedStatusAsync();
		}

		///<summary>Gets the parsed status of the connected device.</summary>
		///<param name="timeout">The length of time(millisecond).</param>
		///<returns>Target printer status</returns>
		public Windows.Foundation.IAsyncOperation<PrinterStatus> GetParsedStatusAsync(int timeout)
		{
			return connection.GetParsedStatusAsync(timeout);
		}

		///<summary>Gets or sets how long(millisecond) a checked block waits for the printed paper to be taken.</summary>
		public int HoldPrintTimeout
		{
			get { return connection.HoldPrintTimeout; }
			set { connection.HoldPrintTimeout = value; }
		}

		///<summary>Connects to a device that a search found.</summary>
		///<param name="info">The product information of the device.</param>
		///<param name="portSettings">The port setting e.g., "Standard"</param>
		///<returns>Task to open Port.</returns>
		public Windows.Foundation.IAsyncAction ConnectAsync(ProductInformation info, string portSettings)
		{
			return connection.ConnectAsync(info.device, portSettings);
		}

		///<summary>Begins a checked block: waits until the printer has printed and its paper is taken.</summary>
		///<returns>Target printer status</returns>
		public Windows.Foundation.IAsyncOperation<PrinterStatus> BeginCheckedBlockAsync()
		{
			return connection.BeginCheckedBlockAsync();
		}

		///<summary>Begins a checked block: waits until the printer has printed and its paper is taken.</summary>
		///<param name="timeout">The length of time(millisecond).</param>
		///<returns>Target printer status</returns>
		public Windows.Foundation.IAsyncOperation<PrinterStatus> BeginCheckedBlockAsync(int timeout)
		{
			return connection.BeginCheckedBlockAsync(timeout);
		}

		///<summary>Ends a checked block: waits until the printer has printed the data written since it began.</summary>
		///<returns>Target printer status</returns>
		public Windows.Foundation.IAsyncOperation<PrinterStatus> EndCheckedBlockAsync()
		{
			return connection.EndCheckedBlockAsync();
		}

		///<summary>Ends a checked block: waits until the printer has printed the data written since it began.</summary>
		///<param name="timeout">The length of time(millisecond).</param>
		///<returns>Target printer status</returns>
		public Windows.Foundation.IAsyncOperation<PrinterStatus> EndCheckedBlockAsync(int timeout)
		{
			return connection.EndCheckedBlockAsync(timeout);
		}

		///<summary>Gets the model name and firmware version of the connected device.</summary>
		///<returns>Target printer firmware information</returns>
		public Windows.Foundation.IAsyncOperation<PrinterFirmwareInfo> GetFirmwareInformationAsync()
		{
			return connection.GetFirmwareInformationAsync();
		}

		///<summary>Gets the model name and firmware version of the connected device.</summary>
		///<param name="timeout">The length of time(millisecond).</param>
		///<returns>Target printer firmware information</returns>
		public Windows.Foundation.IAsyncOperation<PrinterFirmwareInfo> GetFirmwareInformationAsync(int timeout)
		{
			return connection.GetFirmwareInformationAsync(timeout);
		}
	}
}
