/*
 * Queries and drives a networked printer through two channels: command bytes are written to and
 * replies read from the shared IPortAsync, while each status read opens its own short-lived
 * StreamSocket to the stored host, sends one byte and parses the reply. GetPrinterStatusAsync is
 * the building block. The detail, end-of-block and online queries call it first and treat an
 * offline result as final; the first two otherwise poll the port every 200 ms, scanning each reply
 * backward for a fixed 8-byte pattern. ParseStatus and ContainsStatus share one 4-byte
 * status-window test and use the last matching window in a buffer. Failures surface as
 * StarPortException with ErrorFailed unless an inner StarPortException's HResult is carried on.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;

namespace VellaVik
{
    /// <summary>
    /// All query methods are explicit IPrinterStatusQuery implementations, so callers reach them
    /// only through that interface, and the class calls its own GetPrinterStatusAsync through a
    /// cast for the same reason.
    /// </summary>
    internal class StarPortClient : IPrinterStatusQuery
    {
        /// <summary>
        /// Shared channel for command writes and polling reads; status reads in
        /// GetPrinterStatusAsync use a separate socket instead.
        /// </summary>
        private IPortAsync port;
        /// <summary>
        /// Host part only, passed to ConnectSocketAsync on every status read.
        /// </summary>
        private string portName;
        private int commandTimeout = 0;
        /// <summary>
        /// Overwritten on every GetPrinterStatusAsync call, before its socket is opened, so it
        /// changes even when that read fails.
        /// </summary>
        private int protocolMode;

        public int HoldPrintTimeout
        {
            get { return commandTimeout; }
            set { commandTimeout = value; }
        }

        public int ProtocolMode
        {
            get { return protocolMode; }
            set { protocolMode = value; }
        }

        /// <summary>
        /// Remove(0, 4) throws ArgumentOutOfRangeException for a name shorter than four characters.
        /// </summary>
        public StarPortClient(IPortAsync communication, string portName)
        {
            port = communication;
            this.portName = portName.Remove(0, 4); // drops "TCP:"
        }

        /// <summary>
        /// Runs a status round trip, sends two six-byte commands, then polls until the port returns
        /// the 8-byte reply pattern, sends a third command and returns the latest status. An
        /// offline status at any stage ends the wait and is returned as is. timeout bounds each
        /// port call and the normal polling period in milliseconds, while the catch below keeps
        /// retrying for up to 10000 ms from the start.
        /// </summary>
        async Task<PrinterStatus> IPrinterStatusQuery.GetPrinterStatusDetailAsync(int timeout)
        {
            // Elapsed time is computed in unchecked 32-bit arithmetic, so it stays correct across
            // a TickCount wrap: start 0xFFFFFF00 (int -256) and now 256 gives 512 ms.
            uint startTick = (uint)Environment.TickCount;
            PrinterStatus status;
            try
            {
                status = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);
            }
            catch (Exception)
            {
                // Any failure of the first status read, including a StarPortException with its own
                // code, is replaced by one carrying ErrorFailed.
                throw new StarPortException(XorTextHelper.XorText("", 61665), StarResultCode2.ErrorFailed);
            }
            // An offline printer is reported at once, without sending the commands below.
            if (status.Offline) return status;
            byte[] array = { 0x1B, 0x1D, 0x03, 0x02, 0x00, 0x00, };
            IBuffer writeBuffer = array.AsBuffer();
            // A short write counts as failure; the returned count must equal the whole buffer
            // length.
            if (await this.port.WriteAsync(writeBuffer, timeout) != writeBuffer.Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 59526), StarResultCode2.ErrorFailed);
            }
            byte[] array2 = { 0x1B, 0x1D, 0x03, 0x00, 0x00, 0x00 };
            writeBuffer = array2.AsBuffer();
            if (await this.port.WriteAsync(array2.AsBuffer(), timeout) != array2.AsBuffer().Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 59526), StarResultCode2.ErrorFailed);
            }

            while (true)
            {
                try
                {
                    // Status is refreshed over the socket on every pass, so going offline mid-wait
                    // ends the loop.
                    status = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);
                    if (status.offline)
                    {
                        return status;
                    }

                    byte[] buffer = new byte[128];
                    writeBuffer = await this.port.ReadAsync(timeout);
                    // A read larger than 128 bytes makes Array.Copy throw, which the catch below
                    // absorbs as a retry; the resize trims the buffer to exactly the received
                    // bytes so the scans see no trailing zeros.
                    Array.Copy(writeBuffer.ToArray(), 0, buffer, 0, (int)writeBuffer.Length);
                    Array.Resize(ref buffer, (int)writeBuffer.Length);
                    // A status window inside the port reply replaces the socket status, and an
                    // offline flag there also ends the wait.
                    if (ContainsStatus(buffer))
                    {
                        status = ParseStatus(buffer.ToArray());
                        if (status.offline)
                        {
                            return status;
                        }
                    }

                    if (buffer.Length >= 8)
                    {
                        // Starting at Length - 8 keeps i + 7 in range, and walking backward finds
                        // the latest occurrence first; a chunk under 8 bytes skips the scan.
                        for (int i = buffer.Length - 8; i >= 0; i--)
                        {
                            if (buffer[i] == 0x1B
                                && buffer[i + 1] == 0x1D
                                && buffer[i + 2] == 0x03
                                && buffer[i + 3] == 0x00
                                && buffer[i + 4] == 0x00
                                && buffer[i + 5] == 0x00
                                && buffer[i + 6] == 0x00
                                && buffer[i + 7] == 0x00)
                            {
                                byte[] array3 = { 0x1B, 0x1D, 0x03, 0x03, 0x00, 0x00 };
                                writeBuffer = array3.AsBuffer();
                                // A failed write here throws inside the try, so the catch below
                                // treats it like any other error and the loop retries.
                                if (await this.port.WriteAsync(writeBuffer, timeout) != writeBuffer.Length)
                                {
                                    throw new StarPortException(XorTextHelper.XorText("", 59526), StarResultCode2.ErrorFailed);
                                }
                                return status;
                            }
                        }
                    }
                    // The unsigned elapsed value is compared with the int timeout after both widen
                    // to long, so a negative timeout trips this on the first pass.
                    if (unchecked((uint)(Environment.TickCount - (int)startTick)) >= timeout)
                    {
                        throw new StarPortException(XorTextHelper.XorText("", 58766), StarResultCode2.ErrorFailed);
                    }
                    await Task.Delay(200);
                }
                catch (Exception)
                {
                    // Every exception from the try, including the timeout thrown above, is
                    // swallowed, and the loop retries with no pause until 10000 ms have passed
                    // since startTick.
                    if (unchecked((uint)(Environment.TickCount - (int)startTick)) >= 10000u)
                    {
                        throw new StarPortException(XorTextHelper.XorText("", 58766), StarResultCode2.ErrorFailed);
                    }
                }
            }
        }

        /// <summary>
        /// Sends two six-byte commands, then polls until the port returns the end-of-block pattern
        /// and marks the result with etbCounter = 1. An offline status, whether from the socket
        /// read or from a status window in the port reply, is returned immediately with etbCounter
        /// as parsed.
        /// </summary>
        async Task<PrinterStatus> IPrinterStatusQuery.EndCheckedBlockAsync(int timeout)
        {
            uint startTick = (uint)Environment.TickCount;
            byte[] array = { 0x1B, 0x1D, 0x03, 0x01, 0x01, 0x01 };
            IBuffer writeBuffer = array.AsBuffer();
            if (await this.port.WriteAsync(writeBuffer, timeout) != writeBuffer.Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 60655), StarResultCode2.ErrorFailed);
            }
            byte[] array2 = { 0x1B, 0x1D, 0x03, 0x04, 0x00, 0x00 };
            writeBuffer = array2.AsBuffer();
            if (await this.port.WriteAsync(writeBuffer, timeout) != writeBuffer.Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 60655), StarResultCode2.ErrorFailed);
            }
            while (true)
            {
                try
                {
                    PrinterStatus status = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);
                    // Only an online printer is polled; an offline status skips to the return at
                    // the end of this block.
                    if (!status.offline)
                    {
                        byte[] buffer = new byte[128];
                        writeBuffer = await this.port.ReadAsync(timeout);
                        Array.Copy(writeBuffer.ToArray(), 0, buffer, 0, (int)writeBuffer.Length);
                        Array.Resize(ref buffer, (int)writeBuffer.Length);
                        if (ContainsStatus(buffer))
                        {
                            status = ParseStatus(buffer.ToArray());
                            if (status.offline)
                            {
                                return status;
                            }
                        }
                        if (buffer.Length >= 8)
                        {
                            for (int i = buffer.Length - 8; i >= 0; i--)
                            {
                                // The match tests offsets 0 to 2 and 4 to 7; the byte at offset 3
                                // may hold any value.
                                if (buffer[i] == 0x1B
                                    && buffer[i + 1] == 0x1D
                                    && buffer[i + 2] == 0x03
                                     && buffer[i + 4] == 0x01
                                    && buffer[i + 5] == 0x01
                                    && buffer[i + 6] == 0x01
                                    && buffer[i + 7] == 0x00 )
                                {
                                    // Set on whichever status is current, the socket read's or the
                                    // one parsed from this reply.
                                    status.etbCounter = 1;
                                    return status;
                                }
                            }
                        }

                        // Its exception is caught below like any other, so the real limit is the
                        // 10000 ms check there.
                        if (unchecked((uint)(Environment.TickCount - (int)startTick)) >= timeout)
                        {
                            throw new StarPortException(XorTextHelper.XorText("", 62152), StarResultCode2.ErrorFailed);
                        }
                        await Task.Delay(200);
                        continue;
                    }
                    return status;
                }
                catch (Exception e)
                {
                    // Errors are retried at once until 10000 ms since startTick. After that, an
                    // exception whose exact type is StarPortException passes on its HResult; any
                    // other type, subclasses included, maps to ErrorFailed.
                    if (unchecked((uint)(Environment.TickCount - (int)startTick)) >= 10000u)
                    {
                        int errorCode = StarResultCode2.ErrorFailed;
                        if(e.GetType()==typeof(StarPortException))
                        {
                            errorCode = e.HResult;
                        }
                        throw new StarPortException(XorTextHelper.XorText("", 62152), errorCode);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a three-byte and a six-byte command to the shared port, then fetches status over
        /// a fresh StreamSocket: connect, wait 100 ms, send one byte, read up to 256 bytes and
        /// parse them. Each socket stage wraps its failure in a StarPortException whose message
        /// embeds the inner HResult, and the finally block releases every object created, whatever
        /// the outcome.
        /// </summary>
        async Task<PrinterStatus> IPrinterStatusQuery.GetPrinterStatusAsync(int timeout)
        {
            byte[] array = { 0x1D, 0x61, 0xFF };
            IBuffer writeBuffer = array.AsBuffer();
            if (await this.port.WriteAsync(writeBuffer, timeout) != writeBuffer.Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 61057), StarResultCode2.ErrorFailed);
            }
            byte[] array2 = { 0x1B, 0x1D, 0x03, 0x04, 0x00, 0x00 };
            writeBuffer = array2.AsBuffer();
            if (await this.port.WriteAsync(writeBuffer, timeout) != writeBuffer.Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 61057), StarResultCode2.ErrorFailed);
            }
            ProtocolMode = 9101;
            PrinterStatus result;
            StreamSocket streamSocket = null;
            DataReader dataReader = null;
            DataWriter dataWriter = null;
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            try
            {
                uint startIndex = 0;
                streamSocket = new StreamSocket();
                dataReader = new DataReader(streamSocket.InputStream);
                dataWriter = new DataWriter(streamSocket.OutputStream);
                try
                {
                    await StarSocketPort.ConnectSocketAsync(streamSocket, this.portName, XorTextHelper.XorText("", 59647));
                    await Task.Delay(100);
                }
                catch (Exception ex)
                {
                    throw new StarPortException(XorTextHelper.XorText("", 58091) + string.Format(XorTextHelper.XorText("", 61338), ex.HResult) + XorTextHelper.XorText("", 63026), StarResultCode2.ErrorFailed);
                }
                byte[] array3 = { 0x33 };
                try
                {
                    dataWriter.WriteBuffer(array3.AsBuffer(), startIndex, (uint)array3.Length);
                    // StoreAsync is what actually sends the byte; WriteBuffer only stages it.
                    await dataWriter.StoreAsync();
                }
                catch (Exception ex)
                {
                    throw new StarPortException(XorTextHelper.XorText("", 63259) + string.Format(XorTextHelper.XorText("", 61338), ex.HResult) + XorTextHelper.XorText("", 63026), StarResultCode2.ErrorFailed);
                }
                // Partial lets LoadAsync complete with fewer than 256 bytes as soon as some data
                // is available.
                dataReader.InputStreamOptions = InputStreamOptions.Partial;
                try
                {
                    // The token bounds the read by timeout milliseconds; a cancellation, or a
                    // value CancelAfter rejects, surfaces as an exception wrapped below.
                    cancellationTokenSource.CancelAfter(timeout);
                    uint readCount = await dataReader.LoadAsync(256).AsTask(cancellationTokenSource.Token);
                    writeBuffer = dataReader.ReadBuffer(readCount);
                }
                catch (Exception ex)
                {
                    throw new StarPortException(XorTextHelper.XorText("", 57647) + string.Format(XorTextHelper.XorText("", 61338), ex.HResult) + XorTextHelper.XorText("", 63026), StarResultCode2.ErrorFailed);
                }
                // A reply with no status window still yields a PrinterStatus built from the raw
                // bytes.
                result = ParseStatus(writeBuffer.ToArray());
            }
            finally
            {
                if (cancellationTokenSource != null)
                {
                    ((IDisposable)cancellationTokenSource).Dispose();
                }
                // Detaching first keeps the writer and reader from closing the socket streams when
                // disposed; the socket is disposed last and closes the connection.
                if (dataWriter != null)
                {
                    dataWriter.DetachBuffer();
                    dataWriter.DetachStream();
                    dataWriter.Dispose();
                }
                if (dataReader != null)
                {
                    dataReader.DetachBuffer();
                    dataReader.DetachStream();
                    dataReader.Dispose();
                }
                if (streamSocket != null)
                {
                    ((IDisposable)streamSocket).Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true when the socket status read reports the printer online; a failing
        /// StarPortException keeps its HResult.
        /// </summary>
        async Task<bool> IPrinterStatusQuery.GetOnlineStatusAsync(int timeout)
        {
            PrinterStatus status;
            try
            {
                status = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);
            }
            catch (Exception ex)
            {
                throw new StarPortException(XorTextHelper.XorText("", 61208), (!(ex.GetType() == typeof(StarPortException))) ? StarResultCode2.ErrorFailed : ex.HResult);
            }
            return !status.Offline;
        }

        /// <summary>
        /// Writes a three-byte request and appends port reads to a 128-byte buffer until a chunk
        /// containing a zero byte arrives and at least two bytes are held. It then parses the
        /// buffer with a one-byte header and a zero-byte footer.
        /// </summary>
        async Task<PrinterFirmwareInfo> IPrinterStatusQuery.GetDeviceInfoAsync(int timeout)
        {
            byte[] array = { 0x1D, 0x49, 0x41 };
            IBuffer buffer = array.AsBuffer();
            if (await this.port.WriteAsync(buffer, timeout) != buffer.Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 60972), StarResultCode2.ErrorFailed);
            }
            byte[] header = { 0x5F };
            byte[] footer = new byte[1];
            byte[] received = new byte[128];
            int receivedLength = 0;
            uint startTick = (uint)Environment.TickCount;
            while (true)
            {
                // Checked at the top of each pass, so empty reads still count against timeout,
                // with no pause between them.
                if (unchecked((uint)(Environment.TickCount - (int)startTick)) >= timeout)
                {
                    throw new StarPortException(XorTextHelper.XorText("", 58262), StarResultCode2.ErrorFailed);
                }
                buffer = await this.port.ReadAsync(timeout);
                if (buffer.Length == 0)
                {
                    continue;
                }
                // If the total passes 128 bytes, Array.Copy throws and the exception leaves the
                // method unwrapped.
                Array.Copy(buffer.ToArray(), 0, received, receivedLength, (int)buffer.Length);
                receivedLength += (int)buffer.Length;
                // Only the newest chunk is tested for the terminator, not the accumulated buffer.
                if (!ContainsTerminator(buffer.ToArray()))
                {
                    continue;
                }
                // Two bytes is header plus footer: a lone zero byte as the first reply gives
                // receivedLength 1, so the method waits 50 ms and reads again.
                if (header.Length + footer.Length <= receivedLength)
                {
                    // received is passed whole, including unused bytes beyond receivedLength.
                    return new PrinterFirmwareInfo().ParseFirmwareInfo(received, header, footer);
                }
                await Task.Delay(50);
            }
        }

        /// <summary>
        /// A window matches when its first byte has bit 4 set and bits 0, 1 and 7 clear (mask 0x93
        /// gives 0x10) and the next three bytes have bits 4 and 7 clear; arrays under four bytes
        /// return false.
        /// </summary>
        private bool ContainsStatus(byte[] rawStatus)
        {
            for (int i = rawStatus.Length - 4; i >= 0; i--)
            {
                if (((rawStatus[i] & 0x93) == 0x10) &&
                    ((rawStatus[i + 1] & 0x90) == 0x00) &&
                     ((rawStatus[i + 2] & 0x90) == 0x00) &&
                      ((rawStatus[i + 3] & 0x90) == 0x00))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fills fields from the last matching window: bit 5 of its first byte sets coverOpen, bit
        /// 3 sets offline, a clear bit 2 sets compulsionSwitch, and bits 2 or 3 of the third byte
        /// set receiptPaperEmpty. For example, 0x38 0x00 0x0C 0x00 matches (0x38 &amp; 0x93 =
        /// 0x10), and all four flags come out true.
        /// </summary>
        private PrinterStatus ParseStatus(byte[] rawStatus)
        {
            PrinterStatus status = new PrinterStatus(rawStatus);
            for (int i = rawStatus.Length - 4; i >= 0; i--)
            {
                if (((rawStatus[i] & 0x93) == 0x10) &&
                    ((rawStatus[i + 1] & 0x90) == 0x00) &&
                     ((rawStatus[i + 2] & 0x90) == 0x00) &&
                      ((rawStatus[i + 3] & 0x90) == 0x00))
                {
                    status.coverOpen = ((rawStatus[i] & 0x20) != 0);
                    status.offline = ((rawStatus[i] & 0x8) != 0);
                    status.compulsionSwitch = ((rawStatus[i] & 0x4) == 0);
                    // Every field the window cannot express is reset to false or 0, etbCounter
                    // included, so only the four fields above carry data from the window.
                    status.overTemp = false;
                    status.unrecoverableError = false;
                    status.cutterError = false;
                    status.mechanicalError = false;
                    status.receiveBufferOverflow = false;
                    status.headThermistorError = false;
                    status.pageModeCommandError = false;
                    status.paperDetectionError = false;
                    status.blackMarkError = false;
                    status.jamError = false;
                    status.presenterPaperJamError = false;
                    status.headUpError = false;
                    status.voltageError = false;
                    status.receiptBlackMarkDetection = false;
                    status.rollPositionError = false;

                    status.receiptPaperEmpty = ((rawStatus[i + 2] & 0xC) != 0);
                    status.receiptPaperNearEmptyInner = false;
                    status.receiptPaperNearEmptyOuter = false;
                    status.slipBOF = false;
                    status.slipCOF = false;
                    status.slipTOF = false;
                    status.paperPresent = false;
                    status.presenterPaperPresent = false;
                    status.stackerFull = false;
                    status.peelerPaperPresent = false;
                    status.slipPaperPresent = false;
                    status.validationPaperPresent = false;
                    status.etbAvailable = false;
                    status.etbCounter = 0;
                    status.presenterState = 0;
                    status.connectedInterface = 0;
                    status.drawer1OpenedMethod = 0;
                    status.drawer1OpenCloseSignal = false;
                    status.drawer2OpenedMethod = 0;
                    status.drawer2OpenCloseSignal = false;
                    status.externalDevice1Connected = false;
                    status.externalDevice2Connected = false;
                    status.partsReplacementNotification = false;
                    status.cleaningNotification = false;
                    status.detectedPaperWidth = 0;
                    return status;
                }
            }

            // When no window is found, the status is returned as the constructor built it from
            // rawStatus.
            return status;
        }

        /// <summary>
        /// Returns true if any byte is zero; an empty array returns false.
        /// </summary>
        private Boolean ContainsTerminator(Byte[] data)
        {
            for (var i = data.Length - 1; i >= 0; i--)
            {
                if (data[i] == 0x00)
                    return true;
            }
            return false;
        }
    }
}
