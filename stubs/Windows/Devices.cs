// Stand-in for the Windows Runtime (Windows.Devices.Enumeration and .Bluetooth.Rfcomm): the Bluetooth
// radio is a host. The paired printers are those that the environment variable
// WINDOWS_BLUETOOTH_DEVICES names ("name,hardware marker,TCP port;..."; the marker is the
// VID&..._PID&... part of a device id); each RFCOMM serial-port service is a TCP endpoint on 127.0.0.1.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Networking;

namespace Windows.Devices.Enumeration
{
	public sealed class DeviceInformation
	{
		internal DeviceInformation(string id, string name)
		{
			Id = id;
			Name = name;
		}

		public string Id { get; }
		public string Name { get; }

		/// <summary>The paired devices: name, device id (service class, marker, port) and TCP port.</summary>
		internal static IEnumerable<(string Name, string Id, int Port)> Paired =>
			(Environment.GetEnvironmentVariable("WINDOWS_BLUETOOTH_DEVICES") ?? "")
				.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(entry => entry.Split(','))
				.Select(f => (f[0].Trim(), "BTHENUM#{00001101-0000-1000-8000-00805f9b34fb}_" + f[1].Trim() + "#" + f[2].Trim(), int.Parse(f[2])));

		public static IAsyncOperation<DeviceInformationCollection> FindAllAsync(string aqsFilter)
		{
			bool wanted = aqsFilter.StartsWith("System.Devices.Aep.ProtocolId:=\"{e0cbf06c-cd8b-4647-bb8a-263b43f0f974}\"")
				|| aqsFilter == Bluetooth.Rfcomm.RfcommDeviceService.GetDeviceSelector(Bluetooth.Rfcomm.RfcommServiceId.SerialPort);
			var found = wanted ? Paired.Select(d => new DeviceInformation(d.Id, d.Name)).ToList() : new List<DeviceInformation>();
			return Task.FromResult(new DeviceInformationCollection(found)).AsAsyncOperation();
		}
	}

	public sealed class DeviceInformationCollection : IReadOnlyList<DeviceInformation>
	{
		readonly List<DeviceInformation> items;

		internal DeviceInformationCollection(List<DeviceInformation> items) { this.items = items; }

		public DeviceInformation this[int index] => items[index];
		public int Count => items.Count;
		public IEnumerator<DeviceInformation> GetEnumerator() => items.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
	}
}

namespace Windows.Devices.Bluetooth.Rfcomm
{
	using Windows.Devices.Enumeration;

	public sealed class RfcommServiceId
	{
		RfcommServiceId(string uuid) { Uuid = uuid; }

		public string Uuid { get; }
		public static RfcommServiceId SerialPort { get; } = new RfcommServiceId("00001101-0000-1000-8000-00805f9b34fb");
	}

	public sealed class RfcommDeviceService
	{
		public HostName ConnectionHostName { get; private set; }
		public string ConnectionServiceName { get; private set; }

		public static string GetDeviceSelector(RfcommServiceId serviceId) => "System.Devices.InterfaceClassGuid:=\"{B142FC3E-FA4E-460B-8ABC-072B628B3C70}\" AND System.DeviceInterface.Bluetooth.ServiceGuid:=\"{" + serviceId.Uuid + "}\"";

		public static IAsyncOperation<RfcommDeviceService> FromIdAsync(string deviceId)
		{
			var device = DeviceInformation.Paired.FirstOrDefault(d => d.Id == deviceId);
			var service = device.Id == null ? null : new RfcommDeviceService { ConnectionHostName = new HostName("127.0.0.1"), ConnectionServiceName = device.Port.ToString() };
			return Task.FromResult(service).AsAsyncOperation();
		}
	}
}

namespace Windows.Devices.Enumeration
{
	/// <summary>Watches devices; nothing here starts one.</summary>
	public sealed class DeviceWatcher { }
}

namespace Windows.Devices.Enumeration.Pnp
{
	/// <summary>Watches Plug and Play objects; nothing here starts one.</summary>
	public sealed class PnpObjectWatcher { }

	public sealed class PnpObject
	{
		public System.Collections.Generic.IReadOnlyDictionary<string, object> Properties { get; } = new System.Collections.Generic.Dictionary<string, object>();
	}
}
