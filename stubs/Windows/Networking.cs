// Stand-in for the Windows Runtime (Windows.Networking, .Connectivity and .Sockets): StreamSocket
// over a TCP client, DatagramSocket over a UDP socket. The network adapters are those that the
// environment variable WINDOWS_HOST_NAMES names ("address/prefix;..."; default 127.0.0.1/8, one
// Ethernet adapter), so a search or a connect stays on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Networking
{
	public enum HostNameType { DomainName = 0, Ipv4 = 1, Ipv6 = 2, Bluetooth = 3 }

	public sealed class HostName
	{
		public HostName(string hostName)
		{
			DisplayName = hostName;
			Type = IPAddress.TryParse(hostName, out var address)
				? (address.AddressFamily == AddressFamily.InterNetwork ? HostNameType.Ipv4 : HostNameType.Ipv6)
				: HostNameType.DomainName;
		}

		public string DisplayName { get; }
		public HostNameType Type { get; }
		public Connectivity.IPInformation IPInformation { get; internal set; }
	}
}

namespace Windows.Networking.Connectivity
{
	public sealed class NetworkAdapter
	{
		public uint IanaInterfaceType { get; internal set; }
	}

	public sealed class IPInformation
	{
		public NetworkAdapter NetworkAdapter { get; internal set; }
		public byte? PrefixLength { get; internal set; }
	}

	public sealed class ConnectionProfile
	{
	}

	public static class NetworkInformation
	{
		static string Setting => Environment.GetEnvironmentVariable("WINDOWS_HOST_NAMES") ?? "127.0.0.1/8";

		public static IReadOnlyList<HostName> GetHostNames()
		{
			var adapter = new NetworkAdapter { IanaInterfaceType = 6 };
			return Setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(entry =>
			{
				var parts = entry.Trim().Split('/');
				return new HostName(parts[0])
				{
					IPInformation = new IPInformation { NetworkAdapter = adapter, PrefixLength = parts.Length > 1 ? byte.Parse(parts[1]) : (byte?)32 }
				};
			}).ToList();
		}

		/// <summary>
		/// Any configured address, loopback included, yields a profile here, unlike Windows, which
		/// returns null when no connection has internet access.
		/// </summary>
		public static ConnectionProfile GetInternetConnectionProfile() =>
			GetHostNames().Count > 0 ? new ConnectionProfile() : null;
	}
}

namespace Windows.Networking.Sockets
{
	using Windows.Networking.Connectivity;

	public enum SocketProtectionLevel { PlainSocket = 0 }

	public enum SocketErrorStatus { Unknown = 0, ConnectionTimedOut = 3, ConnectionRefused = 12 }

	public static class SocketError
	{
		/// <summary>
		/// Always returns Unknown here, unlike Windows, which maps a socket HRESULT to statuses
		/// such as ConnectionRefused or ConnectionTimedOut.
		/// </summary>
		public static SocketErrorStatus GetStatus(int hresult) => SocketErrorStatus.Unknown;
	}

	public sealed class StreamSocketControl
	{
		public bool KeepAlive { get; set; }
		public bool NoDelay { get; set; } = true;
	}

	public sealed class StreamSocketInformation
	{
		internal StreamSocket Owner;

		public string LocalPort => Owner.Client?.Client?.LocalEndPoint is IPEndPoint e ? e.Port.ToString() : "";
	}

	public sealed class StreamSocket : IDisposable
	{
		internal TcpClient Client;

		public StreamSocket()
		{
			var stream = new StreamAdapter(() => Client?.GetStream() ?? throw new ObjectDisposedException(nameof(StreamSocket), "The socket is not connected."));
			InputStream = stream;
			OutputStream = stream;
			Information = new StreamSocketInformation { Owner = this };
		}

		public IInputStream InputStream { get; }
		public IOutputStream OutputStream { get; }
		public StreamSocketControl Control { get; } = new StreamSocketControl();
		public StreamSocketInformation Information { get; }

