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
	}
}
