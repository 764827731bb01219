/*
 * Wraps a Windows Runtime stream socket as an asynchronous port with connect, write and read
 * operations. Connecting parses a host name from the device name or id, opens the socket with an
 * optional retry window, and then starts a background loop that queues incoming buffers. Reads
 * take buffers from that queue one at a time, using a reset event to wait. Writes go straight
 * through the data writer. Disposal stops the loop, drains the queue and then releases the writer,
 * reader and socket in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;

namespace VellaVik
{
	internal class SocketPort : IPortAsync, IDisposable
	{
	private StreamSocket socket;
	private DataWriter dataWriter;
	private DataReader dataReader;
	/// <summary>
	/// Set by the receive loop when a buffer is queued and reset by ReadBuffer after each dequeue,
	/// so waiting readers wake up on new data.
	/// </summary>
	private ManualResetEvent receivedEvent = new ManualResetEvent(false);
	/// <summary>
	/// FIFO of received chunks shared between the receive loop and readers, guarded by lock(this).
	/// </summary>
	private List<IBuffer> receivedBuffers = new List<IBuffer>();
	private string hostName;
	private bool isReceiving;
	private int remainingTimeout;

	public int RemainingTimeout
	{
	get
	{
	return remainingTimeout;
	}
	set
	{
	remainingTimeout = value;
	}
	}

	public SocketPort()
	{
	socket = new StreamSocket();
	dataWriter = new DataWriter(socket.OutputStream);
	dataReader = new DataReader(socket.InputStream);
	}

	~SocketPort()
	{
	Dispose(false);
	}

	void IDisposable.Dispose()
	{
	Dispose(true);
	GC.SuppressFinalize(this);
	}

	void Dispose(bool disposing)
	{
	// Clearing the flag ends the receive loop after its current LoadAsync completes.
	isReceiving = false;

	// Zero timeout dequeues without waiting; the loop stops at the first empty buffer, which
	// ReadBuffer returns once the queue is empty.
	for (IBuffer buffer = ReadBuffer(0); buffer.Length != 0; buffer = ReadBuffer(0))
	{
	}
	try
	{
	if (dataWriter != null)
	{
	dataWriter.DetachBuffer();
	dataWriter.DetachStream();
	dataWriter.Dispose();
	dataWriter = null;
	}
	}
	catch
	{
	dataWriter.DetachStream();
	dataWriter.Dispose();
	dataWriter = null;
	}

	try
	{
	if (dataReader != null)
	{
	dataReader.DetachStream();
	dataReader.Dispose();
	dataReader = null;
	}
	}
	catch
	{
	}

	try
	{
	if (socket != null)
	{
	socket.Dispose();
	socket = null;
	}
	}
	catch
	{
	}
	}


	async Task IPortAsync.ConnectAsync(PrinterDevice info, string portSettings, int timeout)
	{
	await ConnectCoreAsync(info, "", portSettings, timeout);
	}

	async Task IPortAsync.ConnectAsync(string id, string portSettings, int timeout)
	{
	await ConnectCoreAsync(null, id, portSettings, timeout);
	}

	async Task ConnectCoreAsync(PrinterDevice info, string id, string portSettings, int timeout)
	{
	CancellationTokenSource cancellationTokenSource = null;
	try
	{
	cancellationTokenSource = new CancellationTokenSource();
	int elapsed = 0;
	bool retry = false;
	int errorCode = -1;
	try
	{
	// A result of -1 means no retry window, so one attempt is bounded by the caller's timeout; any
	// other value becomes the total retry budget.
	int retryTimeout = ResponseParser.GetRetryTimeoutMilliSeconds(portSettings, timeout);
	if (retryTimeout == -1)
	{
	retry = false;
	RemainingTimeout = timeout;
	}
	else
	{
	retry = true;
	RemainingTimeout = retryTimeout;
	}

	if (info != null)
	{
	if (info.Name.StartsWith(XorTextHelper.XorText("MYA4FDg=", 61123)))
	{
	// The first four characters are the matched prefix, and the rest is kept as the host name.
	hostName = info.Name.Remove(0, 4);
	}
	}
	else if (id.ToUpper().StartsWith(XorTextHelper.XorText("MYA4FDg=", 61123)))
	{
	hostName = id.Remove(0, 4);
	}
	else
	{
	throw new StarPortException(XorTextHelper.XorText("FC4JCCwgEyQMDR8JEytZFSUr8bH191BS", 60209), StarResultCode2.ErrorFailed);
	}

	if (socket == null)
	{
	socket = new StreamSocket();
	}

	if (dataWriter == null)
	{
	dataWriter = new DataWriter(socket.OutputStream);
	}

	if (dataReader == null)
	{
	dataReader = new DataReader(socket.InputStream);
	}

	socket.Control.KeepAlive = false;
	socket.Control.NoDelay = true;
	uint startTick = (uint)Environment.TickCount;

	if (retry)
	{
	while (true)
	{
	try
	{
	// Example: a budget of 10000 ms with 3000 ms already used gives a 7000 ms cancel delay; a
	// negative remainder fails at once through the TaskCanceledException handler below.
	if (RemainingTimeout - elapsed < 0)
	{
	throw new TaskCanceledException();
	}

	cancellationTokenSource.CancelAfter(RemainingTimeout - elapsed);
	await StarSocketPort.ConnectSocketAsync(socket, hostName, XorTextHelper.XorText("DCgGCCAf", 61085), cancellationTokenSource.Token);
	await Task.Delay(100);
	break;
	}
	catch (TaskCanceledException ex)
	{
	// This throw is caught by the outer handler, which rewraps it as a StarPortException carrying
	// the last recorded errorCode.
	throw new Exception(XorTextHelper.XorText("FC4JCCwgEwAsDiAzEzpehcq0", 61924) + string.Format(XorTextHelper.XorText("CCgJBGYOFlk=", 61711), ex.HResult) + XorTextHelper.XorText("8JaC1IXV74/Bp7zN65Cd", 62898));
	}
	catch (Exception ex2)
	{
	int hResult = ex2.HResult;
	// Only HResult -2147014835 maps to ErrorInUse; every other failure maps to ErrorFailed.
	if (hResult == -2147014836 || hResult != -2147014835)
	{
	errorCode = StarResultCode2.ErrorFailed;
	}
	else
	{
	errorCode = StarResultCode2.ErrorInUse;
	}

	SocketError.GetStatus(ex2.HResult);
	// The elapsed time is measured from before the first attempt, so the 500 ms pauses also count
	// against the budget.
	elapsed = Environment.TickCount - (int)startTick;
	}

	await Task.Delay(500);
	}
	}
	else
	{
	cancellationTokenSource.CancelAfter(timeout);

	try
	{
	await StarSocketPort.ConnectSocketAsync(socket, hostName, XorTextHelper.XorText("DCgGCCAf", 61085), cancellationTokenSource.Token);
	}
	catch (Exception ex4)
	{
	int hResult = ex4.HResult;
	if (hResult == -2147014836 || hResult != -2147014835)
	{
	errorCode = StarResultCode2.ErrorFailed;
	}
	else
	{
	errorCode = StarResultCode2.ErrorInUse;
	}

	throw ex4;
	}

	await Task.Delay(100);
	}
	}
	catch (Exception ex5)
	{
	SocketError.GetStatus(ex5.HResult);
	throw new StarPortException(XorTextHelper.XorText("FC4JCCwgEwAsDiAzEzpehcq0", 61924) + string.Format(XorTextHelper.XorText("CCgJBGYOFlk=", 61711), ex5.HResult) + XorTextHelper.XorText("8JaC1IXV74/Bp7zN65Cd", 62898), errorCode);
	}

	isReceiving = true;
	// The receive loop runs on the thread pool and is not awaited, so connect returns as soon as
	// the socket is open.
	Task.Run(new Action(StartReceiving)).ConfigureAwait(false);
	}
	finally
	{
	cancellationTokenSource = null;
	}
	}

	async Task IPortAsync.DisconnectAsync()
	{
	await ReconnectIfClosedAsync();
	}

	private async Task ReconnectIfClosedAsync()
	{
	try
	{
	// An existing socket counts as connected, and nothing else is done.
	if (socket != null)
	{
	return;
	}

	if (socket == null)
	{
	socket = new StreamSocket();
	}

	if (dataWriter == null)
	{
	dataWriter = new DataWriter(socket.OutputStream);
	}

	if (dataReader == null)
	{
	dataReader = new DataReader(socket.InputStream);
	}

	socket.Control.KeepAlive = false;
	socket.Control.NoDelay = true;
	await StarSocketPort.ConnectSocketAsync(socket, hostName, XorTextHelper.XorText("EDQOCCwbEwIsRA==", 61993));
	await Task.Delay(100);
	}
	catch (Exception ex)
	{
	throw new StarPortException(XorTextHelper.XorText("LTsJEz5a", 57525) + string.Format(XorTextHelper.XorText("MysPFzwPHlk6DgMiRHhE", 61385), ex.HResult) + XorTextHelper.XorText("8JaE1KTw8pmT9vy3zI3SoM6iq8OZ7w==", 63414), StarResultCode2.ErrorFailed);
	}
	}

	private async void StartReceiving()
	{
	await ReceiveLoopAsync();
	}

	private async Task ReceiveLoopAsync()
	{
	try
	{
	dataReader.InputStreamOptions = InputStreamOptions.Partial;
	while (isReceiving)
	{
	// With Partial options, LoadAsync returns as soon as any bytes arrive, up to 1024, instead of
	// waiting for the full count.
	uint count = await dataReader.LoadAsync(1024u);
	IBuffer buffer = dataReader.ReadBuffer(count);
	lock (this)
	{
	if (!IsAutoStatusData(buffer.ToArray()))
	{
	receivedBuffers.Add(buffer);
	receivedEvent.Set();
	}
	}
	}
	}
	catch
	{
	}
	}

	private bool IsAutoStatusData(byte[] readData)
	{
	// Only a read of exactly four bytes is tested, so the loop runs once at index 0. For example,
	// 10 00 00 00 passes every mask and is dropped rather than queued.
	if (readData.Length == 4)
	{
	for (int index = readData.Length - 4; index >= 0; index--)
	{
	if ((readData[index] & 0x93) == 0x10
	&& (readData[index + 1] & 0x90) == 0
	&& (readData[index + 2] & 0x90) == 0
	&& (readData[index + 3] & 0x90) == 0)
	{
	return true;
	}
	}
	}

	return false;
	}

	private IBuffer ReadBuffer(int timeout)
	{
	// Blocks for up to timeout ms only when the queue is empty; a timeout of 0 returns at once.
	if (receivedBuffers.Count == 0)
	{
	receivedEvent.WaitOne(timeout);
	}

	// Callers receive this zero-length buffer when nothing arrived before the timeout.
	IBuffer result = new Windows.Storage.Streams.Buffer(0u);
	if (receivedBuffers.Count != 0)
	{
	lock (this)
	{
	result = receivedBuffers[0];
	receivedBuffers.RemoveAt(0);
	receivedEvent.Reset();
	}
	}

	return result;
	}

	async Task<uint> IPortAsync.WriteAsync(IBuffer buffer, int timeout)
	{
	CancellationTokenSource cts = new CancellationTokenSource();
	cts.CancelAfter(timeout);
	uint bufferOffset = 0u;
	uint bufferRemaining = buffer.Length;
	// StoreAsync may commit fewer bytes than requested, so the loop resends from the new offset
	// until nothing remains or the token cancels after timeout ms.
	while (bufferRemaining > 0)
	{
	dataWriter.WriteBuffer(buffer, bufferOffset, bufferRemaining);
	uint written = await dataWriter.StoreAsync().AsTask(cts.Token);
	bufferOffset += written;
	bufferRemaining -= written;
	}

	return buffer.Length - bufferRemaining;
	}

	Task<IBuffer> IPortAsync.ReadAsync(int timeout)
	{
	// The blocking wait in ReadBuffer runs on the thread pool so that the caller's thread stays
	// free.
	return Task.Run(() => ReadBuffer(timeout));
	}
	}
}
