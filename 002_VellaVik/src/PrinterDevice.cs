/*
 * Discovers printers reachable over Bluetooth RFCOMM serial-port services or by UDP broadcast on
 * IPv4 Ethernet and Wi-Fi networks, and wraps each one as a PrinterDevice carrying a display name,
 * MAC address, model kind and model name. FindAllAsync drives the search. Bluetooth entries are
 * built from DeviceInformation, whose Id SetParameters and FindMacAddress match against identifier
 * tables. LAN entries come from replies that OnUdpMessageReceived collects into the static
 * PortInfo list during SearchPrinter's broadcast window. PortInfo is cleared at the start of each
 * LAN search and read only after every SearchPrinter task has finished, and an empty overall
 * result is thrown as StarPortException instead of being returned.
 */
using System;
using Windows.Foundation.Metadata;
using Windows.Foundation;
using Windows.Networking;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;
using Windows.Devices.Enumeration;
using Windows.Devices.Bluetooth.Rfcomm;
using System.Threading.Tasks;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Linq;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Text;

#pragma warning disable CS0067
#pragma warning disable CS1998

namespace VellaVik
{
    /// <summary>
    /// Each instance holds one discovered printer. Instances are created only inside this class
    /// through private constructors, and a Bluetooth instance whose Id matches no table throws
    /// during construction.
    /// </summary>
    [MarshalingBehavior(MarshalingType.Agile)]
    [Threading(ThreadingModel.Both)]
    [Version(17367040)]
    [Static(typeof(IProductInformationStatic), 17367040u)]
    internal sealed class PrinterDevice : PrinterDeviceBase
    {
        /// <summary>
        /// Display name: the caller-supplied name, or "BT:" plus the device name, or "TCP:" plus
        /// the port name.
        /// </summary>
        private string definedName;
        /// <summary>
        /// For Bluetooth devices this is set as a side effect of FindMacAddress; for LAN devices it
        /// is copied from the UDP reply details.
        /// </summary>
        private string macAddress;
        private PrinterModel productId;
        private string modelName;

