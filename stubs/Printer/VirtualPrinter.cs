// Stand-in for a receipt printer (a device) on this machine. It answers the LAN search datagram
// on UDP port 22222 (sent to its address, or broadcast to 127.255.255.255), accepts print data on
// a TCP port of its loopback address, and answers status (ESC * r B) and firmware (ESC # * LF NUL)
// requests with the status that its setting chooses: online, cover-open or paper-empty. Its ETB
// counter counts the ETB bytes received; ESC RS E n clears it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Printer
{
	public sealed class VirtualPrinter : IDisposable
	{
		public const int SearchPort = 22222;
		static readonly byte[] StatusRequest = { 0x1B, 0x2A, 0x72, 0x42 };
		static readonly byte[] FirmwareRequest = { 0x1B, 0x23, 0x2A, 0x0A, 0x00 };
		static readonly byte[] ClearEtbRequest = { 0x1B, 0x1E, 0x45 };

		readonly List<Socket> sockets = new List<Socket>();
		readonly MemoryStream received = new MemoryStream();
		TcpListener listener;
		int etbCounter;

		public VirtualPrinter(string address, int tcpPort = 9100, string status = "online", string model = "TSP143IIILAN")
		{
			Address = IPAddress.Parse(address);
			TcpPort = tcpPort;
			Status = status;
			Model = model;
		}

		public IPAddress Address { get; }
		public int TcpPort { get; }
		public string Model { get; }
		/// <summary>00:11 and then the four bytes of its IPv4 address.</summary>
		public byte[] MacAddress => new byte[] { 0x00, 0x11 }.Concat(Address.GetAddressBytes()).ToArray();

		/// <summary>online, cover-open or paper-empty.</summary>
		public string Status { get; set; }

		/// <summary>Every byte received over TCP so far.</summary>
		public byte[] Received
		{
			get { lock (received) return received.ToArray(); }
		}

		/// <summary>Starts listening; a printer on the LAN (<paramref name="lan"/>) also answers the search.</summary>
		public VirtualPrinter Start(bool lan = true)
		{
			if (lan)
			{
				ListenUdp(new IPEndPoint(Address, SearchPort), false);
				ListenUdp(new IPEndPoint(IPAddress.Parse("127.255.255.255"), SearchPort), true);
			}
			listener = new TcpListener(Address, TcpPort);
			listener.Start();
			Task.Run(AcceptLoop);
			return this;
		}

		void ListenUdp(IPEndPoint local, bool shared)
		{
			var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, shared);
			socket.Bind(local);
			sockets.Add(socket);
			Task.Run(async () =>
			{
				var buffer = new byte[1500];
				while (true)
				{
					SocketReceiveFromResult request;
					try
					{
						request = await socket.ReceiveFromAsync(new ArraySegment<byte>(buffer), SocketFlags.None, new IPEndPoint(IPAddress.Any, 0));
					}
					catch (Exception)
					{
						return;
					}
					if (request.ReceivedBytes >= 9 && Encoding.ASCII.GetString(buffer, 0, 9) == "STR_BCAST")
					{
						await socket.SendToAsync(new ArraySegment<byte>(SearchReply()), SocketFlags.None, request.RemoteEndPoint);
					}
				}
			});
		}

		/// <summary>The search reply: MAC address at byte 78, IPv4 address at byte 88, model name at byte 204.</summary>
		public byte[] SearchReply()
		{
			var reply = new byte[268];
			Encoding.ASCII.GetBytes("STR-BCAST").CopyTo(reply, 0);
			MacAddress.CopyTo(reply, 78);
			Address.GetAddressBytes().CopyTo(reply, 88);
			Encoding.UTF8.GetBytes(Model).CopyTo(reply, 204);
			return reply;
		}

		async Task AcceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = await listener.AcceptTcpClientAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Serve(client));
			}
		}

		async Task Serve(TcpClient client)
		{
			using (client)
			{
				var stream = client.GetStream();
				var pending = new List<byte>();
				var buffer = new byte[4096];
				while (true)
				{
					int n;
					try
					{
						n = await stream.ReadAsync(buffer, 0, buffer.Length);
					}
					catch (Exception)
					{
						return;
					}
					if (n == 0)
					{
						return;
					}
					lock (received)
					{
						received.Write(buffer, 0, n);
					}
					pending.AddRange(buffer.Take(n));
					foreach (var reply in Answer(pending))
					{
						await stream.WriteAsync(reply, 0, reply.Length);
					}
				}
			}
		}

		/// <summary>Consumes the requests in <paramref name="pending"/> and returns their replies;
		/// a request cut by the end of the data stays there until the rest of it comes.</summary>
		IEnumerable<byte[]> Answer(List<byte> pending)
		{
			var replies = new List<byte[]>();
			int i = 0;
			while (i < pending.Count)
			{
				int status = Request(pending, i, StatusRequest, StatusRequest.Length);
				int firmware = Request(pending, i, FirmwareRequest, FirmwareRequest.Length);
				int clearEtb = Request(pending, i, ClearEtbRequest, ClearEtbRequest.Length + 1);
				if (status == 0 || firmware == 0 || clearEtb == 0)
				{
					break;
				}
				if (pending[i] == 0x17)
				{
					etbCounter = (etbCounter + 1) & 0x1F;
				}
				else if (status > 0)
				{
					replies.Add(StatusBytes());
				}
				else if (firmware > 0)
				{
					replies.Add(new byte[] { 0x1B, 0x23, 0x2A, 0x2C }.Concat(Encoding.ASCII.GetBytes(Model + "Firmware: 1.0")).Concat(new byte[] { 0x0A, 0x00 }).ToArray());
				}
				else if (clearEtb > 0)
				{
					etbCounter = 0;
				}
				i += Math.Max(1, Math.Max(status, Math.Max(firmware, clearEtb)));
			}
			pending.RemoveRange(0, i);
			return replies;
		}

		/// <summary>The length of the request at <paramref name="at"/> that begins with <paramref name="pattern"/>:
		/// 0 while it is cut by the end of the data, -1 when the bytes there are another.</summary>
		static int Request(List<byte> data, int at, byte[] pattern, int length)
		{
			int present = Math.Min(pattern.Length, data.Count - at);
			if (Enumerable.Range(0, present).Any(k => data[at + k] != pattern[k]))
			{
				return -1;
			}
			return at + length <= data.Count ? length : 0;
		}

		/// <summary>The 9-byte automatic status: header, version, then the status bytes.</summary>
		public byte[] StatusBytes()
		{
			var status = new byte[9];
			status[0] = 0x23;
			status[1] = 0x02;
			bool coverOpen = Status == "cover-open";
			bool paperEmpty = Status == "paper-empty";
			status[2] = (byte)((coverOpen ? 0x20 : 0) | (coverOpen || paperEmpty ? 0x08 : 0));
			status[5] = (byte)(paperEmpty ? 0x08 : 0);
			int c = etbCounter;
			status[7] = (byte)(((c & 0x10) << 2) | ((c & 0x08) << 2) | ((c & 0x04) << 1) | ((c & 0x02) << 1) | ((c & 0x01) << 1));
			return status;
		}

		public void Dispose()
		{
			listener?.Stop();
			foreach (var socket in sockets)
			{
				socket.Dispose();
			}
		}
	}
}
