/*
 * Reads and writes a device's Bluetooth-related settings over a PortConnection, using short byte
 * commands that all begin with 0x1b 0x1c 0x26. A caller connects first, then loads settings, which
 * sends one read command per setting, records from each reply whether the device supports it, and
 * stores the value. Applying settings writes each supported value in a fixed order and then sends
 * a save command. Replies are gathered by two polling readers that share one tick-count timeout
 * scheme. Values and support flags live in properties that the explicit IStarPortSettings members
 * and the capability aliases share.
 */
namespace VellaVik
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices.WindowsRuntime;
    using System.Text;
    using System.Threading.Tasks;
    using Windows.Foundation;
    using Windows.Storage.Streams;

    /// <summary>
    /// The explicit IStarPortSettings members and the public properties read and write the same
    /// backing fields, so a value set through the interface is what ApplySettingsAsync sends and
    /// what LoadSettingsAsync replaces.
    /// </summary>
    internal class StarPortConnection : IStarPortSettings
    {
        /// <summary>
        /// Replaced on each new connect attempt and set to null after a disconnect or a failed
        /// connect, so any use of it must follow a successful ConnectAsync.
        /// </summary>
        private PortConnection connection;
        private string portName;
        private string portSettings;
        private int timeout;
        /// <summary>
        /// Starts true and is overwritten with the probe result during every load.
        /// </summary>
        private bool probeSucceeded = true;
        private bool isConnected;
        private string deviceName;
        private string iapName;
        private string serialNumber;
        private string pinCode;
        private bool autoConnect;
        private BluetoothPairingMode securityTypeValue;
        private bool pairingPermission;
        private bool discoveryPermission;
        private bool bluetoothDiagnosticMode;
        private SupportState pinCodeSupport;
        private SupportState deviceNameSupport;
        private SupportState iapNameSupport;
        private SupportState bleSupport;
        private SupportState autoConnectSupport;
        private SupportState securityCapability;
        private SupportState discoveryCapability;
        private SupportState bluetoothDiagnosticCapability;
        private SupportState deviceType;
        /// <summary>
        /// Set to true only by LoadCoreAsync and reset nowhere in this class, so after a disconnect
        /// and reconnect ApplySettingsAsync does not reload capabilities on its own.
        /// </summary>
        private bool isCapabilitiesLoaded;

        /// <summary>
        /// Stores the port name, settings and timeout used by every later connect and read; the
        /// timeout is in milliseconds, because the readers compare it against Environment.TickCount
        /// differences.
        /// </summary>
        public StarPortConnection(string portName, string portSettings, int timeout, DeviceCategory starDeviceType)
        {
            this.portName = portName;
            this.portSettings = portSettings;
            this.timeout = timeout;
            // This instance is not opened here; ConnectCoreAsync builds a fresh PortConnection
            // before opening.
            this.connection = new PortConnection(this.timeout);
        }

        ~StarPortConnection()
        {
        }

        /// <summary>
        /// Wraps the Task-based core so WinRT callers receive an IAsyncOperation; the other
        /// interface members below follow the same pattern.
        /// </summary>
        IAsyncOperation<bool> IStarPortSettings.ConnectAsync()
        {
            return this.ConnectCoreAsync(this.portName, this.portSettings).AsAsyncOperation<bool>();
        }

        /// <summary>
        /// Opens with the stored portName and portSettings fields and reports failure as false
        /// rather than throwing, so callers must check the returned value.
        /// </summary>
        private async Task<bool> ConnectCoreAsync(string portName, string portSettings)
        {
            // An already-open connection is reused and counts as success; nothing is reopened.
            if (this.IsConnected)
            {
                return true;
            }
            try
            {
                // A new PortConnection is created on each attempt, so no state from a previous
                // attempt carries into this one.
                this.connection = new PortConnection(this.timeout);
                await this.connection.ConnectAsync(this.portName, this.portSettings);
                this.IsConnected = true;
                return true;
            }
            catch (Exception)
            {
                // Any exception from creating or opening the port ends here; the connection is
                // closed and cleared so IsConnected and connection agree that nothing is open.
                if (this.connection != null)
                {
                    this.connection.Close();
                }
                this.connection = null;
                this.IsConnected = false;
                return false;
            }
        }

        IAsyncOperation<bool> IStarPortSettings.DisconnectAsync()
        {
            return this.DisconnectCoreAsync().AsAsyncOperation<bool>();
        }

        /// <summary>
        /// Closes and clears the connection if there is one and marks the object disconnected;
        /// calling it with no connection still succeeds and returns true.
        /// </summary>
        private async Task<bool> DisconnectCoreAsync()
        {
            bool result = false;
            try
            {
                if (this.connection != null)
                {
                    this.connection.Close();
                    this.connection = null;
                }
                this.IsConnected = false;
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            // Runs on both the success and the exception path, so every disconnect takes at least
            // 100 ms before it completes.
            await Task.Delay(100);
            return result;
        }

        IAsyncOperation<bool> IStarPortSettings.ApplySettingsAsync()
        {
            return this.ApplyCoreAsync().AsAsyncOperation<bool>();
        }

        /// <summary>
        /// Writes each setting the device reported as supported, then saves; each Set method throws
        /// on an error reply, so the first failure stops the sequence and the save command is not
        /// sent.
        /// </summary>
        private async Task<bool> ApplyCoreAsync()
        {
            // Checked before any port access, because the connection is null whenever IsConnected
            // is false after a disconnect or failed connect.
            if (!this.IsConnected)
            {
                throw new Exception(XorTextHelper.XorText("", 59988));
            }
            // When this first load runs, it assigns DeviceName, IapName, AutoConnect,
            // SecurityTypeValue and the other values read from the device, so values set through
            // the interface before it are replaced by the device's current ones before anything is
            // written.
            if (!this.IsCapabilitiesLoaded)
            {
                await this.LoadCoreAsync(true);
            }
            // Null string values are skipped so an unset name is not sent, while the bool and enum
            // settings are always written when supported.
            if (this.DeviceNameSupport == SupportState.SUPPORT && this.DeviceName != null)
            {
                await this.SetDeviceNameAsync(this.DeviceName);
            }
            if (this.IapNameSupport == SupportState.SUPPORT && this.IapName != null)
            {
                await this.SetIapNameAsync(this.IapName);
            }
            // BleSupport is set by ReadSerialNumberAsync; when it holds SUPPORT, DeviceName is
            // written a second time through the 0x36 command.
            if (this.BleSupport == SupportState.SUPPORT && this.DeviceName != null)
            {
                await this.SetBleNameAsync(this.DeviceName);
            }
            if (this.AutoConnectSupport == SupportState.SUPPORT)
            {
                await this.SetAutoConnectAsync(this.AutoConnect);
            }
            if (this.SecurityCapability == SupportState.SUPPORT)
            {
                await this.SetSecurityTypeAsync(this.SecurityTypeValue);
            }
            if (this.PinCodeSupport == SupportState.SUPPORT && this.PinCode != null)
            {
                await this.SetPinCodeAsync(this.PinCode);
            }
            if (this.DiscoveryCapability == SupportState.SUPPORT)
            {
                await this.SetDiscoveryPermissionAsync(this.DiscoveryPermission);
            }
            if (this.BluetoothDiagnosticCapability == SupportState.SUPPORT)
            {
                await this.SetBluetoothDiagnosticModeAsync(this.BluetoothDiagnosticMode);
            }
            // The result of the whole apply is the result of the save; the earlier Set calls
            // either return true or throw.
            return await this.SaveSettingsAsync();
        }

        IAsyncOperation<bool> IStarPortSettings.LoadSettingsAsync()
        {
            return this.LoadCoreAsync(false).AsAsyncOperation<bool>();
        }

        /// <summary>
        /// Requires an open connection and throws otherwise; it sends the reads one after another
        /// because each write is followed by reading that command's reply from the same connection.
        /// </summary>
        private async Task<bool> LoadCoreAsync(bool onlyCheckCapability)
        {
            if (!this.IsConnected)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+-a7=k)?4k.- ", 58969));
            }
            // Whichever value onlyCheckCapability has, the same reads run in the same order, each
            // setting both a value and its support flag.
            if (onlyCheckCapability)
            {
                // Its bool result is discarded, and unlike the other reads it catches its own
                // exceptions, so a failure leaves PinCodeSupport unchanged and the load continues;
                // an exception from any later read aborts the load and leaves IsCapabilitiesLoaded
                // false.
                await this.ReadPinCodeSupportAsync();
                this.DeviceName = await this.ReadDeviceNameAsync();
                this.IapName = await this.ReadIapNameAsync();
                this.SerialNumber = await this.ReadSerialNumberAsync();
                this.AutoConnect = await this.ReadAutoConnectAsync();
                this.SecurityTypeValue = await this.ReadSecurityTypeAsync();
                this.probeSucceeded = await this.ProbeDeviceAsync();
                this.DiscoveryPermission = await this.ReadDiscoveryPermissionAsync();
                this.BluetoothDiagnosticMode = await this.ReadBluetoothDiagnosticModeAsync();
            }
            else
            {
                await this.ReadPinCodeSupportAsync();
                this.DeviceName = await this.ReadDeviceNameAsync();
                this.IapName = await this.ReadIapNameAsync();
                this.SerialNumber = await this.ReadSerialNumberAsync();
                this.AutoConnect = await this.ReadAutoConnectAsync();
                this.SecurityTypeValue = await this.ReadSecurityTypeAsync();
                this.probeSucceeded = await this.ProbeDeviceAsync();
                this.DiscoveryPermission = await this.ReadDiscoveryPermissionAsync();
                this.BluetoothDiagnosticMode = await this.ReadBluetoothDiagnosticModeAsync();
            }
            // Reached only when every read returned without throwing.
            this.IsCapabilitiesLoaded = true;
            return true;
        }

        /// <summary>
        /// Polls the port until a reply that starts with the echoed command bytes ends in the
        /// footer byte, and returns exactly the bytes received; it throws on timeout or on a header
        /// mismatch.
        /// </summary>
        private async Task<byte[]> ReadUntilFooterAsync(byte[] header, byte footer, int timeout)
        {
            int received = 0;
            byte[] buffer = new byte[0x400];
            // Tick counts are handled as unsigned so the elapsed difference stays correct when
            // Environment.TickCount wraps past int.MaxValue.
            uint startTick = (uint)Environment.TickCount;
            while (true)
            {
                if ((uint)(Environment.TickCount - (int)startTick) > timeout)
                {
                    throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+-i4.6<.;)", 61427));
                }
                // Each poll waits 100 ms first, so the timeout is checked roughly every 100 ms
                // plus the read time and can be overshot by up to one poll.
                await Task.Delay(100);
                IBuffer data = await this.connection.ReadAsync();
                Array.Copy(data.ToArray(), 0, buffer, received, (int)data.Length);
                received += (int)data.Length;
                // Waits for at least the header plus one value byte plus the footer; for a 5-byte
                // command that means 7 bytes, except that a reply like the 5 echoed bytes plus a
                // single 0x00 stays below this and keeps polling.
                if (received < header.Length + 1 + 1)
                {
                    continue;
                }
                // Every received reply must begin with the exact command bytes; any difference
                // throws at once instead of waiting for more data.
                for (int i = 0; i < header.Length; i++)
                {
                    if (header[i] != buffer[i])
                    {
                        throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+-j4.6<.;ver<n≬㪎\x01\x19\x1c$%++”w", 61215));
                    }
                }
                // Scans backward from the last received byte, but not into the header, so the
                // footer is searched only among reply bytes.
                for (int index = received - 1; index >= header.Length; index--)
                {
                    if (buffer[index] == footer)
                    {
                        Array.Resize<byte>(ref buffer, received);
                        return buffer;
                    }
                    // A 0xff met before the footer ends the scan and polling continues, so a
                    // footer counts only when no 0xff byte lies after it; for a tail of 0x00 0xff
                    // the scan stops at 0xff and more data is awaited.
                    if (buffer[index] == 0xff)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The first reply byte after the echoed command decides support: 0 gives NOSUPPORT and any
        /// other value gives SUPPORT. The PIN code itself is not read from the device.
        /// </summary>
        private async Task<bool> ReadPinCodeSupportAsync()
        {
            try
            {
                byte[] command = new byte[] { 0x1b, 0x1c, 0x26, 0x52, 0x31 };
                await this.connection.WriteAsync(command.AsBuffer());
                byte[] response = await this.ReadUntilFooterAsync(command, 0, this.timeout);
                // response[command.Length] is the first byte after the 5-byte echo, which the
                // header check guarantees exists.
                if (response[command.Length] == 0)
                {
                    this.PinCodeSupport = SupportState.NOSUPPORT;
                }
                else
                {
                    this.PinCodeSupport = SupportState.SUPPORT;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same reply layout as the other reads: echoed 5 command bytes, the value, then a 0
        /// footer; a first value byte of 0 means unsupported and the name stays null.
        /// </summary>
        private async Task<string> ReadDeviceNameAsync()
        {
            string name = null;
            byte[] command = new byte[] { 0x1b, 0x1c, 0x26, 0x52, 50 };
            await this.connection.WriteAsync(command.AsBuffer());
            byte[] response = await this.ReadUntilFooterAsync(command, 0, this.timeout);
            if (response[command.Length] == 0)
            {
                this.DeviceNameSupport = SupportState.NOSUPPORT;
            }
            else
            {
                this.DeviceNameSupport = SupportState.SUPPORT;
                // Skips the 5 echoed bytes and drops the trailing footer; for a 10-byte reply the
                // name is decoded from bytes 5 to 8, 4 bytes in all.
                name = Encoding.UTF8.GetString(response, command.Length, (response.Length - command.Length) - 1);
            }
            return name;
        }

        private async Task<string> ReadIapNameAsync()
        {
            string name = null;
            byte[] command = new byte[] { 0x1b, 0x1c, 0x26, 0x52, 0x34 };
            await this.connection.WriteAsync(command.AsBuffer());
            byte[] response = await this.ReadUntilFooterAsync(command, 0, this.timeout);
            if (response[command.Length] == 0)
            {
                this.IapNameSupport = SupportState.NOSUPPORT;
            }
            else
            {
                this.IapNameSupport = SupportState.SUPPORT;
                name = Encoding.UTF8.GetString(response, command.Length, (response.Length - command.Length) - 1);
            }
            return name;
        }

        /// <summary>
        /// The support state this read records is BleSupport, which ApplyCoreAsync uses to decide
        /// whether SetBleNameAsync runs; the same 0x36 selector byte is used by both.
        /// </summary>
        private async Task<string> ReadSerialNumberAsync()
        {
            string serial = null;
            byte[] command = new byte[] { 0x1b, 0x1c, 0x26, 0x52, 0x36 };
            await this.connection.WriteAsync(command.AsBuffer());
            byte[] response = await this.ReadUntilFooterAsync(command, 0, this.timeout);
            if (response[command.Length] == 0)
            {
                // A null serial number here also means ApplyCoreAsync will not write the BLE name.
                this.BleSupport = SupportState.NOSUPPORT;
            }
            else
            {
                this.BleSupport = SupportState.SUPPORT;
                serial = Encoding.UTF8.GetString(response, command.Length, (response.Length - command.Length) - 1);
            }
            return serial;
        }

        /// <summary>
        /// Value bytes are compared with the same constants that SetAutoConnectAsync sends: 0x30
        /// reads as true, and any other nonzero byte reads as false.
        /// </summary>
        private async Task<bool> ReadAutoConnectAsync()
        {
            bool enabled = false;
            byte[] command = new byte[] { 0x1b, 0x1c, 0x26, 0x52, 0x35 };
            await this.connection.WriteAsync(command.AsBuffer());
            byte[] response = await this.ReadUntilFooterAsync(command, 0, this.timeout);
            if (response[command.Length] == 0)
            {
                this.AutoConnectSupport = SupportState.NOSUPPORT;
            }
            else
            {
                this.AutoConnectSupport = SupportState.SUPPORT;
                // A device that answers 0x31 reads as false, matching the 0x31 that
                // SetAutoConnectAsync sends for false.
                if (response[command.Length] == 0x30)
                {
                    enabled = true;
                }
            }
            return enabled;
        }

        /// <summary>
        /// Returns PINCODE only for a value byte of 0x33; an unsupported device or any other value
        /// yields DISABLE, the same byte split SetSecurityTypeAsync uses when writing.
        /// </summary>
        private async Task<BluetoothPairingMode> ReadSecurityTypeAsync()
        {
            BluetoothPairingMode mode = BluetoothPairingMode.DISABLE;
            byte[] command = new byte[] { 0x1b, 0x1c, 0x26, 0x52, 0x33 };
            await this.connection.WriteAsync(command.AsBuffer());
            byte[] response = await this.ReadUntilFooterAsync(command, 0, this.timeout);
            if (response[command.Length] == 0)
            {
                this.SecurityCapability = SupportState.NOSUPPORT;
            }
            else
            {
                this.SecurityCapability = SupportState.SUPPORT;
                // Returning here skips the shared return below; the support flag has already been
                // set.
                if (response[command.Length] == 0x33)
                {
                    return BluetoothPairingMode.PINCODE;
                }
            }
            return mode;
        }

        private async Task<bool> ReadDiscoveryPermissionAsync()
        {
            bool enabled = false;
            byte[] command = new byte[] { 0x1b, 0x1c, 0x26, 0x52, 0x39 };
            await this.connection.WriteAsync(command.AsBuffer());
            byte[] response = await this.ReadUntilFooterAsync(command, 0, this.timeout);
            if (response[command.Length] == 0)
            {
                this.DiscoveryCapability = SupportState.NOSUPPORT;
            }
            else
            {
                this.DiscoveryCapability = SupportState.SUPPORT;
                if (response[command.Length] == 0x30)
                {
                    enabled = true;
                }
            }
            return enabled;
        }

        private async Task<bool> ReadBluetoothDiagnosticModeAsync()
        {
            bool enabled = false;
            byte[] command = new byte[] { 0x1b, 0x1c, 0x26, 0x52, 0x3a };
            await this.connection.WriteAsync(command.AsBuffer());
            byte[] response = await this.ReadUntilFooterAsync(command, 0, this.timeout);
            if (response[command.Length] == 0)
            {
                this.BluetoothDiagnosticCapability = SupportState.NOSUPPORT;
            }
            else
            {
                this.BluetoothDiagnosticCapability = SupportState.SUPPORT;
                if (response[command.Length] == 0x30)
                {
                    enabled = true;
                }
            }
            return enabled;
        }

        /// <summary>
        /// Runs DetectDeviceType on the thread pool and always reports true, so the stored probe
        /// result is true after each load.
        /// </summary>
        private async Task<bool> ProbeDeviceAsync()
        {
            await Task.Run(this.DetectDeviceType);
            return true;
        }

        /// <summary>
        /// Two passes: the first sums the lengths so the result is allocated once, the second
        /// copies each array at its running offset. An empty list gives an empty array, and a null
        /// element throws.
        /// </summary>
        private byte[] Concat(List<byte[]> list)
        {
            int offset;
            byte[] destinationArray;
            int totalLength = 0;
            foreach (byte[] bufferArray in list)
            {
                totalLength += bufferArray.Length;
            }
            offset = 0;
            destinationArray = new byte[totalLength];
            foreach (byte[] bufferArray in list)
            {
                Array.Copy(bufferArray, 0, destinationArray, offset, bufferArray.Length);
                offset += bufferArray.Length;
            }
            return destinationArray;
        }

        /// <summary>
        /// Polls until at least 4 bytes have arrived, then returns them only if they start with
        /// 0x1b 0x1c 0x26 and a fourth byte of 0x30, 0x31 or 50; otherwise it returns null.
        /// </summary>
        private async Task<byte[]> ReadResponseAsync(int timeout)
        {
            int total = 0;
            int offset = 0;
            byte[] received = new byte[0x400];
            byte[] response = new byte[0x400];
            uint startTick = (uint)Environment.TickCount;
            while (true)
            {
                if ((uint)(Environment.TickCount - (int)startTick) > timeout)
                {
                    throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+-o4c סE\b⫺\x19)5t=u<0=#q%2!s", 62318));
                }
                await Task.Delay(100);
                IBuffer data = await this.connection.ReadAsync();
                total += (int)data.Length;
                Array.Copy(data.ToArray(), 0, received, offset, (int)data.Length);
                offset += (int)data.Length;
                // Stops after the first poll that brings the total to 4 or more; bytes beyond the
                // fourth that arrived in the same read are kept in the result.
                if (total >= 4)
                {
                    break;
                }
            }
            // Only the first four bytes are checked; callers then look at the last byte of the
            // whole result, which is the fourth byte when exactly 4 bytes arrived.
            if (((received[0] == 0x1b) && (received[1] == 0x1c)) && ((received[2] == 0x26) && ((received[3] == 0x30) || (received[3] == 0x31) || (received[3] == 50))))
            {
                Array.Copy(received, 0, response, 0, total);
                Array.Resize<byte>(ref response, total);
                return response;
            }
            // Callers index the result directly, so a null here surfaces in the caller as an
            // exception rather than a false result.
            return null;
        }

        /// <summary>
        /// Sends the 0x53 write header, selector 50, a two-byte length and the UTF-8 name, then
        /// interprets the reply's last byte.
        /// </summary>
        private async Task<bool> SetDeviceNameAsync(string deviceName)
        {
            List<byte[]> list = new List<byte[]>();
            byte[] nameBytes = Encoding.UTF8.GetBytes(deviceName);
            // The length is little-endian: a 300-byte name gives 300 % 256 = 44 (0x2C) and 300 /
            // 256 = 1, so the bytes are 0x2C 0x01. The byte casts keep only the low eight bits, so
            // the two bytes can express at most 65535.
            list.Add(new byte[] { 0x1b, 0x1c, 0x26, 0x53, 50, ((byte)(nameBytes.Length % 0x100)), ((byte)(nameBytes.Length / 0x100)) });
            list.Add(nameBytes);
            byte[] buffer = this.Concat(list);
            await this.connection.WriteAsync(buffer.AsBuffer());
            byte[] result = await this.ReadResponseAsync(this.timeout);
            // A last byte of 50 or 0x31 throws, and any other last byte, such as 0x30, counts as
            // success; every Set method and the save use this same split.
            if (result[result.Length - 1] == 50)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+?;_,2%&?* ~\b\x1e\x1a.&.0 &\x05!9 ", 58189));
            }
            // 50 equals 0x32, so this checks a different reply byte from the check above.
            if (result[result.Length - 1] == 0x31)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+>=_5 2.=.쵫O(&  ", 57793));
            }
            return true;
        }

        private async Task<bool> SetIapNameAsync(string iAPName)
        {
            List<byte[]> list = new List<byte[]>();
            byte[] nameBytes = Encoding.UTF8.GetBytes(iAPName);
            list.Add(new byte[] { 0x1b, 0x1c, 0x26, 0x53, 0x34, ((byte)(nameBytes.Length % 0x100)), ((byte)(nameBytes.Length / 0x100)) });
            list.Add(nameBytes);
            byte[] buffer = this.Concat(list);
            await this.connection.WriteAsync(buffer.AsBuffer());
            byte[] result = await this.ReadResponseAsync(this.timeout);
            if (result[result.Length - 1] == 50)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+?%j8&\x04機u1./\x08\x00​Ⳛ྄o31/7", 58640));
            }
            if (result[result.Length - 1] == 0x31)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+>$磤誼歪憣湩\x1fⓢ↯\x07↲Ἵ㭺”x#*?", 57379));
            }
            return true;
        }

        private async Task<bool> SetBleNameAsync(string bleName)
        {
            List<byte[]> list = new List<byte[]>();
            byte[] nameBytes = Encoding.UTF8.GetBytes(bleName);
            list.Add(new byte[] { 0x1b, 0x1c, 0x26, 0x53, 0x36, ((byte)(nameBytes.Length % 0x100)), ((byte)(nameBytes.Length / 0x100)) });
            list.Add(nameBytes);
            byte[] buffer = this.Concat(list);
            await this.connection.WriteAsync(buffer.AsBuffer());
            byte[] result = await this.ReadResponseAsync(this.timeout);
            if (result[result.Length - 1] == 50)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+2;r7,$+മi☢8 2  ", 60976));
            }
            if (result[result.Length - 1] == 0x31)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+-;-!.)4/മq#\"<<", 62904));
            }
            return true;
        }

        /// <summary>
        /// Sends a fixed one-value write: selector 0x35, length bytes 1 and 0, then the value byte.
        /// </summary>
        private async Task<bool> SetAutoConnectAsync(bool autoConnectSetting)
        {
            // The value byte defaults to 0x31 for false and is replaced with 0x30 for true, the
            // inverse of how ReadAutoConnectAsync reads it.
            byte[] source = new byte[] { 0x1b, 0x1c, 0x26, 0x53, 0x35, 1, 0, 0x31 };
            if (autoConnectSetting)
            {
                source[source.Length - 1] = 0x30;
            }
            await this.connection.WriteAsync(source.AsBuffer());
            byte[] result = await this.ReadResponseAsync(this.timeout);
            if (result[result.Length - 1] == 50)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+కg)3/+ത_\x1f\x1b\x0f\x1f浟⽌\"!5? ", 63121));
            }
            if (result[result.Length - 1] == 0x31)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+=c\x192.)4/ത_\x1c# 0&⾆觬v!q 7'w", 59962));
            }
            return true;
        }

        /// <summary>
        /// Writes 0x33 for PINCODE and 0x31 for any other mode, so every non-PINCODE mode is sent
        /// the same way.
        /// </summary>
        private async Task<bool> SetSecurityTypeAsync(BluetoothPairingMode securityType)
        {
            byte[] source = new byte[] { 0x1b, 0x1c, 0x26, 0x53, 0x33, 1, 0, 0x31 };
            if (securityType == BluetoothPairingMode.PINCODE)
            {
                // The last array element is the value byte after the length bytes 1 and 0.
                source[source.Length - 1] = 0x33;
            }
            await this.connection.WriteAsync(source.AsBuffer());
            byte[] result = await this.ReadResponseAsync(this.timeout);
            if (result[result.Length - 1] == 50)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+7;q*8h\x1c ਟ-/k\x1e\x18'.ആ 1  $(/$", 59331));
            }
            if (result[result.Length - 1] == 0x31)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+.磧誼淬兯伬䩮汮浰氬ᝰⷱ╲℁\x0001\x00\x02山丮", 62880));
            }
            return true;
        }

        /// <summary>
        /// Same framing as the name writes, with selector 0x31; the PIN is sent as UTF-8 bytes, so
        /// its length is counted in bytes rather than characters.
        /// </summary>
        private async Task<bool> SetPinCodeAsync(string pinCode)
        {
            List<byte[]> list = new List<byte[]>();
            byte[] pinBytes = Encoding.UTF8.GetBytes(pinCode);
            list.Add(new byte[] { 0x1b, 0x1c, 0x26, 0x53, 0x31, ((byte)(pinBytes.Length % 0x100)), ((byte)(pinBytes.Length / 0x100)) });
            list.Add(pinBytes);
            byte[] buffer = this.Concat(list);
            await this.connection.WriteAsync(buffer.AsBuffer());
            byte[] result = await this.ReadResponseAsync(this.timeout);
            if (result[result.Length - 1] == 50)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+<:h3\x1c\x1f:'=.'$.,*ᑃᕼᕽ誹倩団亞爍", 57929));
            }
            if (result[result.Length - 1] == 0x31)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+ߙ稸泩謣憤湪۪", 60878));
            }
            return true;
        }

        /// <summary>
        /// Same one-byte write as auto connect with selector 0x39: 0x30 for true and 0x31 for
        /// false.
        /// </summary>
        private async Task<bool> SetDiscoveryPermissionAsync(bool discoveryPermissionSetting)
        {
            byte[] source = new byte[] { 0x1b, 0x1c, 0x26, 0x53, 0x39, 1, 0, 0x31 };
            if (discoveryPermissionSetting)
            {
                source[source.Length - 1] = 0x30;
            }
            await this.connection.WriteAsync(source.AsBuffer());
            byte[] result = await this.ReadResponseAsync(this.timeout);
            if (result[result.Length - 1] == 50)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+i1;?- ᯠ쵭쥫ߤ㿯4% ࿽ຉe\x19\x1a4", 60530));
            }
            if (result[result.Length - 1] == 0x31)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+ൟ俾p_/55+ߣ21,≖x\"%&", 60082));
            }
            return true;
        }

        /// <summary>
        /// Same one-byte write with selector 0x3a, using the 0x30 and 0x31 values that
        /// ReadBluetoothDiagnosticModeAsync reads back.
        /// </summary>
        private async Task<bool> SetBluetoothDiagnosticModeAsync(bool bluetoothDiagnosticModeSetting)
        {
            byte[] source = new byte[] { 0x1b, 0x1c, 0x26, 0x53, 0x3a, 1, 0, 0x31 };
            if (bluetoothDiagnosticModeSetting)
            {
                source[source.Length - 1] = 0x30;
            }
            await this.connection.WriteAsync(source.AsBuffer());
            byte[] result = await this.ReadResponseAsync(this.timeout);
            if (result[result.Length - 1] == 50)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+'/j.,+ຐo~\b\x1f% ⸜㶾^5-95- &6$:", 63315));
            }
            if (result[result.Length - 1] == 0x31)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+'.+;*.)4/枠|z3)7# ", 60200));
            }
            return true;
        }

        /// <summary>
        /// Sent last by ApplyCoreAsync; it carries no selector or value, only the 4-byte command
        /// with 0x57 as its fourth byte.
        /// </summary>
        private async Task<bool> SaveSettingsAsync()
        {
            // The reply is read with the same 4-byte rule as the Set commands, so it is judged by
            // its last byte too.
            byte[] source = new byte[] { 0x1b, 0x1c, 0x26, 0x57 };
            await this.connection.WriteAsync(source.AsBuffer());
            byte[] result = await this.ReadResponseAsync(this.timeout);
            if (result[result.Length - 1] == 50)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+ᕀ/!元≱Ḳ淵ⳳᡡy|╀ffᑃ译䅙䱛", 61592));
            }
            if (result[result.Length - 1] == 0x31)
            {
                throw new Exception(XorTextHelper.XorText("ჾ\x0e\x0b\x0c\x0429(+Ṅ敶磠誰歱憲渰ᾶ▟ḛ\x03\x17\"={?", 60852));
            }
            return true;
        }

        /// <summary>
        /// Always records NOSUPPORT as the device type, and PairingPermissionCapability reads that
        /// same state.
        /// </summary>
        private SupportState DetectDeviceType()
        {
            SupportState detected = SupportState.NOSUPPORT;
            this.DeviceType = SupportState.NOSUPPORT;
            return detected;
        }

        /// <summary>
        /// Reads and writes DeviceName, which ApplyCoreAsync sends both as the device name and,
        /// when BleSupport is SUPPORT, as the BLE name.
        /// </summary>
        string IStarPortSettings.BluetoothDeviceName
        {
            get
            {
                return this.DeviceName;
            }
            set
            {
                this.DeviceName = value;
            }
        }

        string IStarPortSettings.iOSPortName
        {
            get
            {
                return this.IapName;
            }
            set
            {
                this.IapName = value;
            }
        }

        string IStarPortSettings.PinCode
        {
            get
            {
                return this.PinCode;
            }
            set
            {
                this.PinCode = value;
            }
        }

        bool IStarPortSettings.AutoConnect
        {
            get
            {
                return this.AutoConnect;
            }
            set
            {
                this.AutoConnect = value;
            }
        }

        BluetoothPairingMode IStarPortSettings.SecurityType
        {
            get
            {
                return this.SecurityTypeValue;
            }
            set
            {
                this.SecurityTypeValue = value;
            }
        }

        bool IStarPortSettings.PairingPermission
        {
            get
            {
                return this.PairingPermission;
            }
            set
            {
                this.PairingPermission = value;
            }
        }

        bool IStarPortSettings.DiscoveryPermission
        {
            get
            {
                return this.DiscoveryPermission;
            }
            set
            {
                this.DiscoveryPermission = value;
            }
        }

        bool IStarPortSettings.BluetoothDiagnosticMode
        {
            get
            {
                return this.BluetoothDiagnosticMode;
            }
            set
            {
                this.BluetoothDiagnosticMode = value;
            }
        }

        /// <summary>
        /// Its setter changes only the IsConnected flag and does not open or close the port, while
        /// ApplyCoreAsync and LoadCoreAsync rely on that flag to decide whether to use the
        /// connection.
        /// </summary>
        bool IStarPortSettings.IsOpened
        {
            get
            {
                return this.IsConnected;
            }
            set
            {
                this.IsConnected = value;
            }
        }

        /// <summary>
        /// Written only by the connect and disconnect methods and the IsOpened setter.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return this.isConnected;
            }
            private set
            {
                this.isConnected = value;
            }
        }

        public string DeviceName
        {
            get
            {
                return this.deviceName;
            }
            private set
            {
                this.deviceName = value;
            }
        }

        public string IapName
        {
            get
            {
                return this.iapName;
            }
            private set
            {
                this.iapName = value;
            }
        }

        public string SerialNumber
        {
            get
            {
                return this.serialNumber;
            }
            private set
            {
                this.serialNumber = value;
            }
        }

        public string PinCode
        {
            get
            {
                return this.pinCode;
            }
            private set
            {
                this.pinCode = value;
            }
        }

        public bool AutoConnect
        {
            get
            {
                return this.autoConnect;
            }
            private set
            {
                this.autoConnect = value;
            }
        }

        public BluetoothPairingMode SecurityTypeValue
        {
            get
            {
                return this.securityTypeValue;
            }
            private set
            {
                this.securityTypeValue = value;
            }
        }

        public bool PairingPermission
        {
            get
            {
                return this.pairingPermission;
            }
            private set
            {
                this.pairingPermission = value;
            }
        }

        public bool DiscoveryPermission
        {
            get
            {
                return this.discoveryPermission;
            }
            private set
            {
                this.discoveryPermission = value;
            }
        }

        public bool BluetoothDiagnosticMode
        {
            get
            {
                return this.bluetoothDiagnosticMode;
            }
            private set
            {
                this.bluetoothDiagnosticMode = value;
            }
        }

        public SupportState PinCodeSupport
        {
            get
            {
                return this.pinCodeSupport;
            }
            private set
            {
                this.pinCodeSupport = value;
            }
        }

        public SupportState DeviceNameSupport
        {
            get
            {
                return this.deviceNameSupport;
            }
            private set
            {
                this.deviceNameSupport = value;
            }
        }

        public SupportState IapNameSupport
        {
            get
            {
                return this.iapNameSupport;
            }
            private set
            {
                this.iapNameSupport = value;
            }
        }

        public SupportState BleSupport
        {
            get
            {
                return this.bleSupport;
            }
            private set
            {
                this.bleSupport = value;
            }
        }

        public SupportState AutoConnectSupport
        {
            get
            {
                return this.autoConnectSupport;
            }
            private set
            {
                this.autoConnectSupport = value;
            }
        }

        public SupportState SecurityCapability
        {
            get
            {
                return this.securityCapability;
            }
            private set
            {
                this.securityCapability = value;
            }
        }

        public SupportState DiscoveryCapability
        {
            get
            {
                return this.discoveryCapability;
            }
            private set
            {
                this.discoveryCapability = value;
            }
        }

        public SupportState BluetoothDiagnosticCapability
        {
            get
            {
                return this.bluetoothDiagnosticCapability;
            }
            private set
            {
                this.bluetoothDiagnosticCapability = value;
            }
        }

        public SupportState DeviceType
        {
            get
            {
                return this.deviceType;
            }
            private set
            {
                this.deviceType = value;
            }
        }

        /// <summary>
        /// This alias and the ones after it read and write the support states that ApplyCoreAsync
        /// checks, so setting one to SUPPORT makes the next apply send that setting even if the
        /// device reported otherwise.
        /// </summary>
        public SupportState BluetoothDeviceNameCapability
        {
            get
            {
                return this.DeviceNameSupport;
            }
            set
            {
                this.DeviceNameSupport = value;
            }
        }

        public SupportState iOSPortNameCapability
        {
            get
            {
                return this.IapNameSupport;
            }
            set
            {
                this.IapNameSupport = value;
            }
        }

        public SupportState PinCodeCapability
        {
            get
            {
                return this.PinCodeSupport;
            }
            set
            {
                this.PinCodeSupport = value;
            }
        }

        public SupportState AutoConnectCapability
        {
            get
            {
                return this.AutoConnectSupport;
            }
            set
            {
                this.AutoConnectSupport = value;
            }
        }

        public SupportState SecurityTypeCapability
        {
            get
            {
                return this.SecurityCapability;
            }
            set
            {
                this.SecurityCapability = value;
            }
        }

        /// <summary>
        /// Backed by DeviceType, which each load sets to NOSUPPORT through DetectDeviceType.
        /// </summary>
        public SupportState PairingPermissionCapability
        {
            get
            {
                return this.DeviceType;
            }
            set
            {
                this.DeviceType = value;
            }
        }

        public SupportState DiscoveryPermissionCapability
        {
            get
            {
                return this.DiscoveryCapability;
            }
            set
            {
                this.DiscoveryCapability = value;
            }
        }

        public SupportState BluetoothDiagnosticModeCapability
        {
            get
            {
                return this.BluetoothDiagnosticCapability;
            }
            set
            {
                this.BluetoothDiagnosticCapability = value;
            }
        }

        /// <summary>
        /// ApplyCoreAsync reads this flag to decide whether to load first.
        /// </summary>
        public bool IsCapabilitiesLoaded
        {
            get
            {
                return this.isCapabilitiesLoaded;
            }
            private set
            {
                this.isCapabilitiesLoaded = value;
            }
        }
    }
}