        /// <summary>
        /// Tries the six identifier tables in a fixed order and stops at the first one
        /// FindMacAddress matches. The first two tables map to BluetoothPOSPrinter and the other
        /// four to BluetoothMobilePrinter. When none match it returns false and leaves productId
        /// untouched.
        /// </summary>
        private bool SetParameters(string Id)
        {
            if (FindMacAddress(bluetoothPOSPrinterProductId, Id))
            {
                productId = PrinterModel.BluetoothPOSPrinter;
                return true;
            }

            if (FindMacAddress(bluetoothPOSPrinterProductId2, Id))
            {
                productId = PrinterModel.BluetoothPOSPrinter;
                return true;
            }

            if (FindMacAddress(bluetoothMobileWoosimPrinterProductId1, Id))
            {
                productId = PrinterModel.BluetoothMobilePrinter;
                return true;
            }

            if (FindMacAddress(bluetoothMobileWoosimPrinterProductId2, Id))
            {
                productId = PrinterModel.BluetoothMobilePrinter;
                return true;
            }

            if (FindMacAddress(bluetoothMobileSyncrownPrinterProductId1, Id))
            {
                productId = PrinterModel.BluetoothMobilePrinter;
                return true;
            }

            if (FindMacAddress(bluetoothMobileSyncrownPrinterProductId2, Id))
            {
                productId = PrinterModel.BluetoothMobilePrinter;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Upper-cases Id and looks for the three RefId entries in turn. The first one found
        /// decides how macAddress is cut out of Id, and the method returns true; otherwise it
        /// returns false with macAddress unchanged. RefId needs at least three entries.
        /// </summary>
        private bool FindMacAddress(string[] RefId, string Id)
        {
            Id = Id.ToUpper();

            int index = Id.IndexOf(RefId[0]);
            if (index != -1)
            {
                // Six two-character pairs are read starting one character past where the match
                // begins, so twelve characters must follow that point or Substring throws. The
                // pairs are joined by five copies of the same separator.
                index++;
                macAddress = Id.Substring(index, 2) + ResourceStrings.XorText("", 62482) +
                             Id.Substring(index + 2, 2) + ResourceStrings.XorText("", 62482) +
                             Id.Substring(index + 4, 2) + ResourceStrings.XorText("", 62482) +
                             Id.Substring(index + 6, 2) + ResourceStrings.XorText("", 62482) +
                             Id.Substring(index + 8, 2) + ResourceStrings.XorText("", 62482) +
                             Id.Substring(index + 10, 2);
                return true;
            }

            if ((index = Id.IndexOf(RefId[1])) != -1)
            {
                // Takes the 17 characters starting at the match unchanged, so the matched text
                // itself begins the address.
                macAddress = Id.Substring(index, 17);
                return true;
            }

            if ((index = Id.IndexOf(RefId[2])) != -1)
            {
                string address = Id.Substring(index, 17);
                // Makes the same 17-character cut, but each occurrence of one separator is
                // rewritten to the separator used in the first branch.
                macAddress = address.Replace(ResourceStrings.XorText("", 62125), ResourceStrings.XorText("", 62482));
                return true;
            }

            return false;
        }

        /// <summary>
        /// FindMacAddress tries the three identifiers in each table in order; SetParameters fixes
        /// the order across tables.
        /// </summary>
        private string[] bluetoothPOSPrinterProductId = { "VID&00010209_PID&0800", // Bluetooth POS Printer for SM-S210i
                                                          "VID&00010519_PID&0034", // Android Application Mode (i.e. BUILT-HOSTService)
                                                          "VID&00010519_PID&0044"  // Android Application Mode (i.e. mPOP), and Charge Mode
        };

        private string[] bluetoothPOSPrinterProductId2 = { "VID&00010519_PID&0002", // Bluetooth POS Printer for SM-S21i
                                                           "VID&00010519_PID&0008", // Android Application Mode (i.e. BUILT-HOSTService)
                                                           "VID&00010519_PID&000C"  // Android Application Mode (i.e. mPOP), and Charge Mode
        };

        private string[] bluetoothMobileWoosimPrinterProductId1 = { "VID&00010519_PID&0005", // Bluetooth Mobile Printer for Woosim Desktop Printing
                                                                    "VID&00010519_PID&0036", // Android Application Mode (i.e. BUILT-HOSTService)
                                                                    "VID&00010519_PID&0046"  // Android Application Mode (i.e. mPOP), and Charge Mode
        };

        private string[] bluetoothMobileWoosimPrinterProductId2 =  { "VID&00010519_PID&0009", // Bluetooth Mobile Printer for Woosim Auto ReceiptPrinting
                                                                    "VID&00010519_PID&0037", // Android Application Mode (i.e. BUILT-HOSTService)
                                                                    "VID&00010519_PID&0047"  // Android Application Mode (i.e. mPOP), and Charge Mode
        };

        private string[] bluetoothMobileSyncrownPrinterProductId1 = { "VID&00010519_PID&000A", // Bluetooth Mobile Printer for SXD-106
                                                                      "VID&00010519_PID&0038", // Android Application Mode (i.e. BUILT-HOSTService)
                                                                      "VID&00010519_PID&0048"  // Android Application Mode (i.e. mPOP), and Charge Mode
        };

        private string[] bluetoothMobileSyncrownPrinterProductId2 = { "VID&00010519_PID&000B", // Bluetooth Mobile Printer for Syncrown
                                                                      "VID&00010519_PID&0042", // Android Application Mode (i.e. BUILT-HOSTService)
                                                                      "VID&00010519_PID&0040"  // Android Application Mode (i.e. mPOP), and Charge Mode
        };

        /// <summary>
        /// Builds a Bluetooth entry that keeps the given name instead of deriving one from
        /// deviceInfo; FindAllAsync passes the paired device's name here.
        /// </summary>
        private PrinterDevice(DeviceInformation deviceInfo, string name)
        {
            DeviceInfo = deviceInfo;
            definedName = name;
            modelName = string.Empty;

            if (SetParameters(deviceInfo.Id))
            {
                return;
            }

            // An Id matching no table is rejected here; the callers in FindAllAsync catch this and
            // skip the device.
            throw new StarPortException(StarResultCode2.ErrorFailed);
        }

        private PrinterDevice(DeviceInformation deviceInfo)
        {
            DeviceInfo = deviceInfo;
            definedName = "BT:" + deviceInfo.Name;
            modelName = string.Empty;

            if (SetParameters(deviceInfo.Id))
            {
                return;
            }

            throw new StarPortException(StarResultCode2.ErrorFailed);
        }

        /// <summary>
        /// LAN entry built from a UDP reply. It has no DeviceInformation and always reports
        /// LANPOSPrinter.
        /// </summary>
        private PrinterDevice(PortDetails deviceInfo)
        {
            DeviceInfo = null;
            definedName = "TCP:" + deviceInfo.PortName();
            macAddress = deviceInfo.MacAddress();
            modelName = deviceInfo.ModelName();

            productId = PrinterModel.LANPOSPrinter;
        }

        /// <summary>
        /// Null for LAN printers; only the Bluetooth constructors set it to a value.
        /// </summary>
        internal DeviceInformation DeviceInfo
        {
            get;
            private set;
        }

        public string Name
        {
            get { return definedName; }
        }

        public string MacAddress
        {
            get { return macAddress; }
        }

        public PrinterModel ProductId
        {
            get { return productId; }
        }

        public string ModelName { get { return modelName; } }

        /// <summary>
        /// Find all asynchronously
        /// </summary>
        public static IAsyncOperation<ItemList> FindAllAsync()
        {
            // The string "All" makes the private overload run both the Bluetooth and the LAN
            // search.
            return FindAllAsync("All").AsAsyncOperation<ItemList>();
        }

        /// <summary>
        /// Find all asynchronously using specific interface type
        /// </summary>
        public static IAsyncOperation<ItemList> FindAllAsync(ConnectionType prinerInterfaceType)
        {
            // The enum value's name selects the branches in the private overload, which compares
            // it with the names of ConnectionType.Bluetooth and ConnectionType.LAN.
            return FindAllAsync(prinerInterfaceType.ToString()).AsAsyncOperation<ItemList>();
        }

        /// <summary>
        /// Runs the Bluetooth branch and then the LAN branch as selected, appending each
        /// PrinterDevice that constructs without throwing to one list.
        /// </summary>
        private static async System.Threading.Tasks.Task<ItemList> FindAllAsync(string interfaceType)
        {
            ItemList printers = new ItemList();
            bool pairedSearchFailed = false;

            // Search Printers for Bluetooth
            if (interfaceType.Equals(ConnectionType.Bluetooth.ToString()) || interfaceType.Equals("All"))
            {
                try
                {
                    // First search printer in paired bluetooth devices
                    DeviceInformationCollection pairedDevices = await DeviceInformation.FindAllAsync("System.Devices.Aep.ProtocolId:=\"{e0cbf06c-cd8b-4647-bb8a-263b43f0f974}\"");
                    // Both queries sit in the same try, so if either throws the code falls back to
                    // the RFCOMM-only search below.
                    DeviceInformationCollection bluetoothDeviceCollection = await DeviceInformation.FindAllAsync(RfcommDeviceService.GetDeviceSelector(Windows.Devices.Bluetooth.Rfcomm.RfcommServiceId.SerialPort));

                    foreach (var v in pairedDevices)
                    {
                        try
                        {
                            // The paired entry is used only for its MAC address and name; a device
                            // whose Id matches no table throws, and the catch skips it.
                            PrinterDevice stp1 = new PrinterDevice(v);

                            foreach (var hostDevice in bluetoothDeviceCollection)
                            {
                                try
                                {
                                    PrinterDevice stp2 = new PrinterDevice(hostDevice);

                                    // A match needs the paired MAC to appear inside the RFCOMM
                                    // service's MAC. The added entry uses the RFCOMM device
                                    // information with the paired device's name, so one paired
                                    // device yields several entries if several services match.
                                    if (stp2.MacAddress.Contains(stp1.MacAddress))
                                    {
                                        // Update Printer name to host name
                                        PrinterDevice targetStp = new PrinterDevice(hostDevice, stp1.Name);
                                        printers.Add(targetStp);
                                    }
                                }
                                catch (Exception) { }
                            }
                        }
                        catch (Exception) { }
                    }
                }
                catch (Exception)
                {
                    // There are no support [System.Devices.Aep.ProtocolId] is not found.
                    pairedSearchFailed = true;
                }

                // Second search printer
                if (pairedSearchFailed)
                {
                    // The fallback runs only when the paired query threw, not when it found
                    // nothing. It adds every RFCOMM serial-port device that matches a table, named
                    // with the "BT:" prefix.
                    try
                    {
                        DeviceInformationCollection devices = await DeviceInformation.FindAllAsync(RfcommDeviceService.GetDeviceSelector(Windows.Devices.Bluetooth.Rfcomm.RfcommServiceId.SerialPort));

                        foreach (var v in devices)
                        {
                            try
                            {
                                PrinterDevice stp = new PrinterDevice(v);
                                printers.Add(stp);
                            }
                            catch (Exception) { }
                        }
                    }
                    catch (Exception)
                    {
                        // There are no support RfcommDeviceService.
                    }
                }
            }

            // Search Printers for LAN
            if (interfaceType.Equals(ConnectionType.LAN.ToString()) || interfaceType.Equals("All"))
            {
                // Maps each local IPv4 address, keyed by its display name, to the broadcast
                // address of its subnet.
                Dictionary<string, string> addressList = new Dictionary<string, string>();
                if (IsNetworkAvailable())
                {
                    foreach (HostName hostname in Windows.Networking.Connectivity.NetworkInformation.GetHostNames())
                    {
                        if (hostname.IPInformation != null)
                        {
                            if (hostname.Type == Windows.Networking.HostNameType.Ipv4)
                            {
                                // IANA interface types 6 and 71 are Ethernet and IEEE 802.11
                                // wireless, so adapters of any other type are skipped.
                                if (hostname.IPInformation.NetworkAdapter.IanaInterfaceType == 6 ||
                                 hostname.IPInformation.NetworkAdapter.IanaInterfaceType == 71)
                                {
                                    byte? length = hostname.IPInformation.PrefixLength;
                                    string broadCastAddress = BitConverter2UInt32(length.ToString());
                                    addressList.Add(hostname.DisplayName, BroadCastAddress(hostname.DisplayName, broadCastAddress));
                                }
                            }
                        }
                    }
                }

                if (addressList.Count > 0)
                {
                    // PortInfo is static and shared by all searches, so clearing it here drops
                    // replies from any earlier search before the new broadcasts start.
                    PortInfo.Clear();
                    // All SearchPrinter tasks start before any is awaited, so the listening
                    // windows on every interface overlap and the whole LAN search takes about as
                    // long as one.
                    List<Task> tasks = new List<Task>();
                    foreach (var address in addressList)
                    {
                        Task task = SearchPrinter(address.Key, address.Value);
                        tasks.Add(task);
                    }

                    foreach (var task in tasks)
                    {
                        await task;
                    }

                    // PortInfo is read only after every task has completed, by which point each
                    // socket has been disposed and no handler is still adding to it.
                    foreach (var v in PortInfo)
                    {
                        try
                        {
                            PrinterDevice stp = new PrinterDevice(v);
                            printers.Add(stp);
                        }
                        catch (Exception) { }
                    }
                }
            }

            if (printers.Count() == 0)
            {
                throw new StarPortException("No printer can be found.", StarResultCode2.ErrorFailed);
            }

            return printers;
        }

        // Is network available ?
        private static bool IsNetworkAvailable()
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                if (Windows.Networking.Connectivity.NetworkInformation.GetInternetConnectionProfile() != null)
                {
                    return true;
                }
            }

            return false;
        }

