using System;
using Windows.Storage.Streams;


namespace VellaVik
{
	///<summary>Represents a port on ElviVan.</summary>
	public sealed partial class Port
	{
		///<summary>Closes port.</summary>
        public void Close()
        {
			connection.Close();
        }

		///<summary>Connects to a device.</summary>
		///<param name="id">The port name e.g., "BT:DeviceName" or "TCP:192.168.111.222"</param>
		///<param name="portSettings">The port setting e.g., "Standard"</param>
		///<returns>Task to open Port.</returns>
		public Windows.Foundation.IAsyncAction ConnectAsync(string id, string portSettings)
		{
			return connectAsync(id, portSettings);
		}

		///<summary>Gets online status of the connected device.</summary>
		///<returns>Target printer status</returns>
		public Windows.Foundation.IAsyncOperation<bool> GetOnlineStatusAsync()
		{
			return GetOnlineStatusAsync(defaultPortTimeOut);
		}

		///<summary>Gets online status of the connected device.</summary>
		///<param name="timeout">The length of time(millisecond).</param>
		///<returns>Target printer status</returns>
		public Windows.Foundation.IAsyncOperation<bool> GetOnlineStatusAsync(int timeout)
		{
			return getOnlineStatusAsync(timeout).AsAsyncOperation();
		}

		///<summary>Reads data from a port.</summary>
		///<returns>The data contained in the buffer.</returns>
		public Windows.Foundation.IAsyncOperation<IBuffer> ReadAsync()
		{
			return ReadAsync(defaultPortTimeOut);
		}

		///<summary>Reads data from a port.</summary>
		///<param name="timeout">The length of time(millisecond).</param>
		///<returns>The data contained in the buffer.</returns>
		public Windows.Foundation.IAsyncOperation<IBuffer> ReadAsync(int timeout)
		{
			return port.ReadAsync(timeout).AsAsyncOperation();
		}

		///<summary>Writes data to the port.</summary>
		///<param name="buffer">The commands for printing to a port.</param>
		public Windows.Foundation.IAsyncOperation<uint> WriteAsync(IBuffer buffer)
		{
			return WriteAsync(buffer, defaultPortTimeOut);
		}

		///<summary>Writes data to the port.</summary>
		///<param name="buffer">The commands for printing to a port.</param>
		///<param name="timeout">The length of time(millisecond).</param>
		public Windows.Foundation.IAsyncOperation<uint> WriteAsync(IBuffer buffer, int timeout)
		{
			return port.WriteAsync(buffer, timeout).AsAsyncOperation();
		}
	};
}
