// Stand-in for the Windows Runtime (Windows.Storage.Streams and the buffer extensions of
// System.Runtime.InteropServices.WindowsRuntime): buffers over byte arrays, DataReader and
// DataWriter over input and output streams.
using System;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Storage.Streams
{
	public interface IBuffer
	{
		uint Capacity { get; }
		uint Length { get; set; }
	}

	public sealed class Buffer : IBuffer
	{
		public Buffer(uint capacity) : this(new byte[capacity], 0, (int)capacity, 0) { }

		internal Buffer(byte[] data, int offset, int capacity, uint length)
		{
			Data = data;
			Offset = offset;
			Capacity = (uint)capacity;
			Length = length;
		}

		internal byte[] Data { get; }
		internal int Offset { get; }
		public uint Capacity { get; }
		public uint Length { get; set; }
	}

	public enum InputStreamOptions { None = 0, Partial = 1, ReadAhead = 2 }

	public interface IInputStream : IDisposable
	{
		/// <summary>Reads at most <paramref name="count"/> bytes; 0 means the end of the stream.</summary>
		Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken);
	}

	public interface IOutputStream : IDisposable
	{
		Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken);
		Task FlushAsync(CancellationToken cancellationToken);
	}

	/// <summary>An input or output stream over a System.IO.Stream.</summary>
	internal sealed class StreamAdapter : IInputStream, IOutputStream
	{
		readonly Func<Stream> stream;

		internal StreamAdapter(Func<Stream> stream) { this.stream = stream; }

		public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) =>
			stream().ReadAsync(buffer, offset, count, cancellationToken);

		public Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken) =>
			stream().WriteAsync(buffer, offset, count, cancellationToken);

		public Task FlushAsync(CancellationToken cancellationToken) => stream().FlushAsync(cancellationToken);

		public void Dispose() { }
	}

	public sealed class DataReader : IDisposable
	{
		IInputStream stream;
		byte[] data = new byte[0];
		int position;

		public DataReader(IInputStream inputStream) { stream = inputStream; }

		public static DataReader FromBuffer(IBuffer buffer) => new DataReader(null) { data = buffer.ToArray() };

		public InputStreamOptions InputStreamOptions { get; set; }

		public uint UnconsumedBufferLength => (uint)(data.Length - position);

		/// <summary>Loads up to <paramref name="count"/> more bytes; with Partial, returns after the first read.</summary>
		public IAsyncOperation<uint> LoadAsync(uint count)
		{
			var cancellation = new CancellationTokenSource();
			return new TaskAsyncInfo<uint>(Load(count, cancellation.Token), cancellation);
		}

		async Task<uint> Load(uint count, CancellationToken token)
		{
			var buffer = new byte[count];
			int total = 0;
			while (total < count)
			{
				int n = await stream.ReadAsync(buffer, total, (int)count - total, token);
				if (n == 0)
				{
					break;
				}
				total += n;
				if (InputStreamOptions == InputStreamOptions.Partial)
				{
					break;
				}
			}
			var rest = new byte[data.Length - position + total];
			Array.Copy(data, position, rest, 0, data.Length - position);
			Array.Copy(buffer, 0, rest, data.Length - position, total);
			data = rest;
			position = 0;
			return (uint)total;
		}

		public IBuffer ReadBuffer(uint length)
		{
			var bytes = new byte[length];
			ReadBytes(bytes);
			return bytes.AsBuffer();
		}

		public void ReadBytes(byte[] value)
		{
			if (value.Length > UnconsumedBufferLength)
			{
				throw new InvalidOperationException("The operation attempted to access data outside the valid range");
			}
			Array.Copy(data, position, value, 0, value.Length);
			position += value.Length;
		}

		public IBuffer DetachBuffer()
		{
			var rest = ReadBuffer(UnconsumedBufferLength);
			return rest;
		}

		public IInputStream DetachStream()
		{
			var detached = stream;
			stream = null;
			return detached;
		}

		public void Dispose()
		{
			stream?.Dispose();
			stream = null;
		}
	}

	public sealed class DataWriter : IDisposable
	{
		IOutputStream stream;
		MemoryStream pending = new MemoryStream();

		public DataWriter(IOutputStream outputStream) { stream = outputStream; }

		public void WriteBytes(byte[] value) => pending.Write(value, 0, value.Length);

		public void WriteBuffer(IBuffer buffer, uint start, uint count)
		{
			var b = (Buffer)buffer;
			pending.Write(b.Data, b.Offset + (int)start, (int)count);
		}

		public IAsyncOperation<uint> StoreAsync() => Store().AsAsyncOperation();

		async Task<uint> Store()
		{
			var bytes = pending.ToArray();
			pending = new MemoryStream();
			await stream.WriteAsync(bytes, 0, bytes.Length, CancellationToken.None);
			return (uint)bytes.Length;
		}

		public IAsyncOperation<bool> FlushAsync() => Flush().AsAsyncOperation();

		async Task<bool> Flush()
		{
			await stream.FlushAsync(CancellationToken.None);
			return true;
		}

		public IBuffer DetachBuffer()
		{
			var bytes = pending.ToArray();
			pending = new MemoryStream();
			return bytes.AsBuffer();
		}

		public IOutputStream DetachStream()
		{
			var detached = stream;
			stream = null;
			return detached;
		}

		public void Dispose()
		{
			stream?.Dispose();
			stream = null;
		}
	}
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
	using global::Windows.Storage.Streams;
	using Buffer = global::Windows.Storage.Streams.Buffer;

	public static class WindowsRuntimeBufferExtensions
	{
		public static IBuffer AsBuffer(this byte[] source) => new Buffer(source, 0, source.Length, (uint)source.Length);

		public static IBuffer AsBuffer(this byte[] source, int offset, int length) => new Buffer(source, offset, length, (uint)length);

		public static byte[] ToArray(this IBuffer source) => source.ToArray(0, (int)source.Length);

		public static byte[] ToArray(this IBuffer source, uint sourceIndex, int count)
		{
			// Each extension casts to this stub's Buffer, so any other IBuffer throws
			// InvalidCastException, unlike the Windows extensions, which accept every IBuffer.
			var b = (Buffer)source;
			var result = new byte[count];
			Array.Copy(b.Data, b.Offset + (int)sourceIndex, result, 0, count);
			return result;
		}

		public static byte GetByte(this IBuffer source, uint byteOffset)
		{
			var b = (Buffer)source;
			return b.Data[b.Offset + (int)byteOffset];
		}

		public static Stream AsStream(this IBuffer source)
		{
			var b = (Buffer)source;
			return new MemoryStream(b.Data, b.Offset, (int)source.Capacity, true);
		}
	}

	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class ReadOnlyArrayAttribute : Attribute { }

	public static class AsyncInfo
	{
		public static global::Windows.Foundation.IAsyncOperation<TResult> Run<TResult>(Func<CancellationToken, Task<TResult>> taskProvider)
		{
			var cancellation = new CancellationTokenSource();
			return new global::Windows.Foundation.TaskAsyncInfo<TResult>(taskProvider(cancellation.Token), cancellation);
		}
	}
}