        // Get subnet mask from network prefix length
        private static string BitConverter2UInt32(string NetworkPrefixLength)
        {
            int prefixLength;
            if (!int.TryParse(NetworkPrefixLength, out prefixLength) || prefixLength < 0 || prefixLength > 32)
            {
                prefixLength = 0;
            }

            uint mask = prefixLength == 0 ? 0u : uint.MaxValue << (32 - prefixLength);

            return ((mask >> 24) & 0xFF).ToString() + "." + ((mask >> 16) & 0xFF).ToString() + "." + ((mask >> 8) & 0xFF).ToString() + "." + (mask & 0xFF).ToString();
        }

        private static string BroadCastAddress(string ipAddress, string subnetMas)
        {
            string[] ip_array = ipAddress.Split('.');
            int ip1 = int.Parse(ip_array[0]);
            int ip2 = int.Parse(ip_array[1]);
            int ip3 = int.Parse(ip_array[2]);
            int ip4 = int.Parse(ip_array[3]);

            string[] bc_array = subnetMas.Split('.');
            int bc1 = int.Parse(bc_array[0]);
            int bc2 = int.Parse(bc_array[1]);
            int bc3 = int.Parse(bc_array[2]);
            int bc4 = int.Parse(bc_array[3]);
            // XOR with 0xFF inverts each mask octet, giving that octet's host bits.
            int bc5 = bc1 ^ 0xFF;
            int bc6 = bc2 ^ 0xFF;
            int bc7 = bc3 ^ 0xFF;
            int bc8 = bc4 ^ 0xFF;

            int addr1 = (ip1 & bc1) | bc5;
            int addr2 = (ip2 & bc2) | bc6;
            int addr3 = (ip3 & bc3) | bc7;
            int addr4 = (ip4 & bc4) | bc8;

            return (addr1.ToString() + "." + addr2.ToString() + "." + addr3.ToString() + "." + addr4.ToString());
        }

