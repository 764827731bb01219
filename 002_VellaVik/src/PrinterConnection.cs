/*
 * Drives a Bluetooth settings session with a device over a PortConnection, using text commands
 * whose replies end in an OK or ERROR line. The IStarPortSettings members are the entry points.
 * ConnectAsync opens the port and runs a reset handshake, LoadSettingsAsync reads the current
 * values into the public properties, and the property setters stage new values. ApplySettingsAsync
 * writes the staged values back, and DisconnectAsync sends one last command and closes the port.
 * Each command is a WriteAsync followed by ReadResponse, which polls until a terminator arrives or
 * the timeout passes. The shared isConnected flag gates loading and applying, so Connect has to
 * succeed first.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace VellaVik
{
    internal class PrinterConnection : IStarPortSettings
    {
        /// <summary>
        /// Null until Connect creates it, and set back to null when a connect fails or when Close
        /// runs.
        /// </summary>
        private PortConnection connection;
        private string portName;
        private string portSettings;
        /// <summary>
        /// Milliseconds. It is handed to PortConnection and is also the limit for every
        /// ReadResponse wait.
        /// </summary>
        private int timeout;
        /// <summary>
        /// A reply counts as complete once this sequence appears anywhere in the received text.
        /// </summary>
        private const string OkTerminator = "\r\nOK\r\n";
        /// <summary>
        /// ReadResponse checks for this before the OK terminator, so a reply holding both is
        /// treated as an error.
        /// </summary>
        private const string ErrorTerminator = "\r\nERROR\r\n";
        /// <summary>
        /// Read by Connect's early return and by the guards in ConfigureDevice and LoadSettings.
        /// IsOpened can also overwrite it directly.
        /// </summary>
        private bool isConnected;

        public PrinterConnection(string portName, string portSettings, int timeout, DeviceCategory starDeviceType)
        {
            this.portName = portName;
            this.portSettings = portSettings;
            this.timeout = timeout;
        }
        ~PrinterConnection()
        {
        }

        /** <summary>接続処理を行う</summary> */
        IAsyncOperation<bool> IStarPortSettings.ConnectAsync()
        {
            return Connect(this.portName, this.portSettings).AsAsyncOperation();
        }
        private async Task<bool> Connect(string portName, string portSettings)
        {
            // A second call on an open session returns true without reopening the port or running
            // Reset again.
            if (this.isConnected)
            {
                return true;
            }
            try
            {
                this.connection = new PortConnection(this.timeout);
                await this.connection.ConnectAsync(portName, portSettings);
                // The port is left idle for 1.5 s after opening, then Reset sends its own timed
                // sequence.
                await Task.Delay(1500);
                await this.Reset();
                // The flag is set only after Reset has seen its reply, so a failed handshake
                // leaves the session closed.
                this.isConnected = true;
                return true;
            }
            catch (Exception)
            {
                // Any failure, including TIMEOUT or READ_ERROR from Reset, closes a port that may
                // already be open and reports false instead of throwing.
                if (this.connection != null)
                {
                    this.connection.Close();
                }
                this.connection = null;
                this.isConnected = false;
                return false;
            }
        }

        /** <summary>切断処理を行う</summary> */
        IAsyncOperation<bool> IStarPortSettings.DisconnectAsync()
        {
            return Close().AsAsyncOperation();
        }
        async Task<bool> Close()
        {
            try
            {
                // This value is what DisconnectAsync returns. If the check throws (NOT_CONNECTED,
                // TIMEOUT, READ_ERROR), the finally block still closes the port and clears the
                // flag before the exception propagates.
                return await this.FirmwareCommunicationCheck();
            }
            finally
            {
                if (this.connection != null)
                {
                    this.connection.Close();
                    this.connection = null;
                }
                this.isConnected = false;
            }
        }

        IAsyncOperation<bool> IStarPortSettings.ApplySettingsAsync()
        {
            return ConfigureDevice().AsAsyncOperation();
        }
        async Task<bool> ConfigureDevice()
        {
            // Only the flag is checked. If IsOpened was set to true with no open port, the first
            // write fails instead.
            if (!this.isConnected)
            {
                throw new Exception("NOT_CONNECTED");
            }
            // A null name means "leave unchanged", so no command is sent for it.
            if (this.DeviceName != null)
            {
                await this.SetDeviceName(this.DeviceName);
            }
            if (this.IapName != null)
            {
                await this.SetIapName(this.IapName);
            }
            // This check comes after the two name writes, so those may already be on the device
            // when the exception is thrown. It does come before any auto-connection or security
            // write.
            if (this.AutoConnection && this.SecurityMode == BluetoothPairingMode.PINCODE)
            {
                throw new Exception(XorTextHelper.XorText("", 57985));
            }
            // These two are always written, even when the values came from defaults and not from
            // LoadSettings or a setter.
            await this.SetAutoConnection(this.AutoConnection);
            await this.SetSecurityMode(this.SecurityMode);
            // In PIN-code mode the auto-connection commands go out again as false after the
            // security mode is written. The check above guarantees AutoConnection is already false
            // here.
            if (this.SecurityMode == BluetoothPairingMode.PINCODE)
            {
                await this.SetAutoConnection(false);
            }
            if (this.PinCode != null)
            {
                await this.SetPinCode(this.PinCode);
            }
            // Only this last step reports failure as false. Every earlier step throws on a timeout
            // or an ERROR reply.
            return await this.SendFeatureFlag();
        }

        IAsyncOperation<bool> IStarPortSettings.LoadSettingsAsync()
        {
            return LoadSettings().AsAsyncOperation();
        }
        async Task<bool> LoadSettings()
        {
            if (!this.isConnected)
            {
                throw new Exception("NOT_CONNECTED");
            }
            // These queries run one after another on the single port, and each waits for its own
            // OK before the next is sent. LoadSettings refreshes five properties; PinCode,
            // DiscoveryPermission and BluetoothDiagnosticMode keep their staged values.
            this.DeviceName = await this.GetDeviceName();
            this.IapName = await this.GetIapName();
            this.AutoConnection = await this.GetAutoConnectionSetting();
            this.SecurityMode = await this.GetSecurityMode();
            this.PinEnabled = await this.GetPinEnabled();
            return true;
        }

        private async Task<bool> SendFeatureFlag()
        {
            try
            {
                string str;
                // The command text is chosen from PinEnabled, which the SecurityType and
                // PairingPermission setters may have forced to true.
                if (this.PinEnabled)
                {
                    str = XorTextHelper.XorText("", 62877);
                }
                else
                {
                    str = XorTextHelper.XorText("", 57870);
                }
                byte[] command = Encoding.UTF8.GetBytes(str);
                await this.connection.WriteAsync(command.AsBuffer());
                await this.ReadResponse(null, 0, this.timeout);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private async Task<bool> SetPinCode(string pinCode)
        {
            // Accepts 1 to 16 characters. For example, a 17-character code throws before anything
            // is written. A null code is never passed, because ConfigureDevice skips null.
            if (pinCode.Length < 1 || pinCode.Length > 16)
            {
                throw new Exception(XorTextHelper.XorText("", 57440));
            }
            string str = string.Format(XorTextHelper.XorText("", 60294), pinCode);
            byte[] command = Encoding.UTF8.GetBytes(str);
            await this.connection.WriteAsync(command.AsBuffer());
            await this.ReadResponse(null, 0, this.timeout);
            return true;
        }

        private async Task<bool> SetSecurityMode(BluetoothPairingMode security)
        {
            string str;
            // SSP and DISABLE each have their own command. PINCODE, UNKNOWN and any other value
            // all fall through to the last one.
            if (security == BluetoothPairingMode.SSP)
            {
                str = XorTextHelper.XorText("", 58646);
            }
            else if (security == BluetoothPairingMode.DISABLE)
            {
                str = XorTextHelper.XorText("", 59808);
            }
            else
            {
                str = XorTextHelper.XorText("", 63292);
            }
            byte[] command = Encoding.UTF8.GetBytes(str);
            await this.connection.WriteAsync(command.AsBuffer());
            await this.ReadResponse(null, 0, this.timeout);
            return true;
        }

        /// <summary>
        /// Three separate command and reply exchanges, each formatted with a value picked by the
        /// flag. A failure in the second or third leaves the earlier ones already applied.
        /// </summary>
        async Task<bool> SetAutoConnection(bool autoConnectionSetting)
        {
            string str = string.Format(XorTextHelper.XorText("", 59012),
                autoConnectionSetting ? XorTextHelper.XorText("", 62898) : XorTextHelper.XorText("", 61823));
            byte[] command = Encoding.UTF8.GetBytes(str);
            await this.connection.WriteAsync(command.AsBuffer());
            await this.ReadResponse(null, 0, this.timeout);

            str = string.Format(XorTextHelper.XorText("", 61955),
                autoConnectionSetting ? XorTextHelper.XorText("", 62750) : XorTextHelper.XorText("", 62898));
            command = Encoding.UTF8.GetBytes(str);
            await this.connection.WriteAsync(command.AsBuffer());
            await this.ReadResponse(null, 0, this.timeout);

            str = string.Format(XorTextHelper.XorText("", 59475),
                autoConnectionSetting ? XorTextHelper.XorText("", 61020) : XorTextHelper.XorText("", 61301));
            command = Encoding.UTF8.GetBytes(str);
            await this.connection.WriteAsync(command.AsBuffer());
            await this.ReadResponse(null, 0, this.timeout);
            return true;
        }

        private async Task<bool> SetIapName(string iAPName)
        {
            string settingTitle = XorTextHelper.XorText("", 58878);
            // The current setting is read first so that the part after the name can be kept and
            // sent back unchanged.
            byte[] command = Encoding.UTF8.GetBytes(XorTextHelper.XorText("", 59005));
            await this.connection.WriteAsync(command.AsBuffer());
            string response = await this.ReadResponse(settingTitle, 0, this.timeout);

            // The reply is cut at the first end marker, then everything up to and including the
            // first two separator markers is dropped. For a reply shaped like "T<s>A<s>B<end>",
            // str becomes "B". A missing end marker makes Substring(0, -1) throw.
            int index = response.IndexOf(XorTextHelper.XorText("", 61729));
            string str = response.Substring(0, index);
            str = str.Substring(str.IndexOf(XorTextHelper.XorText("", 59021)) + 1);
            str = str.Substring(str.IndexOf(XorTextHelper.XorText("", 59021)) + 1);
            // The new name and the kept remainder together make up the write command.
            str = string.Format(XorTextHelper.XorText("", 58114), iAPName, str);
            command = Encoding.UTF8.GetBytes(str);
            await this.connection.WriteAsync(command.AsBuffer());
            await this.ReadResponse(null, 0, this.timeout);
            return true;
        }

        async Task<bool> SetDeviceName(string deviceName)
        {
            string str = string.Format(XorTextHelper.XorText("", 59865), deviceName);
            byte[] command = Encoding.UTF8.GetBytes(str);
            await this.connection.WriteAsync(command.AsBuffer());
            await this.ReadResponse(null, 0, this.timeout);
            return true;
        }

        private async Task<bool> Reset()
        {
            // Wait 1 s, write the three-byte sequence, wait 1.5 s, then send the command. The
            // quiet periods bracket the sequence.
            await Task.Delay(1000);
            byte[] array = new byte[]
            {
                47,
                47,
                47
            };
            await this.connection.WriteAsync(array.AsBuffer());
            await Task.Delay(1500);
            byte[] command = Encoding.UTF8.GetBytes(XorTextHelper.XorText("", 61169));
            await this.connection.WriteAsync(command.AsBuffer());
            // A non-zero length means the returned text is the title plus exactly 12 characters.
            // It is not used here; the call only has to succeed.
            await this.ReadResponse(XorTextHelper.XorText("", 58799), 12, this.timeout);
            return true;
        }

        private async Task<string> ReadResponse(string settingTitle, int settingLength, int timeout)
        {
            // Reads are appended into one 1024-byte buffer, and the whole buffer is decoded again
            // after every read, so terminators split across reads are still found.
            int received = 0;
            byte[] buffer = new byte[1024];
            int start = Environment.TickCount;
            while (true)
            {
                // The unsigned cast keeps elapsed time right when TickCount wraps. For example,
                // start = int.MaxValue - 5 and now = int.MinValue + 4 give an elapsed time of 10
                // ms.
                if ((uint)(Environment.TickCount - start) > timeout)
                {
                    throw new Exception("TIMEOUT");
                }
                // Each poll waits 10 ms before reading, so the timeout is checked roughly every 10
                // ms plus the time the read takes.
                await Task.Delay(10);
                IBuffer responseBuffer = await this.connection.ReadAsync();
                Array.Copy(responseBuffer.ToArray(), 0, buffer, received, (int)responseBuffer.Length);
                received += (int)responseBuffer.Length;
                string response = Encoding.UTF8.GetString(buffer, 0, buffer.Length);

                if (response.IndexOf(ErrorTerminator) != -1)
                {
                    throw new Exception("READ_ERROR");
                }
                if (response.IndexOf(OkTerminator) == -1)
                {
                    continue;
                }
                // With no title, the caller only needs confirmation, so the constant terminator is
                // returned and not the reply text.
                if (settingTitle == null || settingTitle == "")
                {
                    return OkTerminator;
                }
                int index = response.IndexOf(settingTitle);
                // A complete reply that lacks the title keeps the loop polling until more data
                // arrives or the timeout throws.
                if (index == -1)
                {
                    continue;
                }
                response = response.Substring(index);
                if (settingLength == 0)
                {
                    return response;
                }
                // For example, a 5-character title with settingLength 12 returns the first 17
                // characters starting at the title.
                return response.Substring(0, settingTitle.Length + settingLength);
            }
        }

        private async Task<bool> FirmwareCommunicationCheck()
        {
            // The check is on the port object, not the flag, so Close can still send this after
            // IsOpened was cleared.
            if (this.connection == null)
            {
                throw new Exception("NOT_CONNECTED");
            }
            // The literal command is sent as-is. Only its OK reply matters to the result.
            byte[] command = Encoding.UTF8.GetBytes("!outp_firstestmode\r");
            await this.connection.WriteAsync(command.AsBuffer());
            await this.ReadResponse(null, 0, this.timeout);
            return true;
        }

        private async Task<string> GetDeviceName()
        {
            byte[] command = Encoding.UTF8.GetBytes(XorTextHelper.XorText("", 61990));
            await this.connection.WriteAsync(command.AsBuffer());
            string response = await this.ReadResponse(XorTextHelper.XorText("", 60464), 0, this.timeout);
            // Returns the text between the first and second delimiter after the title. For
            // "T<d>name<d>..." the result is "name". A missing second delimiter makes Substring(0,
            // -1) throw.
            int index = response.IndexOf(XorTextHelper.XorText("", 60748));
            string str = response.Substring(index + 1);
            int end = str.IndexOf(XorTextHelper.XorText("", 60748));
            return str.Substring(0, end);
        }

        private async Task<string> GetIapName()
        {
            byte[] command = Encoding.UTF8.GetBytes(XorTextHelper.XorText("", 60529));
            await this.connection.WriteAsync(command.AsBuffer());
            string response = await this.ReadResponse(XorTextHelper.XorText("", 61658), 0, this.timeout);
            // Same delimiter extraction as GetDeviceName, with this query's own delimiter.
            int index = response.IndexOf(XorTextHelper.XorText("", 59722));
            string str = response.Substring(index + 1);
            int end = str.IndexOf(XorTextHelper.XorText("", 59722));
            return str.Substring(0, end);
        }

        async Task<bool> GetAutoConnectionSetting()
        {
            bool flag = false;
            byte[] command = Encoding.UTF8.GetBytes(XorTextHelper.XorText("", 59530));
            await this.connection.WriteAsync(command.AsBuffer());
            string str = await this.ReadResponse(XorTextHelper.XorText("", 57954), 0, this.timeout);
            // Each flag is true only for its first prefix. The second prefix, or neither, leaves
            // it false.
            if (str.StartsWith(XorTextHelper.XorText("", 59213)))
            {
                flag = true;
            }
            else if (str.StartsWith(XorTextHelper.XorText("", 58556)))
            {
                flag = false;
            }

            bool flag2 = false;
            command = Encoding.UTF8.GetBytes(XorTextHelper.XorText("", 59653));
            await this.connection.WriteAsync(command.AsBuffer());
            string str2 = await this.ReadResponse(XorTextHelper.XorText("", 62516), 0, this.timeout);
            if (str2.StartsWith(XorTextHelper.XorText("", 63190)))
            {
                flag2 = true;
            }
            else if (str2.StartsWith(XorTextHelper.XorText("", 59850)))
            {
                flag2 = false;
            }
            // Auto-connection reads as on only when both queried settings report on.
            return flag & flag2;
        }

        private async Task<BluetoothPairingMode> GetSecurityMode()
        {
            byte[] command = Encoding.UTF8.GetBytes(XorTextHelper.XorText("", 59904));
            await this.connection.WriteAsync(command.AsBuffer());
            string str = await this.ReadResponse(XorTextHelper.XorText("", 61282), 0, this.timeout);
            // The prefixes are tested in order. Any other reply maps to UNKNOWN rather than
            // throwing.
            if (str.StartsWith("PIN_CODE"))
            {
                return BluetoothPairingMode.PINCODE;
            }
            if (str.StartsWith("CONNECTINGPASS"))
            {
                return BluetoothPairingMode.SSP;
            }
            if (str.StartsWith("NUMERICCOMPARISON"))
            {
                return BluetoothPairingMode.DISABLE;
            }
            return BluetoothPairingMode.UNKNOWN;
        }

        private async Task<bool> GetPinEnabled()
        {
            byte[] command = Encoding.UTF8.GetBytes(XorTextHelper.XorText("", 61165));
            await this.connection.WriteAsync(command.AsBuffer());
            string str = await this.ReadResponse(XorTextHelper.XorText("", 59846), 0, this.timeout);
            // Only a reply starting with this prefix yields false. Any other reply counts as
            // enabled.
            if (str.StartsWith(XorTextHelper.XorText("", 61147)))
            {
                return false;
            }
            return true;
        }

        string IStarPortSettings.BluetoothDeviceName
        {
            get
            {
                return DeviceName;
            }
            set
            {
                DeviceName = value;
            }
        }

        string IStarPortSettings.iOSPortName
        {
            get
            {
                return IapName;
            }
            set
            {
                IapName = value;
            }
        }

        string IStarPortSettings.PinCode
        {
            get
            {
                return PinCode;
            }
            set
            {
                PinCode = value;
            }
        }

        bool IStarPortSettings.AutoConnect
        {
            get
            {
                return AutoConnection;
            }
            set
            {
                AutoConnection = value;
            }
        }

        BluetoothPairingMode IStarPortSettings.SecurityType
        {
            get
            {
                return SecurityMode;
            }
            set
            {
                // SSP and DISABLE force PinEnabled to true. PINCODE and UNKNOWN leave it as it
                // was. SecurityMode is stored in every case.
                switch (value)
                {
                    case BluetoothPairingMode.PINCODE:
                    case BluetoothPairingMode.UNKNOWN:
                        break;
                    case BluetoothPairingMode.SSP:
                    case BluetoothPairingMode.DISABLE:
                        PinEnabled = true;
                        break;
                    default:
                        break;
                }
                SecurityMode = value;
            }
        }

        bool IStarPortSettings.PairingPermission
        {
            get
            {
                return PinEnabled;
            }
            set
            {
                // While SecurityMode is SSP or DISABLE, the value is ignored and PinEnabled is
                // pinned to true. For example, setting false under SSP still reads back true.
                switch (SecurityMode)
                {
                    case BluetoothPairingMode.PINCODE:
                    case BluetoothPairingMode.UNKNOWN:
                        break;
                    case BluetoothPairingMode.SSP:
                    case BluetoothPairingMode.DISABLE:
                        PinEnabled = true;
                        return;
                }
                PinEnabled = value;
            }
        }

        bool IStarPortSettings.DiscoveryPermission
        {
            get
            {
                return DiscoveryPermission;
            }
            set
            {
                DiscoveryPermission = value;
            }
        }

        bool IStarPortSettings.BluetoothDiagnosticMode
        {
            get
            {
                return BluetoothDiagnosticMode;
            }
            set
            {
                BluetoothDiagnosticMode = value;
            }
        }

        bool IStarPortSettings.IsOpened
        {
            get
            {
                return isConnected;
            }
            // Writing this bypasses Connect. While it is true, Connect returns true without
            // opening a port.
            set
            {
                isConnected = value;
            }
        }

        /// <summary>
        /// Private setters mean these change only through the interface setters and LoadSettings. A
        /// null name or PIN code means ConfigureDevice skips that write.
        /// </summary>
        public string DeviceName { get; private set; }
        public string IapName { get; private set; }
        public bool AutoConnection { get; private set; }
        public BluetoothPairingMode SecurityMode { get; private set; }
        public bool PinEnabled { get; private set; }
        public string PinCode { get; private set; }
        public bool DiscoveryPermission { get; private set; }
        public bool BluetoothDiagnosticMode { get; private set; }

        SupportState IStarPortSettings.BluetoothDeviceNameCapability
        {
            get
            {
                // Every capability reports SUPPORT no matter what is assigned. The setters discard
                // their value.
                return SupportState.SUPPORT;
            }
            set
            {
            }
        }

        SupportState IStarPortSettings.iOSPortNameCapability
        {
            get
            {
                return SupportState.SUPPORT;
            }
            set
            {
            }
        }

        SupportState IStarPortSettings.PinCodeCapability
        {
            get
            {
                return SupportState.SUPPORT;
            }
            set
            {
            }
        }

        SupportState IStarPortSettings.AutoConnectCapability
        {
            get
            {
                return SupportState.SUPPORT;
            }
            set
            {
            }
        }

        SupportState IStarPortSettings.SecurityTypeCapability
        {
            get
            {
                return SupportState.SUPPORT;
            }
            set
            {
            }
        }

        SupportState IStarPortSettings.PairingPermissionCapability
        {
            get
            {
                return SupportState.SUPPORT;
            }
            set
            {
            }
        }

        SupportState IStarPortSettings.DiscoveryPermissionCapability
        {
            get
            {
                return SupportState.SUPPORT;
            }
            set
            {
            }
        }

        SupportState IStarPortSettings.BluetoothDiagnosticModeCapability
        {
            get
            {
                return SupportState.SUPPORT;
            }
            set
            {
            }
        }
    }
}
