/*
 * Wraps a Bluetooth port's configuration behind getter and setter methods. The constructor
 * arguments are kept in readonly fields, and every Bluetooth setting is forwarded to one settings
 * object chosen by device category. The constructor requires a name beginning with "BT:". It then
 * picks a StarPortConnection for portable printers or a PrinterConnection for any other category,
 * and marks all eight capability values unsupported or supported to match. The public setters for
 * the names and the PIN check length and allowed characters before writing, so a rejected value
 * leaves the stored one unchanged. The async methods hand connect, load, apply and disconnect
 * straight to the settings object.
 */
using System;

namespace VellaVik
{
    sealed class StarPort : IStarBluetoothManager
    {
        /// <summary>
        /// Holds every Bluetooth value and capability and is assigned once in the constructor; the
        /// getters below read from it on each call rather than keeping copies here.
        /// </summary>
        IStarPortSettings settings;

        /// <summary>
        /// Together with the next three fields, this keeps a constructor argument exactly as given;
        /// unlike the Bluetooth values, these are never read from the settings object.
        /// </summary>
        readonly string portName;

        readonly string portSettings;

        readonly DeviceCategory deviceType;

        readonly int timeout;

        public string get_PortName()
        {
            return this.portName;
        }

        public string get_PortSettings()
        {
            return this.portSettings;
        }

        public DeviceCategory get_DeviceType()
        {
            return this.deviceType;
        }

        public int get_Timeout()
        {
            return this.timeout;
        }

        /// <summary>
        /// Reflects the settings object's own state, not any flag kept in this class.
        /// </summary>
        public bool get_IsOpened()
        {
            return this.settings.IsOpened;
        }

        private void put_IsOpened(bool value)
        {
        }

        public string get_BluetoothDeviceName()
        {
            return this.settings.BluetoothDeviceName;
        }