        /// <summary>
        /// Binds to the local address on port 22222 and sends the same request to the broadcast
        /// address twice, three seconds apart. It then waits three more seconds before closing, so
        /// replies are collected for about six seconds after the first send.
        /// </summary>
        private static async Task SearchPrinter(string LocalAddress, string BroadCastAddress)
        {
            // Create UDP socket and bind it to the local address.
            uint port = 22222;
            HostName remoteHostName = new HostName(BroadCastAddress);
            DatagramSocket dSocket = new DatagramSocket();

            await dSocket.BindEndpointAsync(new HostName(LocalAddress), port.ToString());

            // Get handler when datagram socket recieve data.
            try
            {
                // The handler is subscribed before anything is sent, so early replies still reach
                // it; it writes into the shared PortInfo.
                dSocket.MessageReceived += OnUdpMessageReceived;

                // Write datagram data to remote address.
                IOutputStream outputStream = await dSocket.GetOutputStreamAsync(remoteHostName, port.ToString());
                DataWriter writer = new DataWriter(outputStream);
                // Fixed request payload, sent unchanged both times.
                byte[] packet = new byte[] { 0x53, 0x54, 0x52, 0x5f, 0x42, 0x43, 0x41, 0x53, 0x54, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x52, 0x51, 0x31, 0x2e, 0x30, 0x2e, 0x30, 0x00, 0x00, 0x1c, 0x64, 0x31 };
                uint offset = 0;
                writer.WriteBuffer(packet.AsBuffer(), offset, (uint)packet.Length);
                await writer.StoreAsync();

                // Replies arrive through OnUdpMessageReceived while this task waits out the
                // delays.
                await Task.Delay(3000);

                writer.WriteBuffer(packet.AsBuffer(), offset, (uint)packet.Length);
                await writer.StoreAsync();
                await Task.Delay(3000);

                await writer.FlushAsync();
                writer.DetachStream();
                writer.Dispose();

                // Disposing the socket ends the listening window, so later replies are not
                // recorded. An exception anywhere in this block is discarded, and PortInfo keeps
                // whatever replies had arrived.
                dSocket.Dispose();
                searchPrinterEvent.Set();

                packet = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Parses one reply. Bytes 78–83 become an upper-case, colon-separated hex MAC, and bytes
        /// 88–91 a dotted decimal IPv4 address. Up to 64 bytes from offset 204, stopping at the
        /// first zero, become a UTF-8 model name.
        /// </summary>
        private static void OnUdpMessageReceived(DatagramSocket sender, DatagramSocketMessageReceivedEventArgs eventArguments)
        {
            try
            {
                DataReader reader = eventArguments.GetDataReader();
                uint len = reader.UnconsumedBufferLength;
                // Replies of 28 bytes or fewer are ignored. A longer reply that ends before the
                // offsets read below throws, and the catch discards it.
                if (len > 28)
                {
                    byte[] readByte = new byte[len];
                    reader.ReadBytes(readByte);

                    string str;
                    string mac = "";
                    // X2 pads each byte to two upper-case hex digits, e.g. 0x0A becomes "0A", and
                    // the duplicate check below compares this exact form.
                    mac = ((uint)(readByte[78] & 0xff)).ToString("X2") + ':';
                    mac += ((uint)(readByte[79] & 0xff)).ToString("X2") + ':';
                    mac += ((uint)(readByte[80] & 0xff)).ToString("X2") + ':';
                    mac += ((uint)(readByte[81] & 0xff)).ToString("X2") + ':';
                    mac += ((uint)(readByte[82] & 0xff)).ToString("X2") + ':';
                    mac += ((uint)(readByte[83] & 0xff)).ToString("X2");
                    str = mac;

                    string mac2 = "";
                    mac2 = ((uint)(readByte[88] & 0xff)).ToString() + '.';
                    mac2 += ((uint)(readByte[89] & 0xff)).ToString() + '.';
                    mac2 += ((uint)(readByte[90] & 0xff)).ToString() + '.';
                    mac2 += ((uint)(readByte[91] & 0xff)).ToString();

                    int model_length;

                    // Stops at the first zero byte or after 64 bytes, giving the model name's
                    // length without its terminator.
                    for (model_length = 0; model_length < 64; model_length++)
                    {
                        if (readByte[204 + model_length] == 0)
                        {
                            break;
                        }
                    }

                    // <Modelname></Modelname>
                    string model_str = Encoding.UTF8.GetString(readByte, 204, model_length);

                    string host_str = mac2;

                    bool bExit = false;
                    // Handlers from several sockets can run at once, so the duplicate check and
                    // the insert happen under one lock. A reply whose MAC is already listed, such
                    // as a second answer from the same device, is dropped.
                    lock (searchPrinterLockObject)
                    {
                        if (PortInfo.Count != 0)
                        {
                            foreach (var v in PortInfo)
                            {
                                if (v.MacAddress().Equals(str))
                                {
                                    bExit = true;
                                }
                            }
                        }

                        if (!bExit)
                        {
                            PortInfo.Add(new PortDetails(host_str, str, model_str, ""));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shared across all searches and written from the UDP handler; FindAllAsync clears it
        /// before each LAN search.
        /// </summary>
        private static List<PortDetails> PortInfo = new List<PortDetails>();
        /// <summary>
        /// Set by each SearchPrinter call that finishes normally; nothing in this class resets it.
        /// </summary>
        private static System.Threading.ManualResetEvent searchPrinterEvent = new System.Threading.ManualResetEvent(false);
        /// <summary>
        /// Guards the duplicate check and the insert into PortInfo in OnUdpMessageReceived.
        /// </summary>
        private static object searchPrinterLockObject = new object();
    }
}
