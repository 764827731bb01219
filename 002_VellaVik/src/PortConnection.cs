/*
 * Wraps a printer connection for WinRT callers. ConnectAsync picks a transport (IPortAsync) and a
 * matching status helper (IPrinterStatusQuery) from the id prefix, or from the device's ProductId,
 * plus markers in portSettings, and then opens the transport. Raw writes and reads go straight to
 * the transport, while status, checked-block, firmware and online queries go through the helper,
 * which shares that transport. Parameterless overloads use the timeout fixed at construction, and
 * overloads that take a timeout check that it is zero or more, or exactly -1. A successful
 * ConnectAsync must come before any other call, and Close or Dispose releases the transport.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Windows.Foundation.Metadata;
using Windows.Storage.Streams;

namespace VellaVik
{
    /// <summary>
    /// WinRT metadata marks the class as activatable both through its parameterless constructor and
    /// through IPortFactory, as agile, and as usable from either threading model.
    /// </summary>
    [global::Windows.Foundation.Metadata.Version(17367040u)]
    [global::Windows.Foundation.Metadata.Activatable(17367040u)]
    [global::Windows.Foundation.Metadata.Activatable(typeof(global::VellaVik.IPortFactory), 17367040u)]
    [global::Windows.Foundation.Metadata.MarshalingBehaviorAttribute(global::Windows.Foundation.Metadata.MarshalingType.Agile)]
    [global::Windows.Foundation.Metadata.ThreadingAttribute(global::Windows.Foundation.Metadata.ThreadingModel.Both)]
    internal sealed class PortConnection : global::System.IDisposable, IPort
    {
        /// <summary>
        /// The hold print timeout.
        /// </summary>
        int _HoldPrintTimeout;

        /// <summary>
        /// Setting this stores the value and, once a status helper exists, forwards it at once. The
        /// null check lets the constructors set it before any connection is made.
        /// </summary>
        public int HoldPrintTimeout
        {
            get { return this._HoldPrintTimeout; }
            set { this._HoldPrintTimeout = value; if (StatusQuery != null) StatusQuery.HoldPrintTimeout = value; }
        }

        /// <summary>
        /// Backing field for the status helper, which ConnectAsync creates.
        /// </summary>
        IPrinterStatusQuery _StatusQuery;

        /// <summary>
        /// Assigning a helper copies the current HoldPrintTimeout into it, so a value set before
        /// ConnectAsync reaches each new helper. The setter dereferences the new value, so null
        /// must not be assigned.
        /// </summary>
        private IPrinterStatusQuery StatusQuery
        {
            get { return this._StatusQuery; }
            set { this._StatusQuery = value; this._StatusQuery.HoldPrintTimeout = this.HoldPrintTimeout; }
        }

        /// <summary>
        /// Default timeout used by ConnectAsync and by every parameterless overload. It is fixed at
        /// construction, either to 30000 or to the validated constructor argument.
        /// </summary>
        int timeout;
        /// <summary>
        /// Transport created by ConnectAsync and passed into the helper's constructor, so both talk
        /// over the same connection. It is null before connecting and after disposal, and any read,
        /// write or status call then fails with a NullReferenceException.
        /// </summary>
        internal IPortAsync communication;

        /// <summary>
        /// Initializes a new instance of the <see cref="PortConnection"/> class.
        /// </summary>
        public PortConnection()
        {
            // The parameterless constructor sets the call timeout and the hold print timeout to
            // the same 30000.
            this.timeout = 30000;
            this.HoldPrintTimeout = 30000;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PortConnection"/> class.
        /// </summary>
        /// <param name="timeout">Timeout.</param>
        public PortConnection([In] int timeout)
        {
            this.timeout = timeout;
            // Accepts 0 and above, or exactly -1. For example, 500 and -1 pass, while -2 throws
            // and aborts construction.
            if (!(this.timeout >= 0 || this.timeout == -1))
            {
                throw new ArgumentOutOfRangeException();
            }

            // The hold print timeout reuses the validated value. No helper exists yet, so only the
            // field is set.
            this.HoldPrintTimeout = timeout;
        }

        /// <summary>
        /// Release transmission line.
        /// </summary>
        ~PortConnection()
        {
            // Runs only for instances that were never closed, because explicit disposal suppresses
            // finalization.
            this.Dispose(false);
        }

        /// <summary>
        /// Required arguments: id, portSettings
        /// Optional arguments: timeout
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="portSettings">Port settings.</param>
        [DefaultOverload]
        public Windows.Foundation.IAsyncAction ConnectAsync(string id, string portSettings)
        {
            // Wraps the local async method in a WinRT IAsyncAction. Exceptions from the id checks
            // are captured by the task, so they surface through the returned action and not at
            // call time.
            return ConnectByName(id).AsAsyncAction();

            async Task ConnectByName(string id)
            {
                // The id is upper-cased (culture-sensitive) and tested against a prefix from
                // XorTextHelper. Ids with this prefix are resolved against the Bluetooth devices
                // found by PrinterDevice.FindAllAsync.
                if (id.ToUpper().StartsWith(XorTextHelper.XorText("ëĤǤ", 58356)))
                {
                    var deviceList = await PrinterDevice.FindAllAsync(ConnectionType.Bluetooth);
                    foreach (PrinterDevice info in deviceList)
                    {
                        // A device matches when its Name contains the id minus its first three
                        // characters, or when its MacAddress equals that remainder upper-cased.
                        // For example, a remainder of aa:bb:cc:dd:ee:ff matches a device whose
                        // MacAddress is AA:BB:CC:DD:EE:FF. The first matching device in
                        // enumeration order wins.
                        if ((info.Name.Contains(id.Remove(0, 3))) || (info.MacAddress == id.Remove(0, 3).ToUpperInvariant()))
                        {
                            // Delegates to the PrinterDevice overload, which picks the transport
                            // and helper and then connects. Returning here skips both the failure
                            // throw and the connect call at the end of this method.
                            await ConnectAsync(info, portSettings);
                            return;
                        }
                        else if (id.ToUpper().Equals(XorTextHelper.XorText("ëĤǤ", 58356)))
                        {
                            await ConnectAsync(info, portSettings);
                            return;
                        }
                    }
                    // Reached when no enumerated device was chosen, including when FindAllAsync
                    // returned no devices.
                    throw new StarPortException(XorTextHelper.XorText("ãƧġ", 60736), StarResultCode2.ErrorFailed);
                }

                // For ids with this second prefix, the id string itself is handed to the transport
                // and helper, with no device lookup.
                if (id.ToUpper().StartsWith(XorTextHelper.XorText("ãƜü", 59791)))
                {
                    // A marker in the upper-cased portSettings selects SocketPort with
                    // StarPortClient; otherwise StarSocketPort is paired with PrinterConnection2.
                    // Both helpers receive the new transport and the id.
                    if (portSettings.ToUpper().Contains(XorTextHelper.XorText("ãƳø", 63046)))
                    {
                        this.communication = new SocketPort();
                        // The helper is assigned before connecting, so the HoldPrintTimeout is
                        // pushed into it right away.
                        this.StatusQuery = new StarPortClient(this.communication, id);
                    }
                    else
                    {
                        this.communication = new StarSocketPort();
                        this.StatusQuery = new PrinterConnection2(this.communication, id);
                    }
                }
                else
                {
                    // An id with neither prefix fails with ErrorFailed before any transport is
                    // created.
                    throw new StarPortException(XorTextHelper.XorText("ãƧġ", 60736), StarResultCode2.ErrorFailed);
                }

                // Opens the chosen transport with the id, the settings and the default timeout.
                // The fields already hold the new transport and helper when this runs.
                await this.communication.ConnectAsync(id, portSettings, this.timeout);
            }
        }

        /// <summary>
        /// Required arguments: info, portSettings
        /// Optional arguments: timeout
        /// </summary>
        /// <param name="info">Information.</param>
        /// <param name="portSettings">Port settings.</param>
        public Windows.Foundation.IAsyncAction ConnectAsync(PrinterDevice info, string portSettings)
        {
            // Same wrapping as the string overload. Here the choice depends on info.ProductId
            // instead of an id prefix.
            return ConnectToDevice().AsAsyncAction();

            async Task ConnectToDevice()
            {
                // Each model branch pairs a transport with the helper that will share it. All
                // three branches assign both fields before the connect call below.
                if (info.ProductId == PrinterModel.BluetoothPOSPrinter)
                {
                    // For this model, a marker in portSettings selects PrinterStatusPort, and both
                    // helpers here receive the settings string rather than a name.
                    if (portSettings.ToUpper().Contains(XorTextHelper.XorText("ãƳğ", 63097)))
                    {
                        this.communication = new RfcommPort();
                        this.StatusQuery = new PrinterStatusPort(this.communication, portSettings);
                    }
                    else
                    {
                        this.communication = new RfcommPort();
                        this.StatusQuery = new PrinterConnection2(this.communication, portSettings);
                    }
                }
                else if (info.ProductId == PrinterModel.BluetoothMobilePrinter)
                {
                    // Either of two markers selects PrinterSession, which takes only the transport
                    // and no settings string.
                    if (portSettings.ToUpper().Contains(XorTextHelper.XorText("ãƳġ", 63133)) || portSettings.ToUpper().Contains(XorTextHelper.XorText("ãƳğ", 63097)))
                    {
                        this.communication = new RfcommPort();
                        this.StatusQuery = new PrinterSession(this.communication);
                    }
                    else
                    {
                        this.communication = new RfcommPort();
                        this.StatusQuery = new PrinterConnection2(this.communication, portSettings);
                    }
                }
                else if (info.ProductId == PrinterModel.LANPOSPrinter)
                {
                    // For the LAN model, the helper receives info.Name in place of the settings
                    // string, mirroring the id-based network path.
                    if (portSettings.ToUpper().Contains(XorTextHelper.XorText("ãƳğ", 63097)))
                    {
                        this.communication = new SocketPort();
                        this.StatusQuery = new StarPortClient(this.communication, info.Name);
                    }
                    else
                    {
                        this.communication = new StarSocketPort();
                        this.StatusQuery = new PrinterConnection2(this.communication, info.Name);
                    }
                }
                else
                {
                    // Any other ProductId throws ErrorFailed, and no transport is assigned.
                    throw new StarPortException(XorTextHelper.XorText("ãāø", 57415), StarResultCode2.ErrorFailed);
                }

                // Connects with the device object rather than an id string, using the default
                // timeout.
                await this.communication.ConnectAsync(info, portSettings, this.timeout);
            }
        }

        /// <summary>
        /// Required arguments: buffer
        /// Optional arguments: timeout
        /// </summary>
        /// <param name="buffer">Buffer.</param>
        public Windows.Foundation.IAsyncOperation<uint> WriteAsync(IBuffer buffer)
        {
            // Raw bytes go straight to the transport, bypassing the status helper. The uint result
            // is whatever the transport's WriteAsync reports.
            return this.communication.WriteAsync(buffer, this.timeout).AsAsyncOperation<uint>();
        }

        /// <summary>
        /// Required arguments: buffer, timeout
        /// </summary>
        /// <param name="buffer">Buffer.</param>
        /// <param name="timeout">Timeout.</param>
        public Windows.Foundation.IAsyncOperation<uint> WriteAsync(IBuffer buffer, int timeout)
        {
            // This check runs synchronously, so a bad timeout throws at call time, before any
            // operation is created.
            if (!(timeout >= 0 || timeout == -1))
            {
                throw new ArgumentOutOfRangeException();
            }
            return this.communication.WriteAsync(buffer, timeout).AsAsyncOperation<uint>();
        }

        /// <summary>
        /// Required arguments: -
        /// Optional arguments: timeout
        /// </summary>
        public Windows.Foundation.IAsyncOperation<IBuffer> ReadAsync()
        {
            // Returns the transport's next buffer within the default timeout.
            return this.communication.ReadAsync(this.timeout).AsAsyncOperation<IBuffer>();
        }

        /// <summary>
        /// Required arguments: timeout
        /// </summary>
        /// <param name="timeout">Timeout.</param>
        public Windows.Foundation.IAsyncOperation<IBuffer> ReadAsync(int timeout)
        {
            if (!(timeout >= 0 || timeout == -1))
            {
                throw new ArgumentOutOfRangeException();
            }
            return this.communication.ReadAsync(timeout).AsAsyncOperation<IBuffer>();
        }

        /// <summary>
        /// Required arguments: -
        /// Optional arguments: timeout
        /// </summary>
        public Windows.Foundation.IAsyncOperation<PrinterStatus> GetParsedStatusAsync()
        {
            // Status queries go through the helper chosen at connect time, so the parsing depends
            // on which helper type was selected.
            return this.StatusQuery.GetPrinterStatusAsync(this.timeout).AsAsyncOperation<PrinterStatus>();
        }

        /// <summary>
        /// Required arguments: timeout
        /// </summary>
        /// <param name="timeout">Timeout.</param>
        public Windows.Foundation.IAsyncOperation<PrinterStatus> GetParsedStatusAsync(int timeout)
        {
            if (!(timeout >= 0 || timeout == -1))
            {
                throw new ArgumentOutOfRangeException();
            }
            return this.StatusQuery.GetPrinterStatusAsync(timeout).AsAsyncOperation<PrinterStatus>();
        }

        /// <summary>
        /// Required arguments: -
        /// Optional arguments: timeout
        /// </summary>
        public Windows.Foundation.IAsyncOperation<PrinterStatus> BeginCheckedBlockAsync()
        {
            // Maps to the helper's detailed status call, started with the default timeout.
            return this.StatusQuery.GetPrinterStatusDetailAsync(this.timeout).AsAsyncOperation<PrinterStatus>();
        }

        /// <summary>
        /// Required arguments: timeout
        /// </summary>
        /// <param name="timeout">Timeout.</param>
        public Windows.Foundation.IAsyncOperation<PrinterStatus> BeginCheckedBlockAsync(int timeout)
        {
            if (!(timeout >= 0 || timeout == -1))
            {
                throw new ArgumentOutOfRangeException();
            }
            return this.StatusQuery.GetPrinterStatusDetailAsync(timeout).AsAsyncOperation<PrinterStatus>();
        }

        /// <summary>
        /// Required arguments: -
        /// Optional arguments: timeout
        /// </summary>
        public Windows.Foundation.IAsyncOperation<PrinterStatus> EndCheckedBlockAsync()
        {
            // Ends the checked block through the helper, which returns a PrinterStatus.
            return this.StatusQuery.EndCheckedBlockAsync(this.timeout).AsAsyncOperation<PrinterStatus>();
        }

        /// <summary>
        /// Required arguments: timeout
        /// </summary>
        /// <param name="timeout">Timeout.</param>
        public Windows.Foundation.IAsyncOperation<PrinterStatus> EndCheckedBlockAsync(int timeout)
        {
            if (!(timeout >= 0 || timeout == -1))
            {
                throw new ArgumentOutOfRangeException();
            }
            return this.StatusQuery.EndCheckedBlockAsync(timeout).AsAsyncOperation<PrinterStatus>();
        }

        /// <summary>
        /// Required arguments: -
        /// Optional arguments: timeout
        /// </summary>
        public Windows.Foundation.IAsyncOperation<PrinterFirmwareInfo> GetFirmwareInformationAsync()
        {
            // Firmware details come from the helper's GetDeviceInfoAsync.
            return this.StatusQuery.GetDeviceInfoAsync(this.timeout).AsAsyncOperation<PrinterFirmwareInfo>();
        }

        /// <summary>
        /// Required arguments: timeout
        /// </summary>
        /// <param name="timeout">Timeout.</param>
        public Windows.Foundation.IAsyncOperation<PrinterFirmwareInfo> GetFirmwareInformationAsync(int timeout)
        {
            if (!(timeout >= 0 || timeout == -1))
            {
                throw new ArgumentOutOfRangeException();
            }
            return this.StatusQuery.GetDeviceInfoAsync(timeout).AsAsyncOperation<PrinterFirmwareInfo>();
        }

        /// <summary>
        /// Required arguments: -
        /// Optional arguments: timeout
        /// </summary>
        public Windows.Foundation.IAsyncOperation<bool> GetOnlineStatusAsync()
        {
            // Returns the helper's online flag within the default timeout.
            return this.StatusQuery.GetOnlineStatusAsync(this.timeout).AsAsyncOperation<bool>();
        }

        /// <summary>
        /// Required arguments: timeout
        /// </summary>
        /// <param name="timeout">Timeout.</param>
        public Windows.Foundation.IAsyncOperation<bool> GetOnlineStatusAsync(int timeout)
        {
            if (!(timeout >= 0 || timeout == -1))
            {
                throw new ArgumentOutOfRangeException();
            }
            return this.StatusQuery.GetOnlineStatusAsync(timeout).AsAsyncOperation<bool>();
        }

        /// <summary>
        /// Release transmission line.
        /// </summary>
        public void Close()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// Explicit interface implementation; Close is the public route to it.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose(true);
            // After explicit disposal, the finalizer is suppressed so Dispose(false) does not run
            // later.
            global::System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer and explicit disposal take the same path. The transport is disposed once,
        /// and clearing the field turns repeat calls into no-ops.
        /// </summary>
        void Dispose(bool disposing)
        {
            // Any exception from the transport's Dispose is swallowed, so Close and the finalizer
            // do not throw from here.
            try
            {
                if (this.communication != null)
                {
                    this.communication.Dispose();
                    this.communication = null;
                }
            }
            catch (Exception)
            {
                //Suppress exceptions
            }
        }
    }

    /// <summary>
    /// Holds four strings that are set once in the constructor and read back through getter
    /// methods; it has no setters.
    /// </summary>
    internal class PortDetails
    {
        private string _portName;

        private string _macAddress;

        private string _modelName;

        private string _usbSerialNumber;

        /// <summary>
        /// Stores the arguments exactly as given, with no validation, so null values are kept and
        /// returned by the getters.
        /// </summary>
        public PortDetails(string portName, string macAddress, string modelName, string usbSerialNumber)
        {
            this._portName = portName;
            this._macAddress = macAddress;
            this._modelName = modelName;
            this._usbSerialNumber = usbSerialNumber;
        }

        public string PortName()
        {
            return this._portName;
        }

        public string MacAddress()
        {
            return this._macAddress;
        }

        public string ModelName()
        {
            return this._modelName;
        }

        public string UsbSerialNumber()
        {
            return this._usbSerialNumber;
        }
    }
}
