/*
 * Bluetooth RFCOMM printer port behind IPortAsync. ConnectAsync resolves an RfcommDeviceService
 * from the device id, connects the StreamSocket, optionally retrying every 500 ms until a
 * deadline, and then starts a background listener. The listener loads incoming bytes, joins
 * messages split across several loads, and queues each one in recv_data, signalling reader_event.
 * ReadAsync waits on that event and takes the oldest queued buffer, while WriteAsync keeps storing
 * until every byte is sent. The queue and event are shared between the listener and readers and
 * are touched under lock(this).
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime; // for WindowsRuntimeBufferExtensions
using Windows.Networking.Sockets;
using Windows.Devices.Bluetooth.Rfcomm;
using Windows.Storage.Streams;

namespace VellaVik
{
  internal class RfcommPort :
    IPortAsync, IDisposable
  {
    /// <summary>
    /// The socket, writer and reader are always created together. The writer and reader wrap the
    /// socket's streams, so releaseManagedObject disposes them before the socket.
    /// </summary>
    private StreamSocket socket = null;
    private DataWriter writer = null;
    private DataReader reader = null;
    /// <summary>
    /// The listener sets this event each time it queues a buffer, and receiveData resets it after
    /// taking one.
    /// </summary>
    private ManualResetEvent reader_event = new ManualResetEvent(false);
    private List<IBuffer> recv_data = new List<IBuffer>();
    private RfcommDeviceService service = null;

    /// <summary>
    /// Deadline in milliseconds for the connect retry loops, set by ConnectAsync.
    /// </summary>
    private int bluetoothTimeoutMilliSeconds;
    public int ReadTimeout
    {
        get
        {
            return bluetoothTimeoutMilliSeconds;
        }
        set
        {
            bluetoothTimeoutMilliSeconds = value;
        }
    }

    public RfcommPort()
    {
      this.socket = new StreamSocket();
      this.writer = new DataWriter(this.socket.OutputStream);
      this.reader = new DataReader(this.socket.InputStream);
    }

    // for IDisposable
    ~RfcommPort()
    {
      releaseManagedObject(false);
    }
    void IDisposable.Dispose()
    {
      // call myself to release unmanaged member.
      releaseManagedObject(true);

      GC.SuppressFinalize(this);
    }
    private void releaseManagedObject(bool disposing)
    {
      // Each Dispose has its own try, so a failure in one still lets the later objects be
      // released. Exceptions are swallowed.
      try
      {
        // for release corresponding attach of the windows.networking.sockets's WriteBuffer.
        while (this.writer != null)
        {
          this.writer.Dispose();
          this.writer = null;
        }
      }
      catch {}
      try
      {
        // for release corresponding attach of the windows.networking.sockets's LoadAsync.
        while (this.reader != null)
        {
          this.reader.Dispose();
          this.reader = null;
        }
      }
      catch {}
      try
      {
        while (this.socket != null)
        {
          this.socket.Dispose();
          this.socket = null;
        }
      }
      catch {}
    }

    private async Task connectSocket() {
      try  {
          // Acts only when the socket has been released. Otherwise it returns without connecting.
          if (this.socket == null)  {
          this.socket = new StreamSocket();
          this.writer = new DataWriter(this.socket.OutputStream);
          this.reader = new DataReader(this.socket.InputStream);

          Stopwatch stopwatch = new Stopwatch();
          stopwatch.Start();
          // Each failed ConnectAsync is followed by a 500 ms wait. The stopwatch is only paused to
          // read it, so the elapsed time includes attempts and delays. For example, with attempts
          // failing after about 200 ms and a 2000 ms timeout, the checks see roughly 200, 900,
          // 1600 and then 2300 ms, which throws.
          while (true) {
          try {
            await this.socket.ConnectAsync(service.ConnectionHostName, service.ConnectionServiceName);
            await Task.Delay(100);
            break;
          }
          catch (Exception e) {
              // This one HRESULT stops retrying at once instead of waiting for the deadline.
              if (e.HResult == unchecked((int)0x80072740))
              {
                  throw (new StarPortException(StarResultCode2.ErrorFailed));
              }
          }
          stopwatch.Stop();
          if ( stopwatch.ElapsedMilliseconds > this.bluetoothTimeoutMilliSeconds ) {
            throw new StarPortException(VellaVikMessage.NotFoundPort, StarResultCode2.ErrorFailed);
          }
          else {
            stopwatch.Start();
          }
          await Task.Delay(500);
          }
          stopwatch = null;
        }
      }
      catch(Exception e) {
        // Every failure, including the StarPortException thrown above, is rewrapped with the
        // combined message. A non-StarPortException HResult is replaced by ErrorFailed.
        int hresult = e.HResult;
        if (e.GetType() != typeof(StarPortException)) {
          hresult = StarResultCode2.ErrorFailed;
        }
        throw new StarPortException(
          VellaVikMessage.NotFoundPort + "\n" +
                String.Format(VellaVikMessage.HresultContents, hresult) + "\n" +
          VellaVikMessage.CheckConnection, hresult);
      }
    }

    async Task IPortAsync.ConnectAsync(PrinterDevice info, String portSettings, int timeout) {
      try  {
        bool validTimeout = false;
        // A result of -1 gives a single connect attempt, with the caller's timeout kept as
        // ReadTimeout. Any other value enables the retry loop bounded by that value.
        int timeoutValue = ResponseParser.GetRetryTimeoutMilliSeconds(portSettings, timeout);

        if (timeoutValue == -1) {
            validTimeout = false;
            this.ReadTimeout = timeout;
        } else {
            validTimeout = true;
            this.ReadTimeout = timeoutValue;
        }

        // Only names with the "BT:" prefix are accepted. Any other name fails as port not found.
        if (info.Name.StartsWith("BT:") == true) {
          info.Name.Remove(0, 3); // <-  erase "BT:"
        }
        else {
          throw new StarPortException(VellaVikMessage.NotFoundPort, StarResultCode2.ErrorFailed);
        }

        // The service is looked up by the device id, not by its name.
        this.service = await RfcommDeviceService.FromIdAsync(info.DeviceInfo.Id);

        if ( validTimeout == true ) 
        {
          Stopwatch stopwatch = new Stopwatch();
          stopwatch.Start();
          while (true) {
            try {
              await this.socket.ConnectAsync(service.ConnectionHostName, service.ConnectionServiceName);
              await Task.Delay(100);
              break;
            }
            catch (Exception e) {
              if (e.HResult == unchecked((int)0x80072740))
              {
                  throw (new StarPortException(StarResultCode2.ErrorFailed));
              }
            }
            stopwatch.Stop();
            if ( stopwatch.ElapsedMilliseconds > this.ReadTimeout ) {
              throw new StarPortException("Can not communicate with the port.\nPlease, retry to open port.", StarResultCode2.ErrorFailed);
            }
            else {
              stopwatch.Start();
            }
            await Task.Delay(500);
          }
          stopwatch = null;
        } 
        else 
        {
          // Single attempt. Any failure goes to the outer catch.
          await this.socket.ConnectAsync(service.ConnectionHostName, service.ConnectionServiceName);
          await Task.Delay(100);
        }

        // The listener is started without being awaited, so ConnectAsync returns while it keeps
        // running until the socket is null or a load throws.
        Task.Run(new Action(this.startListening)).ConfigureAwait(false);
      }
      catch (Exception e) {
        int hresult = e.HResult;
        if (e.GetType() != typeof(StarPortException)) {
          hresult = StarResultCode2.ErrorFailed;
        }
        throw new StarPortException(
          VellaVikMessage.NotFoundPort + "\n" +
                String.Format(VellaVikMessage.HresultContents, hresult) + "\n" +
          VellaVikMessage.CheckConnection, hresult);
      }
    }

    Task IPortAsync.ConnectAsync(string id, string portSettings, int timeout) {
      // A port is opened from the PrinterDevice that PortConnection finds by name.
      throw new StarPortException(VellaVikMessage.NotFoundPort, StarResultCode2.ErrorFailed);
    }

    async Task IPortAsync.DisconnectAsync() {
      await this.connectSocket();
    }

    private async void startListening() {
      await this.listenSync();
    }

    private async Task listenSync() {
      // With Partial, LoadAsync completes as soon as some bytes arrive, even fewer than the 256
      // requested.
      this.reader.InputStreamOptions = InputStreamOptions.Partial;
      List<Byte> recv_data = new List<Byte>();
      try {
      while (this.socket != null)
      {
        UInt32 loadedSize = await this.reader.LoadAsync(256);
        IBuffer data = reader.ReadBuffer(loadedSize);
        recv_data.AddRange(data.ToArray());

        // When the first chunk shows a larger total size, keep loading until the accumulated bytes
        // reach cutCount. For example, with cutCount 600 and a first load of 256, it requests 344.
        // If 200 arrive, the total becomes 456 and it requests 144 more, stopping at 600.
        int cutCount = ResponseParser.GetAllContentsSizeIfDevided(data);
        if(cutCount != -1)
        {
          IBuffer dataBuffer = new Windows.Storage.Streams.Buffer(0);

          while (cutCount - (long)loadedSize > 0) 
          {
            UInt32 addedSize = await this.reader.LoadAsync((uint)cutCount - loadedSize);
        
            dataBuffer = reader.ReadBuffer(addedSize);
            recv_data.AddRange(dataBuffer.ToArray());

            loadedSize = (UInt32)recv_data.ToArray().Length;
          }
          
          data = recv_data.ToArray().AsBuffer();
        }

        // The whole message is queued as one buffer, and the local list is cleared for the next
        // message.
        lock (this) 
        {
          this.recv_data.Add(data);
          recv_data.Clear();
          this.reader_event.Set();
        }
      }
      }
      catch{}
    }

    async Task<UInt32> IPortAsync.WriteAsync(IBuffer buffer, int timeout) {
      // One token covers all the StoreAsync calls together, so the timeout bounds the whole write,
      // not each call.
      CancellationTokenSource cancellation = new CancellationTokenSource();
      cancellation.CancelAfter(timeout);

      UInt32 writtenBytes = 0;
      UInt32 writingBytes = (UInt32)buffer.Length;

      while (writingBytes > 0) {
        // Writes only the remaining slice, starting at writtenBytes.
        this.writer.WriteBuffer(buffer, writtenBytes, writingBytes);

        UInt32 storedBytes = await this.writer.StoreAsync().AsTask(cancellation.Token);
        writtenBytes += storedBytes;
        writingBytes -= storedBytes;
      }

      // This equals buffer.Length once the loop has finished.
      UInt32 writtenSize = (UInt32)(buffer.Length - writingBytes);
      return writtenSize;
    }

    async Task<IBuffer> IPortAsync.ReadAsync(int timeout) {
      // The blocking wait runs on a thread-pool thread.
      return await Task.Run(() => this.receiveData(timeout));
    }

    private IBuffer receiveData(int timeout)
    {
      int size = this.recv_data.Count;
      if (size == 0)
      {
        // It waits only when the queue is empty, and the wait result is not used. If the wait
        // times out, the empty buffer below is returned.
        bool result = this.reader_event.WaitOne(timeout);
      }

      IBuffer buffer = new Windows.Storage.Streams.Buffer(0);

      if (this.recv_data.Count > 0) {
        lock (this) {
          buffer = this.recv_data[0];
          this.recv_data.RemoveAt(0);

          // The event is reset after one buffer is taken. If more remain queued, the next call
          // sees a nonzero Count and does not wait.
          this.reader_event.Reset();
        }
      }

      return buffer;
    }
  }
}
