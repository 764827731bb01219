using System;

namespace VellaVik
{
	///<summary>Represents the communication with a device through a VellaVik.</summary>
	public sealed partial class StarBluetoothManager
	{
		///<summary>Constructs an instance of StarBluetoothManager with port name, port setting and port timeout.</summary>
		///<param name="portName">The port name.</param>
		///<param name="portSettings">The port setting(s). [Comma separated.]</param>
		///<param name="timeout">The port operation timeout(millisecond).</param>
		///<param name="deviceType">The StarDeviceType</param>
		public StarBluetoothManager(string portName, string portSettings, int timeout, StarDeviceType deviceType)
		{
			this.manager = new StarPort(portName, portSettings, timeout, (DeviceCategory)deviceType);
		}

		///<summary>Wirtes the information already set in the writable properties of the PortInformation instance.</summary>
		public Windows.Foundation.IAsyncOperation<bool> ApplyAsync()
		{
			return applyAsync().AsAsyncOperation();
		}

		///<summary>Opens communication for the information already set in the writable properties of the PortInformation instance.</summary>
		public Windows.Foundation.IAsyncOperation<bool> ConnectAsync()
		{
			return connectAsync().AsAsyncOperation();
		}

		///<summary>Closes communication of the information already opend.</summary>
		public Windows.Foundation.IAsyncOperation<bool> DisconnectAsync()
		{
			return disconnectAsync().AsAsyncOperation();
		}

		///<summary>Reads current information of the information already opend in the PortInformation instance.</summary>
		public Windows.Foundation.IAsyncOperation<bool> LoadSettingAsync()
		{
			return loadAsync().AsAsyncOperation();
		}
	};
}
