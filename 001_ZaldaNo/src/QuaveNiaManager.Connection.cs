/*
 * Keeps a connection to a device open through VellaVik.Port and polls it in background loops,
 * turning status changes into client events. ConnectAsync and Open both go through openPort, which
 * creates and connects the port and then starts a printer status loop, a barcode loop, or both,
 * depending on the manager type. Both loops, the reconnect routine and clients calling LockAsync
 * share one SemaphoreSlim, so only one of them talks to the port at a time. Close cancels the
 * token sources and waits until each loop has flagged its port closed. When a loop finds
 * ChangeIsBarcodeReader set, it closes the port and, unless force stop was requested, starts
 * ChangeBarcodeReaderOption, which keeps retrying Open.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth.Rfcomm;
using Windows.Devices.Enumeration;
using Windows.Devices.Enumeration.Pnp;
using Windows.Foundation;
using Windows.Storage.Streams;
using ManagerType = ZaldaNo.QuaveNiaManagerType;
using OperationError = ZaldaNo.ResultException;
using Status = VellaVik.PrinterStatus;

namespace ZaldaNo
{
    using VellaVik;

    public sealed partial class QuaveNiaManager
    {
        /// <summary>
        /// Handle returned by AcquireLock after the shared semaphore has been taken; disposing it
        /// gives the semaphore back, which lets the polling loops run again.
        /// </summary>
        private class SemaphoreLock : IDisposable
        {
            /// <summary>
            /// Guards against a second Dispose releasing the semaphore again; a SemaphoreSlim
            /// created with a maximum count of 1 throws SemaphoreFullException when released while
            /// already free.
            /// </summary>
            bool _Disposed = false;

            System.Threading.SemaphoreSlim _Semaphore = null;

            public SemaphoreLock(System.Threading.SemaphoreSlim s)
            {
                _Semaphore = s;
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// The semaphore is released only when disposing is true. The finalizer passes false,
            /// so a lock that is never disposed never returns the semaphore, and the loops stay
            /// blocked.
            /// </summary>
            protected virtual void Dispose(Boolean disposing)
            {
                if (_Disposed)
                    return;

                if (disposing)
                {
                    _Semaphore.Release();
                }

                _Disposed = true;
            }

            ~SemaphoreLock()
            {
                Dispose(false);
            }
        }

        // Set by Client
        ManagerType _Type;
        /// <summary>
        /// Port name and settings are passed unchanged to Port.ConnectAsync. The "BT:" prefix of
        /// the name selects the Bluetooth-specific events, and the part after the prefix is
        /// compared with device names and container ids.
        /// </summary>
        String _PortName;
        String _PortSettings;
        /// <summary>
        /// Passed to the VellaVik.Port constructor each time a new port is created in openPort.
        /// </summary>
        int _Timeout;

        /// <summary>
        /// The five state fields start as Invalid in the constructor and are set back to Invalid by
        /// Close. In between, only the loops change them, and every change raises the matching
        /// event.
        /// </summary>
        private PrinterOnlineState _PrinterOnlineStatus;
        public PrinterOnlineState PrinterOnlineStatus
        {
            get { return _PrinterOnlineStatus; }
            private set { _PrinterOnlineStatus = value; }
        }
        private PrinterPaperState _PrinterPaperStatus;
        public PrinterPaperState PrinterPaperStatus
        {
            get { return _PrinterPaperStatus; }
            private set { _PrinterPaperStatus = value; }
        }
        private PrinterCoverState _PrinterCoverStatus;
        public PrinterCoverState PrinterCoverStatus
        {
            get { return _PrinterCoverStatus; }
            private set { _PrinterCoverStatus = value; }
        }
        private CashDrawerState _CashDrawerStatus;
        public CashDrawerState CashDrawerStatus
        {
            get { return _CashDrawerStatus; }
            private set { _CashDrawerStatus = value; }
        }

        private BarcodeReaderState _BarcodeReaderStatus;
        public BarcodeReaderState BarcodeReaderStatus
        {
            get { return _BarcodeReaderStatus; }
            private set { _BarcodeReaderStatus = value; }
        }

        /// <summary>
        /// Compared with the compulsion switch bit of each parsed status: when the two are equal,
        /// the drawer counts as open. With the default of true, a set switch means open.
        /// </summary>
        private Boolean _CashDrawerOpenActiveHigh;
        public Boolean CashDrawerOpenActiveHigh
        {
            get { return _CashDrawerOpenActiveHigh; }
            set { _CashDrawerOpenActiveHigh = value; }
        }

        private VellaVik.Port _Port;
        public VellaVik.Port Port
        {
            get { return _Port; }
            private set { _Port = value; }
        }

        /// <summary>
        /// Set at the start of openPort and cleared when no port results, by Close, and by each
        /// cancellation handler. The loops treat false as a stop request.
        /// </summary>
        private Boolean _IsOpened;
        private Boolean IsOpened { get => _IsOpened; set => _IsOpened = value; }

        private System.Threading.Tasks.Task _WatchPrinterTask;
        private System.Threading.Tasks.Task WatchPrinterTask { get => _WatchPrinterTask; set => _WatchPrinterTask = value; }
        /// <summary>
        /// Starts as true so that WaitToPortClosed returns at once for a loop that never ran. Each
        /// loop sets its flag to false on entry and back to true only in its cancellation handler.
        /// </summary>
        private Boolean IsWatchPrinterTaskPortClosed { get; set; } = true;

        private System.Threading.Tasks.Task _WatchBarcodeTask;
        private System.Threading.Tasks.Task WatchBarcodeTask { get => _WatchBarcodeTask; set => _WatchBarcodeTask = value; }
        private Boolean IsWatchBarcodeTaskPortClosed { get; set; } = true;

        /// <summary>
        /// Set when the accessory disappears or when ChangePortOption reports a mismatch. It makes
        /// both loops close the port and exit, and it is cleared by ChangeBarcodeReaderOption only
        /// after Open succeeds.
        /// </summary>
        private Boolean _ChangeIsBarcodeReader;
        private Boolean ChangeIsBarcodeReader
        {
            get { return _ChangeIsBarcodeReader; }
            set { _ChangeIsBarcodeReader = value; }
        }

        private Boolean _IsBarcodeReader;
        /// <summary>
        /// Set only by OnConnectWatcherUpdated.
        /// </summary>
        private Boolean IsBarcodeReader { get => _IsBarcodeReader; set => _IsBarcodeReader = value; }

        /// <summary>
        /// Single-slot semaphore created in the constructor; it is the one returned by GetSemaphore
        /// and wrapped by SemaphoreLock.
        /// </summary>
        private SemaphoreSlim _Semaphore;

        private PnpObjectWatcher _PnpObjectWatcher;
        private DeviceWatcher _DeviceWatcher;

        /// <summary>
        /// One token source for each loop and one for the reconnect routine. openPort recreates all
        /// three after each successful connect, and each cancellation handler disposes its own
        /// source and sets it to null.
        /// </summary>
        private System.Threading.CancellationTokenSource _tokenSource;
        private System.Threading.CancellationTokenSource _barcodeSource;
        private System.Threading.CancellationTokenSource _tokenSourceForceStop;

        // For Client
        public event EventHandler<Object> PrinterImpossibleEvent;
        public event EventHandler<Object> PrinterOnlineEvent;
        public event EventHandler<Object> PrinterOfflineEvent;
        public event EventHandler<Object> PrinterPaperReadyEvent;
        public event EventHandler<Object> PrinterPaperNearEmptyEvent;
        public event EventHandler<Object> PrinterPaperEmptyEvent;
        public event EventHandler<Object> PrinterCoverOpenEvent;
        public event EventHandler<Object> PrinterCoverCloseEvent;
        public event EventHandler<Object> CashDrawerOpenEvent;
        public event EventHandler<Object> CashDrawerCloseEvent;

        public event EventHandler<Object> BarcodeDataReceivedEvent;
        public event EventHandler<Object> BarcodeReaderImpossibleEvent;
        public event EventHandler<Object> BarcodeReaderConnectEvent;
        public event EventHandler<Object> BarcodeReaderDisconnectEvent;

        public event EventHandler<Object> AccessoryConnectSuccessEvent;
        public event EventHandler<Object> AccessoryConnectFailureEvent;
        public event EventHandler<Object> AccessoryDisconnectEvent;

        public event EventHandler<Object> StatusUpdatedEvent;

        /// <summary>
        /// Only stores the settings and resets state; no port is opened until ConnectAsync.
        /// </summary>
        public QuaveNiaManager([In] ManagerType type, [In] String portName, [In] String portSettings, [In] int timeout)
        {
            _Type = type;
            _PortName = portName;
            _PortSettings = portSettings;
            _Timeout = timeout;

            PrinterOnlineStatus = PrinterOnlineState.Invalid;
            PrinterPaperStatus = PrinterPaperState.Invalid;
            PrinterCoverStatus = PrinterCoverState.Invalid;
            CashDrawerStatus = CashDrawerState.Invalid;
            BarcodeReaderStatus = BarcodeReaderState.Invalid;

            CashDrawerOpenActiveHigh = true;

            _Semaphore = new SemaphoreSlim(1, 1);
        }

        ~QuaveNiaManager()
        {
        }

        private SemaphoreSlim GetSemaphore()
        {
            return _Semaphore;
        }

        /// <summary>
        /// Each raiser below calls its event only when it has handlers. The loops call them
        /// synchronously on their own thread while they still hold the shared semaphore, so a
        /// handler that blocks while waiting for LockAsync cannot get the lock until the handler
        /// returns.
        /// </summary>
        private void QuaveNiaManager_StatusUpdatedEvent(String args)
        {
            StatusUpdatedEvent?.Invoke(this, args);
        }

        private void QuaveNiaManager_BarcodeDataReceivedEvent(byte[] args)
        {
            BarcodeDataReceivedEvent?.Invoke(this, args);
        }

        private void QuaveNiaManager_BarcodeReaderImpossibleEvent()
        {
            BarcodeReaderImpossibleEvent?.Invoke(this, null);
        }

        private void QuaveNiaManager_BarcodeReaderConnectEvent()
        {
            BarcodeReaderConnectEvent?.Invoke(this, null);
        }

        private void QuaveNiaManager_BarcodeReaderDisconnectEvent()
        {
            BarcodeReaderDisconnectEvent?.Invoke(this, null);
        }

        private void QuaveNiaManager_AccessoryConnectSuccessEvent()
        {
            AccessoryConnectSuccessEvent?.Invoke(this, null);
        }

        private void QuaveNiaManager_AccessoryConnectFailureEvent()
        {
            AccessoryConnectFailureEvent?.Invoke(this, null);
        }

        private void QuaveNiaManager_AccessoryDisconnectEvent()
        {
            AccessoryDisconnectEvent?.Invoke(this, null);
        }

        private void QuaveNiaManager_PrinterImpossibleEvent()
        {
            PrinterImpossibleEvent?.Invoke(this, null);
        }

        private void QuaveNiaManager_PrinterOnlineEvent()
        {
            PrinterOnlineEvent?.Invoke(this, null);
        }

        private void QuaveNiaManager_PrinterOfflineEvent()
        {
            PrinterOfflineEvent?.Invoke(this, null);
        }

        private void QuaveNiaManager_PrinterPaperReadyEvent()
        {
            PrinterPaperReadyEvent?.Invoke(this, null);
        }

        private void QuaveNiaManager_PrinterPaperNearEmptyEvent()
        {
            PrinterPaperNearEmptyEvent?.Invoke(this, null);
        }

        private void QuaveNiaManager_PrinterPaperEmptyEvent()
        {
            PrinterPaperEmptyEvent?.Invoke(this, null);
        }

        private void QuaveNiaManager_PrinterCoverOpenEvent()
        {
            PrinterCoverOpenEvent?.Invoke(this, null);
        }

        private void QuaveNiaManager_PrinterCoverCloseEvent()
        {
            PrinterCoverCloseEvent?.Invoke(this, null);
        }

        private void QuaveNiaManager_CashDrawerOpenEvent()
        {
            CashDrawerOpenEvent?.Invoke(this, null);
        }

        private void QuaveNiaManager_CashDrawerCloseEvent()
        {
            CashDrawerCloseEvent?.Invoke(this, null);
        }

        /// <summary>
        /// The operation handed out by ConnectAsync. openPort writes connection exceptions into its
        /// Failure when errorReportLevel is 1 or more.
        /// </summary>
        AsyncOperationWrapper ConnectOperation
        {
            get;
            set;
        }

        public Windows.Foundation.IAsyncOperation<bool> ConnectAsync()
        {
            // A second connect while already open returns an operation that yields false and
            // carries an ErrorInProcess failure; the port is not touched.
            if (IsOpened)
            {
                ConnectOperation = new AsyncOperationWrapper(AsyncInfo.Run<bool>((token) => Task.Run(() => { return false; })));
                ConnectOperation.Failure = new OperationError(StringLookup.a("", 59574), StarResultCode.ErrorInProcess);
            }
            else
            {
                // The wrapper is in place before the port opens, so a failure reported at once reaches it.
                ConnectOperation = new AsyncOperationWrapper(null);
                // Level 1 makes openPort record a connect exception in ConnectOperation.Failure
                // instead of only returning false.
                ConnectOperation.BaseOperation = openPort(1).AsAsyncOperation();
            }

            return ConnectOperation;
        }

        /// <summary>
        /// Uses level 0, so reconnect attempts from ChangeBarcodeReaderOption never overwrite the
        /// failure of the client's ConnectAsync.
        /// </summary>
        async Task<Boolean> Open()
        {
            return await openPort(0);
        }

        /// <summary>
        /// Returns true if a port already exists or a new one connected; returns false after
        /// closing and discarding the port when connecting throws. IsOpened is set first, so the
        /// loops it starts see it as true, and the finally clears it again whenever no port
        /// remains.
        /// </summary>
        async Task<Boolean> openPort(int errorReportLevel)
        {
            // Set check variable for task loop.
            this.IsOpened = true;

            try
            {
                try
                {
                    // An existing port is reused as is. No new token sources are made and no loop
                    // is started, and the finally keeps IsOpened true because Port is not null.
                    if (this.Port != null)
                    {
                        return true;
                    }

                    this.Port = new VellaVik.Port(_Timeout);

                    await this.Port.ConnectAsync(_PortName, _PortSettings);
                }
                catch (Exception ex)
                {
                    // The half-created port is closed and set to null here, so the finally below
                    // resets IsOpened and the next attempt builds a fresh port.
                    if (this.Port != null)
                    {
                        this.Port.Close();
                        this.Port = null;
                    }

                    if (1 <= errorReportLevel && ConnectOperation != null)
                    {
                        ConnectOperation.Failure = ex;
                    }

                    return false;
                }

                // ChangeIsBarcodeReader is still true here only when the call comes from
                // ChangeBarcodeReaderOption, which clears the flag after Open returns. So for a
                // "BT:" port, this event marks a successful reconnect.
                if (_PortName.StartsWith("BT:") && ChangeIsBarcodeReader == true)
                {
                    QuaveNiaManager_AccessoryConnectSuccessEvent();
                }

                // Fresh sources are needed because the loops dispose their sources and set them to
                // null when they stop.
                _tokenSource = new System.Threading.CancellationTokenSource();
                _barcodeSource = new System.Threading.CancellationTokenSource();
                _tokenSourceForceStop = new System.Threading.CancellationTokenSource();

                // Standard and WithBarcodeReader get the printer status loop; WithBarcodeReader
                // and OnlyBarcodeReader get the barcode loop, so WithBarcodeReader runs both.
                if (_Type == ManagerType.Standard || _Type == ManagerType.WithBarcodeReader)
                {
                    // Start task just only one time
                    try
                    {
                        // A new loop is started when none has been stored yet or the stored task
                        // is not in the Running state.
                        if (WatchPrinterTask == null || WatchPrinterTask.Status != TaskStatus.Running)
                        {
                            WatchPrinterTask = Task.Factory.StartNew(WatchPrinterTaskLoop, _tokenSource.Token);
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }

                if (_Type == ManagerType.WithBarcodeReader || _Type == ManagerType.OnlyBarcodeReader)
                {
                    try
                    {
                        if (WatchBarcodeTask == null || WatchBarcodeTask.Status != TaskStatus.Running)
                        {
                            WatchBarcodeTask = Task.Factory.StartNew(WatchBarcodeTaskLoop, _barcodeSource.Token);
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            finally
            {
                // Runs on every exit path, including the early return and the failed connect.
                // IsOpened stays true only while a port object exists.
                if (this.Port == null)
                {
                    this.IsOpened = false;
                }
            }

            return true;
        }

        public Windows.Foundation.IAsyncOperation<Boolean> DisconnectAsync()
        {
            return Close().AsAsyncOperation();
        }

        /// <summary>
        /// Only requests cancellation. The loops themselves close Port and clear their flags in
        /// their cancellation handlers, and after waiting for that, all states are reset to
        /// Invalid.
        /// </summary>
        async Task<Boolean> Close()
        {
            // StopWatch TaskLoop
            if (_tokenSource != null)
            {
                _tokenSource.Cancel();
            }
            if (_barcodeSource != null)
            {
                _barcodeSource.Cancel();
            }
            if (_tokenSourceForceStop != null)
            {
                _tokenSourceForceStop.Cancel();
            }

            // The loops check cancellation only after taking the semaphore, so this wait also
            // lasts as long as a client holds a lock from LockAsync.
            await this.WaitToPortClosed();

            PrinterOnlineStatus = PrinterOnlineState.Invalid;
            PrinterPaperStatus = PrinterPaperState.Invalid;
            PrinterCoverStatus = PrinterCoverState.Invalid;
            CashDrawerStatus = CashDrawerState.Invalid;
            BarcodeReaderStatus = BarcodeReaderState.Invalid;

            IsOpened = false;

            return true;
        }

        /// <summary>
        /// Polls both flags every 10 ms with no time limit.
        /// </summary>
        private async Task WaitToPortClosed()
        {
            while (IsWatchPrinterTaskPortClosed == false || IsWatchBarcodeTaskPortClosed == false)
            {
                await Task.Delay(10);
            }
        }

        /// <summary>
        /// Gives the client the same semaphore the loops use, so both loops pause between
        /// iterations until the returned object is disposed.
        /// </summary>
        public Windows.Foundation.IAsyncOperation<IDisposable> LockAsync()
        {
            return AcquireLock().AsAsyncOperation();
        }

        private async Task<IDisposable> AcquireLock()
        {
            await _Semaphore.WaitAsync();

            return new SemaphoreLock(_Semaphore);
        }

        /// <summary>
        /// Sends one initial command, then repeatedly sends a query, reads a reply whose first four
        /// bytes match the query, and uses the fifth byte as flags. Bit 0x02 sets Connect or
        /// Disconnect; bit 0x01 starts a length-prefixed data transfer that is raised as
        /// BarcodeDataReceivedEvent. With no reply within the timeout, the state becomes
        /// Impossible. Each iteration holds the semaphore from start to finish.
        /// </summary>
        async void WatchBarcodeTaskLoop()
        {
            IsWatchBarcodeTaskPortClosed = false;

            // Milliseconds that a reply may take, measured with the stopwatches below; 65536 is
            // the largest data transfer buffer.
            long timeout = 1000;
            int maxDataSize = 65536;

            Byte[] buffer;

            await GetSemaphore().WaitAsync();

            try
            {
                try
                {
                    // Any exception in this first write, including cancellation, is swallowed.
                    // Cancellation is then noticed by the checks at the top of the main loop.
                    if (_barcodeSource.IsCancellationRequested)
                    {
                        var t = _barcodeSource.Token;
                        t.ThrowIfCancellationRequested();
                    }

                    buffer = new Byte[] { 27, 29, 66, 51 };
                    await Port.WriteAsync(buffer.AsBuffer());
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                GetSemaphore().Release();
            }

            await Task.Delay(200);

            while (true)
            {
                await GetSemaphore().WaitAsync();

                try
                {
                    // Checked first in every pass, so an accessory change or a Close ends the loop
                    // through the cancellation handler, which closes the port.
                    if (ChangeIsBarcodeReader == true || IsOpened == false)
                    {
                        throw new OperationCanceledException();
                    }

                    if (_barcodeSource.IsCancellationRequested)
                    {
                        var t = _barcodeSource.Token;
                        t.ThrowIfCancellationRequested();
                    }

                    await Task.Delay(200);

                    // Whatever is pending is read and discarded before the query, so older bytes
                    // are not part of receiveData when the reply header is searched.
                    await Port.ReadAsync(500);

                    // Is Barcode connected?
                    buffer = new Byte[] { 27, 29, 66, 49 };
                    await Port.WriteAsync(buffer.AsBuffer());

                    Byte n = 0x00;

                    int size = 0;

                    Boolean bPacketFinished = false;

                    Stopwatch _stopwatch = new Stopwatch();
                    _stopwatch.Start();

                    // The reply is collected here from offset 0. If more than 1024 bytes build up
                    // without a match, Array.Copy throws, and the pass ends in the general catch.
                    Byte[] receiveData = new Byte[1024];

                    while (true)
                    {
                        IBuffer r = await Port.ReadAsync(500);

                        if (r.Length > 0)
                        {
                            Array.Copy(r.ToArray(), 0, receiveData, size, (int)r.Length);
                            size += (int)r.Length;

                            if (5 <= size)
                            {
                                // Tries every start position that leaves room for the four header
                                // bytes plus the flag byte; with size 7, positions 0, 1 and 2 are
                                // checked.
                                for (int i = 0; i <= (size - 5); i++)
                                {
                                    if ((receiveData[i + 0] == 27) &&
                                        (receiveData[i + 1] == 29) &&
                                        (receiveData[i + 2] == 66) &&
                                        (receiveData[i + 3] == 49))
                                    {
                                        n = receiveData[i + 4];

                                        bPacketFinished = true;

                                        break;
                                    }
                                }
                            }

                            if (bPacketFinished == true)
                            {
                                _stopwatch.Reset();

                                break;
                            }
                        }

                        // The stopwatch keeps running across reads, so the wait ends once more
                        // than 1000 ms have passed in total without a matching header, however
                        // many empty reads happened.
                        _stopwatch.Stop();
                        if (_stopwatch.ElapsedMilliseconds > timeout)
                        {
                            _stopwatch.Reset();
                            break;
                        }
                        else
                        {
                            _stopwatch.Start();
                            continue;
                        }
                    }

                    if (bPacketFinished == true)
                    {
                        // Events fire only on a change, so a reader that stays connected raises
                        // BarcodeReaderConnectEvent once, not on every poll.
                        if ((n & 0x02) != 0x00)
                        {
                            if (BarcodeReaderStatus != BarcodeReaderState.Connect)
                            {
                                BarcodeReaderStatus = BarcodeReaderState.Connect;

                                QuaveNiaManager_BarcodeReaderConnectEvent();
                            }
                        }
                        else
                        {
                            if (BarcodeReaderStatus != BarcodeReaderState.Disconnect)
                            {
                                BarcodeReaderStatus = BarcodeReaderState.Disconnect;

                                QuaveNiaManager_BarcodeReaderDisconnectEvent();
                            }
                        }

                        // Data is waiting: the input is drained again, a second query is sent, and
                        // the reply carries a two-byte length ahead of the data.
                        if ((n & 0x01) != 0x00)
                        {
                            await Port.ReadAsync(500);

                            buffer = new Byte[] { 27, 29, 66, 50 };
                            await Port.WriteAsync(buffer.AsBuffer());

                            int cashBuffer = 0;
                            size = 0;
                            bPacketFinished = false;
                            int offset = 0;

                            receiveData = new Byte[maxDataSize];
                            int totalLength = 0;

                            // Zero-length reads do not end this wait by themselves; only more than
                            // 1000 ms since the restart does, and then bPacketFinished stays false
                            // and nothing is raised.
                            _stopwatch.Restart();
                            while (true)
                            {
                                IBuffer r = await Port.ReadAsync(500);

                                if (r.Length == 0)
                                {
                                    if (_stopwatch.ElapsedMilliseconds > timeout)
                                    {
                                        break;
                                    }
                                    continue;
                                }

                                Array.Copy(r.ToArray(), 0, receiveData, size, (int)r.Length);
                                size += (int)r.Length;

                                totalLength += (int)r.Length;

                                if (6 <= size)
                                {
                                    for (int i = 0; i <= (size - 6); i++)
                                    {
                                        if ((receiveData[i + 0] == 27) &&
                                            (receiveData[i + 1] == 29) &&
                                            (receiveData[i + 2] == 66) &&
                                            (receiveData[i + 3] == 50))
                                        {
                                            // Little-endian length: the low byte plus 256 times
                                            // the high byte; bytes 0x10, 0x00 give 16, and bytes
                                            // 0x00, 0x01 give 256.
                                            cashBuffer = ((0xFF & receiveData[i + 4]) + ((0xFF & receiveData[i + 5]) * 256));

                                            // After this step, size counts only data bytes already
                                            // received and offset points at the first of them.
                                            // With the header at i = 2 and size 20, size becomes
                                            // 12 and offset 8.
                                            size -= (i + 6); //Set offset for remain buffer
                                            offset = i + 6; //Set start position for receive data

                                            bPacketFinished = true;

                                            break;
                                        }
                                    }
                                }

                                if (bPacketFinished == true)
                                {
                                    break;
                                }
                            }

                            if ((bPacketFinished == true) &&
                                (cashBuffer <= maxDataSize))
                            {
                                _stopwatch.Restart();
                                while (true)
                                {
                                    // Keeps reading until the announced length is present or 1000
                                    // ms pass. Bytes are appended at totalLength, the end of
                                    // everything received so far, so the data stays contiguous
                                    // from offset.
                                    if (size >= cashBuffer)
                                    {
                                        break;
                                    }

                                    IBuffer r = await Port.ReadAsync(500);

                                    if (r.Length > 0)
                                    {
                                        size += (int)r.Length;

                                        Array.Copy(r.ToArray(), 0, receiveData, totalLength, (int)r.Length);

                                        totalLength += (int)r.Length;
                                    }

                                    if (cashBuffer > size)
                                    {
                                        _stopwatch.Stop();
                                        if (_stopwatch.ElapsedMilliseconds > timeout)
                                        {
                                            _stopwatch.Reset();
                                            break;
                                        }
                                        else
                                        {
                                            _stopwatch.Start();
                                        }
                                    }
                                }

                                // A timeout with fewer bytes than announced drops the partial
                                // data. When extra bytes arrive, only the first cashBuffer bytes
                                // after the header are raised.
                                if (size >= cashBuffer)
                                {
                                    Byte[] data = new Byte[cashBuffer];

                                    Array.Copy(receiveData, offset, data, 0, cashBuffer);

                                    QuaveNiaManager_BarcodeDataReceivedEvent(data);
                                }
                            }

                            receiveData = null;
                        }
                    }
                    else
                    {
                        // No matching reply within the timeout: the reader counts as Impossible,
                        // and the event fires only on the change into that state.
                        if (BarcodeReaderStatus != BarcodeReaderState.Impossible)
                        {
                            BarcodeReaderStatus = BarcodeReaderState.Impossible;

                            QuaveNiaManager_BarcodeReaderImpossibleEvent();
                        }
                    }

                    _stopwatch = null;
                    receiveData = null;
                }
                catch (OperationCanceledException)
                {
                    if (_barcodeSource != null)
                    {
                        _barcodeSource.Dispose();
                        _barcodeSource = null;
                    }

                    if (Port != null)
                    {
                        Port.Close();
                        Port = null;
                    }

                    IsWatchBarcodeTaskPortClosed = true;

                    IsOpened = false;

                    break;
                }
                catch (Exception ex)
                {
                    // Other errors keep the loop running. ErrorCheckingStateTransitions is async
                    // void and not awaited, so the flag it may set is seen only in a later pass.
                    ReportException(ex);

                    // Error Check and Change State
                    ErrorCheckingStateTransitions(ex);
                }
                finally
                {
                    GetSemaphore().Release();
                }
            }

            // Only an exit caused by an accessory change starts the reconnect routine. After a
            // Close, the force-stop source is already cancelled, so no reconnect starts.
            if (ChangeIsBarcodeReader == true && _tokenSourceForceStop.IsCancellationRequested == false)
            {
                await Task.Factory.StartNew(ChangeBarcodeReaderOption, _tokenSourceForceStop.Token);
            }
        }

        /// <summary>
        /// IsBarcodeReader ends up false only when the device name equals the port name without its
        /// first three characters, as "X" for "BT:X". Port names shorter than three characters make
        /// Remove throw.
        /// </summary>
        void OnConnectWatcherUpdated(DeviceWatcher sender, DeviceInformation args)
        {
            IsBarcodeReader = true;

            if (args.Name == _PortName.Remove(0, 3))
            {
                IsBarcodeReader = false;
            }
        }

        // Use Bluetooth Serial Port Protocol (SPP) accessory
        void connectWatcher(PnpObjectWatcher watcher, PnpObject o)
        {
            object containerId;
            object isPresent;

            // The part of the port name after its first three characters is compared with the
            // container id. When that device reports IsPresent as false, both loops are told to
            // stop and AccessoryDisconnectEvent is raised.
            if (o.Properties.TryGetValue("System.Devices.ContainerId", out containerId) == true)
            {
                if (containerId != null)
                {
                    if (containerId.ToString() == _PortName.Remove(0, 3))
                    {
                        if (o.Properties.TryGetValue("System.Devices.IsPresent", out isPresent) == true)
                        {
                            bool isOnline = (bool)isPresent;

                            if (isOnline == false)
                            {
                                ChangeIsBarcodeReader = true;
                                QuaveNiaManager_AccessoryDisconnectEvent();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// About once a second, reads the parsed status under the semaphore, maps it to the online,
        /// paper, cover and drawer states, and raises events only on changes. Any change, and at
        /// least every five minutes, also produces an XML status string for StatusUpdatedEvent.
        /// </summary>
        private async void WatchPrinterTaskLoop()
        {
            IsWatchPrinterTaskPortClosed = false;

            // Held as uint so that the elapsed-time check in the finally keeps working after
            // Environment.TickCount wraps around.
            uint FireTime = (uint)Environment.TickCount;

            // Printer Task Loop
            while (true)
            {
                await GetSemaphore().WaitAsync();

                bool notifyStatus = false;

                try
                {
                    if (ChangeIsBarcodeReader == true || IsOpened == false)
                    {
                        throw new OperationCanceledException();
                    }

                    if (_tokenSource.IsCancellationRequested)
                    {
                        var t = _tokenSource.Token;
                        t.ThrowIfCancellationRequested();
                    }

                    if (Port != null)
                    {
                        Status p = await Port.GetParsedStatusAsync();

                        // An empty status counts as a failure and goes to the general catch, which
                        // marks all printer states Impossible.
                        if (p.RawStatus.Length == 0)
                        {
                            throw new Exception("RawStatus zero length");
                        }

                        if (p.Offline == false)
                        {
                            if (PrinterOnlineStatus != PrinterOnlineState.Online)
                            {
                                PrinterOnlineStatus = PrinterOnlineState.Online;
                                QuaveNiaManager_PrinterOnlineEvent();
                                notifyStatus = true;
                            }
                        }
                        else
                        {
                            if (PrinterOnlineStatus != PrinterOnlineState.Offline)
                            {
                                PrinterOnlineStatus = PrinterOnlineState.Offline;
                                QuaveNiaManager_PrinterOfflineEvent();
                                notifyStatus = true;
                            }
                        }

                        if (p.RawStatus.Length != 0)
                        {
                            // Paper priority: empty wins over near-empty, and near-empty is
                            // reported for either the inner or the outer sensor; otherwise the
                            // paper is Ready.
                            if (p.ReceiptPaperEmpty == true)
                            {
                                if (PrinterPaperStatus != PrinterPaperState.Empty)
                                {
                                    PrinterPaperStatus = PrinterPaperState.Empty;
                                    QuaveNiaManager_PrinterPaperEmptyEvent();
                                    notifyStatus = true;
                                }
                            }
                            else if (p.ReceiptPaperNearEmptyInner == true || p.ReceiptPaperNearEmptyOuter == true)
                            {
                                if (PrinterPaperStatus != PrinterPaperState.NearEmpty)
                                {
                                    PrinterPaperStatus = PrinterPaperState.NearEmpty;
                                    QuaveNiaManager_PrinterPaperNearEmptyEvent();
                                    notifyStatus = true;
                                }
                            }
                            else
                            {
                                if (PrinterPaperStatus != PrinterPaperState.Ready)
                                {
                                    PrinterPaperStatus = PrinterPaperState.Ready;
                                    QuaveNiaManager_PrinterPaperReadyEvent();
                                    notifyStatus = true;
                                }
                            }

                            if (p.CoverOpen == true)
                            {
                                if (PrinterCoverStatus != PrinterCoverState.Open)
                                {
                                    PrinterCoverStatus = PrinterCoverState.Open;
                                    QuaveNiaManager_PrinterCoverOpenEvent();
                                    notifyStatus = true;
                                }
                            }
                            else
                            {
                                if (PrinterCoverStatus != PrinterCoverState.Close)
                                {
                                    PrinterCoverStatus = PrinterCoverState.Close;
                                    QuaveNiaManager_PrinterCoverCloseEvent();
                                    notifyStatus = true;
                                }
                            }

                            // With CashDrawerOpenActiveHigh false, a switch value of false means
                            // Open and true means Close.
                            if (p.CompulsionSwitch == CashDrawerOpenActiveHigh)
                            {
                                if (CashDrawerStatus != CashDrawerState.Open)
                                {
                                    CashDrawerStatus = CashDrawerState.Open;
                                    QuaveNiaManager_CashDrawerOpenEvent();
                                    notifyStatus = true;
                                }
                            }
                            else
                            {
                                if (CashDrawerStatus != CashDrawerState.Close)
                                {
                                    CashDrawerStatus = CashDrawerState.Close;
                                    QuaveNiaManager_CashDrawerCloseEvent();
                                    notifyStatus = true;
                                }
                            }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    if (_tokenSource != null)
                    {
                        _tokenSource.Dispose();
                        _tokenSource = null;
                    }

                    // Port
                    if (Port != null)
                    {
                        Port.Close();
                        Port = null;
                    }

                    IsWatchPrinterTaskPortClosed = true;

                    // Port Closed
                    IsOpened = false;

                    break;
                }
                catch (Exception ex)
                {
                    // Available Function <-> Not Available Function
                    if (PrinterOnlineStatus != PrinterOnlineState.Impossible)
                    {
                        PrinterOnlineStatus = PrinterOnlineState.Impossible;
                        PrinterPaperStatus = PrinterPaperState.Impossible;
                        PrinterCoverStatus = PrinterCoverState.Impossible;
                        CashDrawerStatus = CashDrawerState.Impossible;

                        QuaveNiaManager_PrinterImpossibleEvent();

                        notifyStatus = true;
                    }

                    ReportException(ex);

                    // Error Check and Change State
                    ErrorCheckingStateTransitions2(ex);
                }
                finally
                {
                    // Forces a status string after 300000 ms, five minutes. The subtraction of a
                    // long value cast to uint survives wraparound: FireTime 4294967040 (tick -256)
                    // and a later tick of 100 give 356.
                    if ((uint)(Environment.TickCount - FireTime) >= (60000 * 5))
                    {
                        notifyStatus = true;
                    }

                    if (notifyStatus == true)
                    {
                        // Builds bit flags from the current states. For example, offline, near
                        // empty, cover closed and drawer open give 0x08000000 | 0x4 | 0x04000000 =
                        // 201326596, written in decimal; the Impossible state always gives
                        // 134217728 alone.
                        int value = 0;

                        if (PrinterOnlineStatus != PrinterOnlineState.Impossible)
                        {
                            if (PrinterOnlineStatus == PrinterOnlineState.Offline)
                            {
                                value |= 0x08000000;
                            }

                            if (PrinterPaperStatus == PrinterPaperState.Empty)
                            {
                                value |= 0x00000004;
                                value |= 0x00000008;
                            }
                            else if (PrinterPaperStatus == PrinterPaperState.NearEmpty)
                            {
                                value |= 0x00000004;
                            }

                            if (PrinterCoverStatus == PrinterCoverState.Open)
                            {
                                value |= 0x20000000;
                            }

                            if (CashDrawerStatus == CashDrawerState.Open)
                            {
                                value |= 0x04000000;
                            }
                        }
                        else
                        {
                            value = 0x08000000;
                        }

                        string s = String.Format("<Initialization status value=\"{0}\"/>", value);

                        // Notify
                        QuaveNiaManager_StatusUpdatedEvent(s);

                        // The five-minute period restarts from every notification, not only from
                        // forced ones.
                        FireTime = (uint)System.Environment.TickCount;
                    }

                    GetSemaphore().Release();
                }

                // The pause happens outside the semaphore, which gives the barcode loop and
                // LockAsync callers their turn between polls.
                await Task.Delay(1000);
            }

            if (ChangeIsBarcodeReader == true && _tokenSourceForceStop.IsCancellationRequested == false)
            {
                await Task.Factory.StartNew(ChangeBarcodeReaderOption, _tokenSourceForceStop.Token);
            }
        }

        /// <summary>
        /// Retries the connection every five seconds while holding the semaphore, so lock callers
        /// may wait up to that long. It stops once Open succeeds or the force-stop source is
        /// cancelled. A failed attempt on a "BT:" port raises AccessoryConnectFailureEvent, and
        /// other exceptions are ignored and retried.
        /// </summary>
        async void ChangeBarcodeReaderOption()
        {
            while (true)
            {
                await GetSemaphore().WaitAsync();

                try
                {
                    if (_tokenSourceForceStop.IsCancellationRequested)
                    {
                        var t = _tokenSourceForceStop.Token;
                        t.ThrowIfCancellationRequested();
                    }

                    // When Close cancels the force-stop source, this delay throws
                    // TaskCanceledException, which derives from OperationCanceledException, so the
                    // cancellation handler below runs.
                    await Task.Delay(5000, _tokenSourceForceStop.Token);

                    // The loops started by Open first wait for the semaphore. This pass holds it
                    // until after the flag below is cleared, so the new loops never see the stale
                    // flag and stop.
                    if (await Open())
                    {
                        ChangeIsBarcodeReader = false;
                        break;
                    }

                    if (_PortName.StartsWith("BT:"))
                    {
                        QuaveNiaManager_AccessoryConnectFailureEvent();
                    }
                }
                catch (OperationCanceledException)
                {
                    // Same cleanup as the loops, but the port-closed flags are left alone because
                    // this routine does not own a loop.
                    if (_tokenSourceForceStop != null)
                    {
                        _tokenSourceForceStop.Dispose();
                        _tokenSourceForceStop = null;
                    }

                    if (Port != null)
                    {
                        Port.Close();
                        Port = null;
                    }

                    IsOpened = false;

                    break;
                }
                catch (Exception)
                {
                }
                finally
                {
                    GetSemaphore().Release();
                }
            }
        }

        IAsyncOperation<Boolean> ChangePortOptionAsync(String portName)
        {
            return ChangePortOption(portName).AsAsyncOperation();
        }

        /// <summary>
        /// Returns true for a "BT:" name when no Bluetooth printers are found, when no printer name
        /// contains the name without its first four characters, or when the search throws. Any
        /// match, or a name without the prefix, returns false. For example, "BT:ABC1" searches for
        /// "BC1".
        /// </summary>
        async Task<Boolean> ChangePortOption(String portName)
        {
            Boolean result = false;

            if (portName.StartsWith("BT:"))
            {
                try
                {
                    String value = portName.Remove(0, 4);

                    ProductInformationCollection printers = await ProductInformation.FindAllAsync(PrinterInterfaceType.Bluetooth);

                    if (printers.Count == 0)
                    {
                        result = true;
                    }

                    // A later match overrides earlier mismatches and stops the search, so one
                    // matching name is enough for false.
                    foreach (var v in printers)
                    {
                        if (!v.Name.Contains(value))
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// A true result from ChangePortOption is taken as the accessory having gone: both loops
        /// are told to stop, and the barcode reader becomes Impossible, with its event raised only
        /// on that change.
        /// </summary>
        async void ErrorCheckingStateTransitions(Exception x)
        {
            if (await ChangePortOptionAsync(_PortName))
            {
                ChangeIsBarcodeReader = true;

                if (BarcodeReaderStatus != BarcodeReaderState.Impossible)
                {
                    BarcodeReaderStatus = BarcodeReaderState.Impossible;

                    QuaveNiaManager_BarcodeReaderImpossibleEvent();
                }
            }
        }

        /// <summary>
        /// If no RFCOMM serial-port services are found and no change is pending yet, both loops are
        /// told to stop and AccessoryDisconnectEvent is raised once.
        /// </summary>
        async void ErrorCheckingAccessoryTransitions(Exception x)
        {
            var deviceInformationCollection = await DeviceInformation.FindAllAsync(RfcommDeviceService.GetDeviceSelector(RfcommServiceId.SerialPort));

            if (deviceInformationCollection.Count == 0 && ChangeIsBarcodeReader == false)
            {
                ChangeIsBarcodeReader = true;
                QuaveNiaManager_AccessoryDisconnectEvent();
            }
        }

        /// <summary>
        /// The printer-loop version of the same check: it sets only the flag and leaves the barcode
        /// state and its events alone.
        /// </summary>
        async void ErrorCheckingStateTransitions2(Exception x)
        {
            if (await ChangePortOptionAsync(_PortName))
            {
                ChangeIsBarcodeReader = true;
            }
        }
    }
}
