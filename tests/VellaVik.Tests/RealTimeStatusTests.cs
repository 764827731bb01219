/*
 * Checks how PrinterStatusPort combines several real-time status replies. It uses an in-memory
 * IPortAsync that answers each status request with a configured byte per request number. The rows
 * show that an offline result from any one of the requests is kept in the final status, and that
 * GetOnlineStatusAsync always reports the opposite of Offline.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Storage.Streams;
using Xunit;

namespace VellaVik.Tests
{
	public class RealTimeStatusTests
	{
		/// <summary>A port that answers each real-time status request (DLE EOT n) with the byte given for n.</summary>
		sealed class RealTimePort : IPortAsync
		{
			readonly Dictionary<byte, byte> answers;
			/// <summary>
			/// Replies are queued in request order, and ReadAsync returns an empty buffer when none
			/// is pending instead of waiting.
			/// </summary>
			readonly Queue<IBuffer> replies = new Queue<IBuffer>();

			internal RealTimePort(Dictionary<byte, byte> answers) { this.answers = answers; }

			public Task ConnectAsync(string id, string portSettings, int timeout) => Task.CompletedTask;
			public Task ConnectAsync(PrinterDevice info, string portSettings, int timeout) => Task.CompletedTask;
			public Task DisconnectAsync() => Task.CompletedTask;
			public void Dispose() { }

			public Task<uint> WriteAsync(IBuffer buffer, int timeout)
			{
				var bytes = buffer.ToArray();
				// Only a write of exactly three bytes starting 0x10 0x04 gets a reply. Any other
				// write is accepted and reports its full length. A request number missing from
				// answers makes the dictionary indexer throw KeyNotFoundException.
				if (bytes.Length == 3 && bytes[0] == 0x10 && bytes[1] == 0x04)
				{
					replies.Enqueue(new[] { answers[bytes[2]] }.AsBuffer());
				}
				return Task.FromResult(buffer.Length);
			}

			public Task<IBuffer> ReadAsync(int timeout) =>
				Task.FromResult(replies.Count > 0 ? replies.Dequeue() : new Windows.Storage.Streams.Buffer(0));
		}

		[Theory]
		[InlineData(0x1A, 0x12, 0x12, true, false)]
		[InlineData(0x12, 0x16, 0x12, true, true)]
		[InlineData(0x12, 0x12, 0x12, false, false)]
		public async Task OfflineFromAnyReplyIsKept(byte basic, byte cover, byte paper, bool offline, bool coverOpen)
		{
			// Keys 1, 2 and 4 are the request numbers the status query is expected to send, so
			// each must have an answer.
			IPrinterStatusQuery query = new PrinterStatusPort(new RealTimePort(new Dictionary<byte, byte> { [1] = basic, [2] = cover, [4] = paper }), "");

			var status = await query.GetPrinterStatusAsync(2000);

			Assert.Equal(offline, status.Offline);
			Assert.Equal(coverOpen, status.CoverOpen);
			Assert.Equal(offline, !await query.GetOnlineStatusAsync(2000));
		}
	}
}