		public IAsyncAction ConnectAsync(HostName remoteHostName, string remoteServiceName) => Connect(remoteHostName, remoteServiceName).AsAsyncAction();

		/// <summary>
		/// The protection level and adapter are ignored, so the connection is not bound to the
		/// given adapter as it is on Windows.
		/// </summary>
		public IAsyncAction ConnectAsync(HostName remoteHostName, string remoteServiceName, SocketProtectionLevel protectionLevel, NetworkAdapter adapter) =>
			Connect(remoteHostName, remoteServiceName).AsAsyncAction();

		async Task Connect(HostName remoteHostName, string remoteServiceName)
		{
			var client = new TcpClient { NoDelay = Control.NoDelay };
			client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, Control.KeepAlive);
			try
			{
				await client.ConnectAsync(remoteHostName.DisplayName, int.Parse(remoteServiceName));
			}
			catch
			{
				client.Dispose();
				throw;
			}
			Client = client;
		}

		public void Dispose()
		{
			Client?.Dispose();
			Client = null;
		}
	}

	public sealed class DatagramSocketMessageReceivedEventArgs
	{
		readonly byte[] data;

		internal DatagramSocketMessageReceivedEventArgs(byte[] data)
		{
			this.data = data;
		}

		public DataReader GetDataReader() => DataReader.FromBuffer(System.Runtime.InteropServices.WindowsRuntime.WindowsRuntimeBufferExtensions.AsBuffer(data));
	}

	public sealed class DatagramSocket : IDisposable
	{
		/// <summary>
		/// Handles IPv4 only here, unlike the Windows DatagramSocket, which also binds and sends
		/// over IPv6.
		/// </summary>
		readonly Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp) { EnableBroadcast = true };
		bool bound;

		public event TypedEventHandler<DatagramSocket, DatagramSocketMessageReceivedEventArgs> MessageReceived;

		public IAsyncAction BindEndpointAsync(HostName localHostName, string localServiceName)
		{
			Bind(new IPEndPoint(IPAddress.Parse(localHostName.DisplayName), int.Parse(localServiceName)));
			return Task.CompletedTask.AsAsyncAction();
		}

		void Bind(IPEndPoint local)
		{
			socket.Bind(local);
			bound = true;
			Task.Run(ReceiveLoop);
		}

		async Task ReceiveLoop()
		{
			var buffer = new byte[65536];
			while (true)
			{
				SocketReceiveFromResult result;
				try
				{
					result = await socket.ReceiveFromAsync(new ArraySegment<byte>(buffer), SocketFlags.None, new IPEndPoint(IPAddress.Any, 0));
				}
				catch (Exception)
				{
					return;
				}
				var data = new byte[result.ReceivedBytes];
				Array.Copy(buffer, data, data.Length);
				MessageReceived?.Invoke(this, new DatagramSocketMessageReceivedEventArgs(data));
			}
		}

		public IAsyncOperation<IOutputStream> GetOutputStreamAsync(HostName remoteHostName, string remoteServiceName)
		{
			if (!bound)
			{
				Bind(new IPEndPoint(IPAddress.Any, 0));
			}
			IOutputStream stream = new DatagramOutput(socket, new IPEndPoint(IPAddress.Parse(remoteHostName.DisplayName), int.Parse(remoteServiceName)));
			return Task.FromResult(stream).AsAsyncOperation();
		}

		public void Dispose() => socket.Dispose();

		/// <summary>Sends each write as one datagram.</summary>
		sealed class DatagramOutput : IOutputStream
		{
			readonly Socket socket;
			readonly IPEndPoint remote;

			internal DatagramOutput(Socket socket, IPEndPoint remote)
			{
				this.socket = socket;
				this.remote = remote;
			}

			public Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) =>
				socket.SendToAsync(new ArraySegment<byte>(buffer, offset, count), SocketFlags.None, remote);

			public Task FlushAsync(CancellationToken cancellationToken) => Task.CompletedTask;

			public void Dispose() { }
		}
	}
}
