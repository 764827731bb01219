using System;

namespace VellaVik
{
    sealed  class StarPort : IStarBluetoothManager
    {
        IStarPortSettings settings;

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

        public bool get_IsOpened()
        {
            return this.settings.IsDrawerEnabled;
        }

        private void put_IsOpened(bool value)
        {
        }

        public string get_BluetoothDeviceName()
        {
            return this.settings.PortName;
        }

        public void put_BluetoothDeviceName(string value)
        {
            if ((value.Length) < 1 || (value.Length) > 16)
            {
                throw new Exception((String)("Out of range error. Specify 16 characters or less.") + (value.Length).ToString());
            }
            else
            {
                if (System.Text.RegularExpressions.Regex.IsMatch((string)value, (string)("^[a-zA-Z0-9_]*$")))
                {
                    this.settings.PortName = (string)(value);
                }
                else
                {
                    throw new Exception((String)("Available list of character code. a-z A-Z 0-9 _(underscore) "));
                }
            }
        }

        public string get_iOSPortName()
        {
            return this.settings.PortSettings;
        }

        public void put_iOSPortName(string value)
        {
            if ((value.Length) < 1 || (value.Length) > 16)
            {
                throw new Exception((String)("Out of range error. Specify 16 characters or less.") + (value.Length).ToString());
            }
            else
            {
                if (System.Text.RegularExpressions.Regex.IsMatch((string)value, (string)("^[a-zA-Z0-9_-]*$")))
                {
                    this.settings.PortSettings = (string)(value);
                }
                else
                {
                    throw new Exception((String)("Available list of character code. a-z A-Z 0-9 _(underscore) -(hyphen)"));
                }
            }
        }

        public string get_PinCode()
        {
            return this.settings.DeviceIdentifier;
        }

        public void put_PinCode(string value)
        {
            if (value != null)
            {
                if ((value.Length) < 4 || (value.Length) > 16)
                {
                    throw new Exception((String)("Out of range error. Specify 16 characters or less.") + (value.Length).ToString());
                }
                else
                {
                    if (System.Text.RegularExpressions.Regex.IsMatch((string)value, (string)("^[0-9]*$")))
                    {
                        this.settings.DeviceIdentifier = (string)(value);
                    }
                    else
                    {
                        throw new Exception((String)("Available list of character code. 0-9"));
                    }
                }
            }
            else
            {
                this.settings.DeviceIdentifier = null;
            }
        }

        public bool get_AutoConnect()
        {
            return this.settings.IsAutoConnectEnabled;
        }

        public void put_AutoConnect(bool value)
        {
            this.settings.IsAutoConnectEnabled = value;
        }

        public BluetoothPairingMode get_SecurityType()
        {
            return this.settings.PairingMode;
        }

        public void put_SecurityType(BluetoothPairingMode value)
        {
            this.settings.PairingMode = value;
        }

        public bool get_PairingPermission()
        {
            return this.settings.IsCompressionEnabled;
        }

        public void put_PairingPermission(bool value)
        {
            this.settings.IsCompressionEnabled = value;
        }

        public bool get_DiscoveryPermission()
        {
            return this.settings.IsBufferEnabled;
        }

        public void put_DiscoveryPermission(bool value)
        {
            this.settings.IsBufferEnabled = value;
        }

        public bool get_BluetoothDiagnosticMode()
        {
            return this.settings.IsCutterEnabled;
        }

        public void put_BluetoothDiagnosticMode(bool value)
        {
            this.settings.IsCutterEnabled = value;
        }

        public SupportState get_BluetoothDeviceNameCapability()
        {
            return this.settings.FeatureSupport1;
        }

        void put_BluetoothDeviceNameCapability(SupportState value)
        {
            this.settings.FeatureSupport1 = value;
        }

        public SupportState get_iOSPortNameCapability()
        {
            return this.settings.FeatureSupport2;
        }

        void put_iOSPortNameCapability(SupportState value)
        {
            this.settings.FeatureSupport2 = value;
        }

        public SupportState get_PinCodeCapability()
        {
            return this.settings.FeatureSupport3;
        }

        void put_PinCodeCapability(SupportState value)
        {
            this.settings.FeatureSupport3 = value;
        }

        public SupportState get_AutoConnectCapability()
        {
            return this.settings.FeatureSupport4;
        }

        void put_AutoConnectCapability(SupportState value)
        {
            this.settings.FeatureSupport4 = value;
        }

        public SupportState get_SecurityTypeCapability()
        {
            return this.settings.FeatureSupport5;
        }

        void put_SecurityTypeCapability(SupportState value)
        {
            this.settings.FeatureSupport5 = value;
        }

        public SupportState get_PairingPermissionCapability()
        {
            return this.settings.FeatureSupport6;
        }

        void put_PairingPermissionCapability(SupportState value)
        {
            this.settings.FeatureSupport6 = value;
        }

        public SupportState get_DiscoveryPermissionCapability()
        {
            return this.settings.FeatureSupport7;
        }

        void put_DiscoveryPermissionCapability(SupportState value)
        {
            this.settings.FeatureSupport7 = value;
        }

        public SupportState get_BluetoothDiagnosticModeCapability()
        {
            return this.settings.FeatureSupport8;
        }

        void put_BluetoothDiagnosticModeCapability(SupportState value)
        {
            this.settings.FeatureSupport8 = value;
        }

        public StarPort(string portName, string portSettings, int timeout, DeviceCategory deviceType)
        {
            if (!(portName.ToUpper().StartsWith((string)("BT:"))))
            {
                throw new Exception((String)("Port Name is incorrect. Do not add \"BT:\""));
            }
            switch ((int)(deviceType))
            {
                case (1):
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

        public Windows.Foundation.IAsyncOperation<bool> ConnectAsync()
        {
            return this.settings.ApplySettingsAsync();
        }
        public Windows.Foundation.IAsyncOperation<bool> LoadSettingAsync()
        {
            return this.settings.LoadSettingsAsync();
        }

        public Windows.Foundation.IAsyncOperation<bool> ApplyAsync()
        {
            return this.settings.DisconnectAsync();
        }

        public Windows.Foundation.IAsyncOperation<bool> DisconnectAsync()
        {
            return this.settings.ConnectAsync();
        }
    }
}