        /// <summary>
        /// Accepts 1 to 16 letters, digits or underscores, so "Star_01" is stored while "Star-01"
        /// or a 17-character name throws. The length test runs first, so an empty string is
        /// rejected there even though the pattern alone would match it. A null value throws a
        /// NullReferenceException at the Length check.
        /// </summary>
        public void put_BluetoothDeviceName(string value)
        {
            if (value.Length < 1 || value.Length > 16)
            {
                throw new Exception("Out of range error. Specify 16 characters or less." + value.Length.ToString());
            }
            else
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(value, "^[a-zA-Z0-9_]*$"))
                {
                    this.settings.BluetoothDeviceName = value;
                }
                else
                {
                    throw new Exception("Available list of character code. a-z A-Z 0-9 _(underscore) ");
                }
            }
        }

        public string get_iOSPortName()
        {
            return this.settings.iOSPortName;
        }

        /// <summary>
        /// Uses the same 1-to-16 length rule as the device name, but the pattern also admits a
        /// hyphen, so "Star-01" is accepted here. A null value likewise fails at the Length check.
        /// </summary>
        public void put_iOSPortName(string value)
        {
            if (value.Length < 1 || value.Length > 16)
            {
                throw new Exception("Out of range error. Specify 16 characters or less." + value.Length.ToString());
            }
            else
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(value, "^[a-zA-Z0-9_-]*$"))
                {
                    this.settings.iOSPortName = value;
                }
                else
                {
                    throw new Exception("Available list of character code. a-z A-Z 0-9 _(underscore) -(hyphen)");
                }
            }
        }

        public string get_PinCode()
        {
            return this.settings.PinCode;
        }

        /// <summary>
        /// Null is allowed and clears the PIN. Any other value must be 4 to 16 digits: "1234" is
        /// stored, "123" fails the length test and "12a4" fails the digit pattern. The check comes
        /// before the write, so the previous PIN stays in place on failure.
        /// </summary>
        public void put_PinCode(string value)
        {
            if (value != null)
            {
                if (value.Length < 4 || value.Length > 16)
                {
                    throw new Exception("Out of range error. Specify 16 characters or less." + value.Length.ToString());
                }
                else
                {
                    if (System.Text.RegularExpressions.Regex.IsMatch(value, "^[0-9]*$"))
                    {
                        this.settings.PinCode = value;
                    }
                    else
                    {
                        throw new Exception("Available list of character code. 0-9");
                    }
                }
            }
            else
            {
                this.settings.PinCode = null;
            }
        }

        public bool get_AutoConnect()
        {
            return this.settings.AutoConnect;
        }

        public void put_AutoConnect(bool value)
        {
            this.settings.AutoConnect = value;
        }

        public BluetoothPairingMode get_SecurityType()
        {
            return this.settings.SecurityType;
        }

        public void put_SecurityType(BluetoothPairingMode value)
        {
            this.settings.SecurityType = value;
        }

        public bool get_PairingPermission()
        {
            return this.settings.PairingPermission;
        }

        public void put_PairingPermission(bool value)
        {
            this.settings.PairingPermission = value;
        }

        public bool get_DiscoveryPermission()
        {
            return this.settings.DiscoveryPermission;
        }

        public void put_DiscoveryPermission(bool value)
        {
            this.settings.DiscoveryPermission = value;
        }

        public bool get_BluetoothDiagnosticMode()
        {
            return this.settings.BluetoothDiagnosticMode;
        }

        public void put_BluetoothDiagnosticMode(bool value)
        {
            this.settings.BluetoothDiagnosticMode = value;
        }

        public SupportState get_BluetoothDeviceNameCapability()
        {
            return this.settings.BluetoothDeviceNameCapability;
        }

        /// <summary>
        /// The capability setters are private and are called only from the constructor, so the
        /// device category fixes each capability for the object's lifetime.
        /// </summary>
        void put_BluetoothDeviceNameCapability(SupportState value)
        {
            this.settings.BluetoothDeviceNameCapability = value;
        }

        public SupportState get_iOSPortNameCapability()
        {
            return this.settings.iOSPortNameCapability;
        }

        void put_iOSPortNameCapability(SupportState value)
        {
            this.settings.iOSPortNameCapability = value;
        }

        public SupportState get_PinCodeCapability()
        {
            return this.settings.PinCodeCapability;
        }

        void put_PinCodeCapability(SupportState value)
        {
            this.settings.PinCodeCapability = value;
        }

        public SupportState get_AutoConnectCapability()
        {
            return this.settings.AutoConnectCapability;
        }

        void put_AutoConnectCapability(SupportState value)
        {
            this.settings.AutoConnectCapability = value;
        }

        public SupportState get_SecurityTypeCapability()
        {
            return this.settings.SecurityTypeCapability;
        }

        void put_SecurityTypeCapability(SupportState value)
        {
            this.settings.SecurityTypeCapability = value;
        }

        public SupportState get_PairingPermissionCapability()
        {
            return this.settings.PairingPermissionCapability;
        }

        void put_PairingPermissionCapability(SupportState value)
        {
            this.settings.PairingPermissionCapability = value;
        }

        public SupportState get_DiscoveryPermissionCapability()
        {
            return this.settings.DiscoveryPermissionCapability;
        }

        void put_DiscoveryPermissionCapability(SupportState value)
        {
            this.settings.DiscoveryPermissionCapability = value;
        }

        public SupportState get_BluetoothDiagnosticModeCapability()
        {
            return this.settings.BluetoothDiagnosticModeCapability;
        }

        void put_BluetoothDiagnosticModeCapability(SupportState value)
        {
            this.settings.BluetoothDiagnosticModeCapability = value;
        }

        public StarPort(string portName, string portSettings, int timeout, DeviceCategory deviceType)
        {
            // ToUpper makes the prefix check case-insensitive, so "bt:Printer" and "BT:Printer"
            // both pass, while "COM3" throws before any settings object is created.
            if (!portName.ToUpper().StartsWith("BT:"))
            {
                throw new Exception("Port Name is incorrect. Do not add \"BT:\"");
            }
            switch (deviceType)
            {
                // Portable printers get a StarPortConnection, with every capability reported as
                // NOSUPPORT.
                case DeviceCategory.StarDeviceTypePortablePrinter:
                    {
                        this.settings = new StarPortConnection(portName, portSettings, timeout, deviceType);

                        put_BluetoothDeviceNameCapability(SupportState.NOSUPPORT);
                        put_iOSPortNameCapability(SupportState.NOSUPPORT);
                        put_PinCodeCapability(SupportState.NOSUPPORT);
                        put_AutoConnectCapability(SupportState.NOSUPPORT);
                        put_SecurityTypeCapability(SupportState.NOSUPPORT);
                        put_PairingPermissionCapability(SupportState.NOSUPPORT);
                        put_DiscoveryPermissionCapability(SupportState.NOSUPPORT);
                        put_BluetoothDiagnosticModeCapability(SupportState.NOSUPPORT);
                        break;
                    }
                default:
                    {
                        // Any other category, including enum values not listed in this switch,
                        // gets a PrinterConnection with all eight capabilities set to SUPPORT.
                        this.settings = new PrinterConnection(portName, portSettings, timeout, deviceType);

                        put_BluetoothDeviceNameCapability(SupportState.SUPPORT);
                        put_iOSPortNameCapability(SupportState.SUPPORT);
                        put_PinCodeCapability(SupportState.SUPPORT);
                        put_AutoConnectCapability(SupportState.SUPPORT);
                        put_SecurityTypeCapability(SupportState.SUPPORT);
                        put_PairingPermissionCapability(SupportState.SUPPORT);
                        put_DiscoveryPermissionCapability(SupportState.SUPPORT);
                        put_BluetoothDiagnosticModeCapability(SupportState.SUPPORT);
                        break;
                    }
            }
            this.portName = portName;
            this.portSettings = portSettings;
            this.timeout = timeout;
            this.deviceType = deviceType;
            put_IsOpened(false);
        }

        ~StarPort()
        {
        }

        /// <summary>
        /// Each async method returns the settings object's operation directly; this class adds no
        /// state checks of its own, so any order required between connect, load, apply and
        /// disconnect can only come from the settings object.
        /// </summary>
        public Windows.Foundation.IAsyncOperation<bool> ConnectAsync()
        {
            return this.settings.ConnectAsync();
        }
        public Windows.Foundation.IAsyncOperation<bool> LoadSettingAsync()
        {
            return this.settings.LoadSettingsAsync();
        }

        public Windows.Foundation.IAsyncOperation<bool> ApplyAsync()
        {
            return this.settings.ApplySettingsAsync();
        }

        public Windows.Foundation.IAsyncOperation<bool> DisconnectAsync()
        {
            return this.settings.DisconnectAsync();
        }
    }
}
