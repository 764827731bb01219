/*
 * Three status parsers, one each for Bluetooth, USB and network, with the same shape.
 * CreateSendCommands builds a query, and Parse scans the reply bytes for the matching response
 * header and sets isConnected from the status that follows it. IsConnected reports the result of
 * the last successful Parse, so a caller sends the query and then parses the reply. When no header
 * is found, Parse returns Invalid and leaves the flag unchanged.
 */
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;

namespace ZaldaNo
{
    class BluetoothConnectionParser : IPeripheralConnectParser, IPeripheralCommandParser
    {

        private bool isConnected = false;

        public Result Parse(Windows.Storage.Streams.IBuffer buffer)
        { 
            // The shortest reply accepted is the four header bytes plus one status byte.
            if (buffer.Length < 5)
            {
                return Result.Invalid;
            }

            // Tests every start index that still leaves five bytes. For example, a 7-byte buffer
            // is tested at i = 0, 1 and 2, and the first match wins.
            for (int i = 0; i <= (int)buffer.Length - 5; ++i)
            {
                if (buffer.ToArray()[i] == 0x1B
                    && buffer.ToArray()[i + 1] == 0x1D
                    && buffer.ToArray()[i + 2] == 0x42
                    && buffer.ToArray()[i + 3] == '1')
                {
                    var byte4 = buffer.ToArray()[i + 4];
                    // Bit 1 of the byte after the header decides the flag. A status byte of 0x03
                    // gives true and 0x01 gives false.
                    isConnected = (byte4 & 0x02) == 0x02;

                    return Result.Success;
                }
            }
            return Result.Invalid;
        }
        public bool IsConnected
        {
            get { return isConnected; }
            // The internal setter lets code in the same assembly reset the flag without a parse.
            internal set { isConnected = value; }
        }

        public Windows.Storage.Streams.IBuffer CreateSendCommands()
        {
            // These are the same four bytes that Parse expects at the start of the reply.
            return (new byte[]{ 0x1B, 0x1D, 0x42, (byte)'1' }).AsBuffer();
        }

        public Windows.Storage.Streams.IBuffer CreateReceiveCommands()
        {
            return null;
        }
    }

    class UsbConnectionParser : IPeripheralConnectParser, IPeripheralCommandParser
    {

        private bool isConnected = false;

        public bool IsConnected
        {
            get { return isConnected; }
            internal set { isConnected = value; }
        }

        public Result Parse(Windows.Storage.Streams.IBuffer buffer)
        {
            if (buffer.Length < 5)
            {
                return Result.Invalid;
            }

            for (int i = 0; i <= (int)buffer.Length - 5; ++i)
            {
                // The scan is the same as in the Bluetooth parser, except that the second byte is
                // 0x1E and the fourth is 'A'.
                if (buffer.ToArray()[i] == 0x1B
                    && buffer.ToArray()[i + 1] == 0x1E
                    && buffer.ToArray()[i + 2] == 0x42
                    && buffer.ToArray()[i + 3] == (byte)'A')
                {
                    var byte4 = buffer.ToArray()[i + 4];
                    isConnected = (byte4 & 0x02) == 0x02;
                    return Result.Success;
                }
            }
            return Result.Invalid;

        }

        public Windows.Storage.Streams.IBuffer CreateSendCommands()
        {
            return (new byte[] { 0x1B, 0x1E, 0x42, (byte)'A' }).AsBuffer();
        }

        public Windows.Storage.Streams.IBuffer CreateReceiveCommands()
        {
            return null;
        }

    }
    class NetworkConnectionParser : IPeripheralConnectParser, IPeripheralCommandParser
    {

        private bool isConnected = false;

        public Result Parse(Windows.Storage.Streams.IBuffer buffer)
        {
            // A reply needs the seven header bytes, a two-byte length and at least one more byte.
            if (buffer.Length < 10)
            {
                return Result.Invalid;
            }

            for (int i = 0; i <= (int)buffer.Length - 10; ++i)
            {
                if (buffer.ToArray()[i] == 0x1B
                    && buffer.ToArray()[i + 1] == 0x1D
                    && buffer.ToArray()[i + 2] == ')'
                    && buffer.ToArray()[i + 3] == 'I'
                    && buffer.ToArray()[i + 4] == 3
                    && buffer.ToArray()[i + 5] == 0
                    && buffer.ToArray()[i + 6] == '4')
                {
                    // Reads a little-endian 16-bit payload length. For example, bytes 0x10 and
                    // 0x01 give 16 + 256 = 272.
                    int length = (int)buffer.ToArray()[i + 7] + buffer.ToArray()[i + 8] * 256;

                    // If the declared payload runs past the end of the buffer, Parse returns
                    // Invalid and the flag keeps its old value.
                    if ((ulong)buffer.Length < (ulong)i + 9 + (ulong)length)
                    {
                        return Result.Invalid;
                    }

                    string statuStr = Encoding.ASCII.GetString(buffer.ToArray().Skip(i + 9).Take(length).ToArray());
                    // The flag is true only when the ASCII payload contains the substring
                    // "@md=J:1".
                    isConnected = statuStr.Contains("@md=J:1");
                                        
                    return Result.Success;
                }
            }
            return Result.Invalid;
        }
        public bool IsConnected
        {
            get { return isConnected; }
            internal set { isConnected = value; }
        }

        public Windows.Storage.Streams.IBuffer CreateSendCommands()
        {
            // Sends the same seven header bytes that Parse matches, followed by a 16-bit length of
            // zero.
            return (new byte[] { 0x1B, 0x1D, (byte)')', (byte)'I', 3, 0, (byte)'4', 0x00, 0x00 }).AsBuffer();
        }

        public Windows.Storage.Streams.IBuffer CreateReceiveCommands()
        {
            return null;
        }
    }
}
