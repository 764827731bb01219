/*
 * Queries a printer's status over an asynchronous port by writing short byte commands and polling
 * the replies, and is reached only through the explicit IPrinterStatusQuery members.
 * GetPrinterStatusAsync does most of the work. It clears pending input, then sends three status
 * requests in turn, decodes the first byte of each reply with GetStarPrinterStatus2, and merges
 * the results. GetPrinterStatusDetailAsync and EndCheckedBlockAsync each send a command, then loop
 * over GetPrinterStatusAsync and port reads until one of three things happens: an 8-byte reply
 * pattern appears, the printer reports offline, or the elapsed time runs out. Every method shares
 * the one port and nothing here serializes access, so each call should finish before the next one
 * starts.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Storage.Streams;
namespace VellaVik
{
    internal class PrinterStatusPort : IPrinterStatusQuery
    {
        /// <summary>
        /// The port used for every write and read. The constructor sets it and nothing here
        /// replaces it.
        /// </summary>
        private IPortAsync oConnection;
        /// <summary>
        /// A semicolon-separated settings string. ParseTimeout reads only its segments that start
        /// with 't'.
        /// </summary>
        private string portSettings;
        private int timeoutValue;

        public int HoldPrintTimeout
        {
            get
            {
                return timeoutValue;
            }
            set
            {
                timeoutValue = value;
            }
        }

        /// <summary>
        /// Both values are stored unchecked. A null communication only fails at the first port
        /// call.
        /// </summary>
        public PrinterStatusPort(IPortAsync communication, string portSettings)
        {
            this.oConnection = communication;
            this.portSettings = portSettings;
        }

        /// <summary>
        /// Returns the number after the last "t" segment in the settings, or -1. For example,
        /// "a;t30" gives 30, "t300" gives -1, and "t30;t300" keeps 30.
        /// </summary>
        private int ParseTimeout(string portSettings)
        {
            int retValue = -1;
            {
                string[] strSettingArray = portSettings.Split(';');
                foreach (string setting in strSettingArray)
                {
                    // The comparison ignores case, so both "t5" and "T5" match.
                    if (setting.StartsWith("t", StringComparison.CurrentCultureIgnoreCase))
                    {
                        string strTimeout = setting.ToString().Remove(0, 1);
                        if (strTimeout.Length > 0)
                        {
                            try
                            {
                                // A non-numeric value makes int.Parse throw, and the catch sets -1
                                // even if an earlier segment was valid. For example, "t30;tx"
                                // gives -1.
                                int t = int.Parse(strTimeout);

                                // An out-of-range number leaves retValue unchanged, so an earlier
                                // valid segment still wins.
                                if ((t <= 255) && (t >= 0))
                                {
                                    retValue = t;
                                }
                            }
                            catch
                            {
                                retValue = -1;
                            }
                        }
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Returns early when the printer is offline. Otherwise it sends the optional timed command
        /// and the start command, then polls until the matching 8-byte reply arrives or the printer
        /// goes offline.
        /// </summary>
        async Task<PrinterStatus> IPrinterStatusQuery.GetPrinterStatusDetailAsync(int timeout)
        {
            // Start tick for every elapsed-time check in this method. Casting the TickCount
            // difference to uint keeps the interval small and positive across a tick-count wrap.
            uint t2 = (uint)Environment.TickCount;

            PrinterStatus status = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);
            if (status.Offline == true)
            {
                return status;
            }

            int time = ParseTimeout(portSettings);

            // The timed command is sent only when the settings hold a valid t value. That value
            // becomes the last command byte.
            if (time != -1)
            {
                byte[] commandData = { 0x1b, 29, 0x03, 0x05, 0x01, (byte)time };

                Windows.Storage.Streams.IBuffer buffer = commandData.AsBuffer();

                uint writeLength = await oConnection.WriteAsync(buffer, timeout);

                if (writeLength != buffer.Length)
                {
                    throw new StarPortException("Failed to do port writing.", StarResultCode2.ErrorFailed);
                }
            }

            // This command is sent whether or not the timed command was sent.
            byte[] status1 = {0x1b, 29, 0x03, 0x02, 0x00, 0x00};

            Windows.Storage.Streams.IBuffer buffer1 = status1.AsBuffer();

            uint writeLength1 = await oConnection.WriteAsync(buffer1, timeout);

            if (writeLength1 != buffer1.Length)
            {
                throw new StarPortException("Failed to do port writing.", StarResultCode2.ErrorFailed);
            }

            while (true)
            {
                try
                {
                    // The status is refreshed on each pass. Going offline ends the method with
                    // that status.
                    status = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);
                    if ( (status != null ) && (status.Offline == true) ) 
                    {
                        return status;
                    }
                    // The timeout exception thrown here is caught by the catch below. The loop
                    // therefore ends with an error only once 10000 ms have passed since t2,
                    // whatever timeout is.
                    if ((uint)(Environment.TickCount - (int)t2) >= timeout)
                    {
                        throw new StarPortException("Timeout error.", StarResultCode2.ErrorFailed);
                    }

                    byte[] status2 = { 0x1b, 29, 0x03, 0x00, 0x00, 0x00 };

                    Windows.Storage.Streams.IBuffer buffer2 = status2.AsBuffer();

                    uint writeLength2 = await oConnection.WriteAsync(buffer2, timeout);

                    if (writeLength2 != buffer2.Length)
                    {
                        throw new StarPortException("Failed to do port writing.", StarResultCode2.ErrorFailed);
                    }

                    // Gives the printer 100 ms to answer the command just written, then reads.
                    await Task.Delay(100);

                    byte[] result1 = new byte[128];

                    IBuffer readBuffer1 = await oConnection.ReadAsync(timeout);

                    // A reply longer than 128 bytes makes Array.Copy throw, and the catch below
                    // handles that like any other error.
                    Array.Copy(readBuffer1.ToArray(), 0, result1, 0, (int) readBuffer1.Length);

                    Array.Resize(ref result1, (int) readBuffer1.Length);

                    // A 4-byte reply is decoded as Firmware, which applies only the header check
                    // and the resets. An invalid first byte throws and is caught below.
                    if (result1.Length == 4)
                    {
                        status = GetStarPrinterStatus2(readBuffer1.ToArray(), StatusType.Firmware);
                        if (status.offline == true)
                        {
                            return status;
                        }
                    }
                    else if (result1.Length >= 8)
                    {
                        // Scans from the last possible start back to 0, so the latest match is
                        // found first. A 10-byte reply tests indexes 2, 1 and then 0.
                        int index = result1.Length - 8;

                        while (index >= 0)
                        {
                            if ((result1[index] == '\x1b') &&
                                    (result1[index + 1] == 0x1d) &&
                                    (result1[index + 2] == 0x03) &&
                                    (result1[index + 3] == 0x00) &&
                                    (result1[index + 4] == 0x00) &&
                                    (result1[index + 5] == 0x00) &&
                                    (result1[index + 7] == 0x00) &&
                                    (result1[index + 6] == 0x00)
                               )
                            {
                                // On a match, this closing command is sent. The status from the
                                // last GetPrinterStatusAsync call is returned.
                                byte[] cmd1 = { 0x1b, 29, 0x03, 0x03, 0x00, 0x00 };

                                var buffer3 = cmd1.AsBuffer();

                                uint writeLength3 = await oConnection.WriteAsync(buffer3, timeout);

                                if (writeLength3 != buffer3.Length)
                                {
                                    throw new StarPortException("Failed to do port writing.", StarResultCode2.ErrorFailed);
                                }
                                return status;
                            }
                            else
                            {
                                index--;
                            }
                        }
                    }

                    await Task.Delay(200);
                }
                catch (Exception ex)
                {
                    // Every exception is swallowed and the loop retries, until 10000 ms have
                    // passed since t2. Then the error is rethrown with the original HResult.
                    if ( (uint) (Environment.TickCount - (int)t2) >= 10000 )
                    {
                        throw new StarPortException("Timeout error.", ex.HResult);
                    }
                }
            }
        }

        /// <summary>
        /// Returns early when the printer is offline. Otherwise it sends the block-end command and
        /// polls for an 8-byte reply of the form 1B 1D 03 ?? 01 01 01 00, where the fourth byte is
        /// not checked.
        /// </summary>
        async Task<PrinterStatus> IPrinterStatusQuery.EndCheckedBlockAsync(int timeout)
        {
            uint t2 = (uint)Environment.TickCount;

            PrinterStatus status2 = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);
            if (status2 != null && status2.Offline == true)
            {
                return status2;
            }

            byte[] commandData = { 0x1b, 29, 0x03, 0x01, 0x01, 0x01 };

            Windows.Storage.Streams.IBuffer buffer = commandData.AsBuffer();

            uint writeLength = await oConnection.WriteAsync(buffer, timeout);
            if (writeLength != buffer.Length)
            {
                throw new StarPortException("Failed to do port writing.", StarResultCode2.ErrorFailed);
            }

            while (true)
            {
                byte[] result = new byte[128];

                // The read wait is fixed at 100 and does not depend on the timeout argument.
                IBuffer readBuffer1 = await oConnection.ReadAsync(100);

                // The array is resized to the read length before copying. A reply over 128 bytes
                // grows the array, so the copy still fits.
                Array.Resize(ref result, (int) readBuffer1.Length);

                if (readBuffer1.Length > 0)
                {
                    Array.Copy(readBuffer1.ToArray(), 0, result, 0, (int) readBuffer1.Length);
                }

                if (result.Length == 4)
                {
                    // A first byte that fails the header check makes this call throw. With no
                    // try/catch in this method, the exception reaches the caller.
                    status2 = GetStarPrinterStatus2(readBuffer1.ToArray(), StatusType.Firmware);
                    if (status2.offline == true)
                    {
                        return status2;
                    }
                }
                else if (result.Length >= 8)
                {
                    int index = result.Length - 8;

                    while (index >= 0)
                    {
                        if ((result[index] == '\x1b') &&
                                (result[index + 1] == 0x1d) &&
                                (result[index + 2] == 0x03) &&
                                (result[index + 4] == 0x01) &&
                                (result[index + 5] == 0x01) &&
                                (result[index + 7] == 0x00) &&
                                (result[index + 6] == 0x01)
                           )
                        {
                            // On a match, this command is written before returning.
                            // GetPrinterStatusAsync also opens with the same bytes.
                            byte[] cmd1 = { 0x1b, 29, 0x03, 0x04, 0x00, 0x00 };

                            var buffer2 = cmd1.AsBuffer();

                            uint writeLength1 = await oConnection.WriteAsync(buffer2, timeout);

                            if (writeLength1 != buffer2.Length)
                            {
                                throw new StarPortException("Failed to do port writing.", StarResultCode2.ErrorFailed);
                            }

                            return status2;
                        }
                        else
                        {
                            index--;
                        }
                    }
                }

                // The status is refreshed after each read. Going offline ends the method even if
                // no matching reply arrived.
                status2 = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);

                if (status2 != null && status2.Offline == true)
                {
                    return status2;
                }

                // One deadline, measured from t2, covers the whole method. Each pass waits 200 ms
                // before reading again.
                if ((uint)(Environment.TickCount - (int)t2) >= timeout)
                {
                    throw new StarPortException("Timeout error.", StarResultCode2.ErrorFailed);
                }

                await Task.Delay(200);
            }
        }

        /// <summary>
        /// Maps Offline to the result: offline gives false, anything else gives true.
        /// GetPrinterStatusAsync either returns a status or throws, so status2 is not null here.
        /// </summary>
        async Task<bool> IPrinterStatusQuery.GetOnlineStatusAsync(int timeout)
        {
            PrinterStatus status2 = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);

            if (status2.Offline == true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decodes only rawStatus[0]. It throws StarPortException when the array is empty or the
        /// first byte fails the header mask.
        /// </summary>
        private PrinterStatus GetStarPrinterStatus2(byte[] rawStatus, StatusType statusType)
        {
            if (rawStatus.Length < 1)
            {
                throw new StarPortException(StarResultCode2.ErrorFailed);
            }

            // The mask keeps bits 0x80, 0x10, 0x02 and 0x01. Only 0x10 and 0x02 may be set. For
            // example, 0x16 gives 0x12 and passes, while 0x13 keeps bit 0x01 and fails.
            if ((rawStatus[0] & 0x93) != 0x12)
            {
                throw new StarPortException(StarResultCode2.ErrorFailed);
            }
            // Whatever the constructor set, the flags below are then forced to false.
            PrinterStatus retStatus = new PrinterStatus(rawStatus); 

            retStatus.unrecoverableError = false;
            retStatus.cutterError = false;
            retStatus.mechanicalError = false;
            retStatus.headThermistorError = false;
            retStatus.overTemp = false;
            retStatus.receiveBufferOverflow = false;
            retStatus.pageModeCommandError = false;
            retStatus.paperDetectionError = false;
            retStatus.blackMarkError = false;
            retStatus.jamError = false;
            retStatus.presenterPaperJamError = false;
            retStatus.headUpError = false;
            retStatus.voltageError = false;
            retStatus.receiptBlackMarkDetection = false;
            retStatus.rollPositionError = false;
            retStatus.receiptPaperNearEmptyInner = false;
            retStatus.receiptPaperNearEmptyOuter = false;
            retStatus.slipBOF = false;
            retStatus.slipCOF = false;
            retStatus.slipTOF = false;
            retStatus.paperPresent = false;
            retStatus.presenterPaperPresent = false;
            retStatus.stackerFull = false;
            retStatus.peelerPaperPresent = false;

            switch (statusType)
            {
                case StatusType.Basic:
                    {
                        // The switch flag is inverted from the bit. Bit 0x04 clear gives
                        // compulsionSwitch true, and bit 0x04 set gives false.
                        if ((rawStatus[0] & 0x04) == 0x04)
                        {
                            retStatus.compulsionSwitch = false;
                        }
                        else
                        {
                            retStatus.compulsionSwitch = true;
                        }

                        if ((rawStatus[0] & 0x08) == 0x08)
                        {
                            retStatus.offline = true;
                        }
                        else
                        {
                            retStatus.offline = false;
                        }
                        break;
                    }

                case StatusType.CoverStatus:
                    {

                        // This case only ever sets flags to true. When bit 0x04 is clear,
                        // coverOpen and offline keep whatever the constructor gave them.
                        if ((rawStatus[0] & 0x04) == 0x04)
                        {
                            retStatus.offline = true;
                            retStatus.coverOpen = true;
                        }
                        break;
                    }

                case StatusType.ReceiptPaper:
                    {
                        // Both 0x20 and 0x40 must be set. For example, 0x72 masks to 0x60 and
                        // marks paper empty, while 0x32 masks to 0x20 and does not.
                        if ((rawStatus[0] & 0x60) == '\x60')
                        {
                            retStatus.offline = true;
                            retStatus.receiptPaperEmpty = true;
                        }
                        break;
                    }
            }

            // These fields are reset after the switch for every status type.
            retStatus.etbAvailable = false;
            retStatus.etbCounter = 0;
            retStatus.presenterState = 0;
            retStatus.connectedInterface = 0;
            retStatus.drawer1OpenedMethod = 0;
            retStatus.drawer1OpenCloseSignal = false;
            retStatus.drawer2OpenedMethod = 0;
            retStatus.drawer2OpenCloseSignal = false;
            retStatus.externalDevice1Connected = false;
            retStatus.externalDevice2Connected = false;
            retStatus.partsReplacementNotification = false;
            retStatus.cleaningNotification = false;
            retStatus.detectedPaperWidth = 0;

            return retStatus;
        }

        /// <summary>
        /// Sends the device-info request and collects replies into a 128-byte buffer. Once at least
        /// two bytes have arrived, it passes the buffer, the one-byte check string and a one-byte
        /// result array to ParseFirmwareInfo.
        /// </summary>
        async Task<PrinterFirmwareInfo> IPrinterStatusQuery.GetDeviceInfoAsync(int timeout)
        {
            Windows.Storage.Streams.IBuffer buffer = new byte[] { 0x1d, 0x49, 0x41 }.AsBuffer();

            uint writeLength1 = await oConnection.WriteAsync(buffer, timeout);
            if (writeLength1 != buffer.Length)
            {
                throw new StarPortException("Failed to do port writing.", StarResultCode2.ErrorFailed);
            }

            byte[] checkString = { 0x5f };
            byte[] result = new byte[1];
            byte[] readBytes = new byte[128];
            int readCount = 0;

            uint t = (uint) Environment.TickCount;

            while (true)
            {
                // One deadline, measured from t, covers every read in the loop.
                if ((uint) (Environment.TickCount - (int)t) >= timeout)
                {
                    throw new StarPortException("Timeout error.", StarResultCode2.ErrorFailed);
                }

                Windows.Storage.Streams.IBuffer readBuffer1 = await oConnection.ReadAsync(timeout);

                // An empty read loops straight back to the deadline check without a delay.
                if (readBuffer1.Length == 0)
                {
                    continue;
                }

                // Reads are appended at readCount. If the total passes 128 bytes, Array.Copy
                // throws and the exception reaches the caller.
                Array.Copy(readBuffer1.ToArray(), 0, readBytes, readCount, (int) readBuffer1.Length);
                readCount += (int) readBuffer1.Length;

                // With one-byte checkString and result arrays, parsing starts once readCount
                // reaches 2.
                if ((checkString.Length + result.Length) <= readCount)
                {
                    PrinterFirmwareInfo firmwareInfo = new PrinterFirmwareInfo();

                    return firmwareInfo.ParseFirmwareInfo(readBytes, checkString, result);
                }
                else
                {
                    await Task.Delay(50);
                }
            }
        }

        /// <summary>
        /// Builds one status from three separate queries: basic, cover and receipt paper. One
        /// deadline, measured from t, covers the drain, all writes and all three reply loops.
        /// </summary>
        async Task<PrinterStatus> IPrinterStatusQuery.GetPrinterStatusAsync(int timeout)
        {
            bool compulsionSwitch = false;
            bool coverOpen = false;
            bool receiptPaperEmpty = false;
            bool receiptPaperNearEmptyInner = false;
            bool offline = false;
            PrinterStatus status = null;

            uint t = (uint) Environment.TickCount;

            IBuffer readBuffer;
            // Drains stale input with zero-wait reads until a read comes back empty. The elapsed
            // check follows every read, so a timeout of zero or less always throws here.
            do
            {
                readBuffer = await oConnection.ReadAsync(0);
                if ((uint)(Environment.TickCount - (int)t) >= timeout)
                {
                    throw new StarPortException("Timeout error.", StarResultCode2.ErrorFailed);
                }
            }
            while (readBuffer.Length != 0);

            // This command is written before the three status queries.
            byte[] cmd = { 0x1b, 29, 0x03, 0x04, 0x00, 0x00 };
            var buffer = cmd.AsBuffer();
            uint writeLength = await oConnection.WriteAsync(buffer, timeout);
            if (writeLength != buffer.Length)
            {
                throw new StarPortException("Failed to do port writing.", StarResultCode2.ErrorFailed);
            }

            cmd = new byte[] { 0x10, 0x04, 0x01 };
            buffer = cmd.AsBuffer();
            writeLength = await oConnection.WriteAsync(buffer, timeout);
            if (writeLength != buffer.Length)
            {
                throw new StarPortException("Failed to do port writing.", StarResultCode2.ErrorFailed);
            }

            while (true)
            {
                readBuffer = await oConnection.ReadAsync(timeout);
                if (readBuffer.Length == 0)
                {
                    if ((uint)(Environment.TickCount - (int)t) >= timeout)
                    {
                        throw new StarPortException("Timeout error.", StarResultCode2.ErrorFailed);
                    }
                    await Task.Delay(200);
                    continue;
                }

                // A reply that fails decoding is dropped by the empty catch. The loop reads again
                // without a delay until a reply decodes or the deadline passes.
                try
                {
                    status = GetStarPrinterStatus2(readBuffer.ToArray(), StatusType.Basic);
                    compulsionSwitch = status.compulsionSwitch;
                    // offline starts from the basic reply. The later phases can add to it but
                    // never clear it.
                    offline = status.offline;
                    break;
                }
                catch
                {
                }

                if ((uint)(Environment.TickCount - (int)t) >= timeout)
                {
                    throw new StarPortException("Timeout error.", StarResultCode2.ErrorFailed);
                }
            }

            cmd = new byte[] { 0x10, 0x04, 0x02 };
            buffer = cmd.AsBuffer();
            writeLength = await oConnection.WriteAsync(buffer, timeout);
            if (writeLength != buffer.Length)
            {
                throw new StarPortException("Failed to do port writing.", StarResultCode2.ErrorFailed);
            }

            while (true)
            {
                readBuffer = await oConnection.ReadAsync(timeout);
                if (readBuffer.Length == 0)
                {
                    if ((uint)(Environment.TickCount - (int)t) >= timeout)
                    {
                        throw new StarPortException("Timeout error.", StarResultCode2.ErrorFailed);
                    }
                    await Task.Delay(200);
                    continue;
                }

                try
                {
                    status = GetStarPrinterStatus2(readBuffer.ToArray(), StatusType.CoverStatus);
                    coverOpen = status.coverOpen;
                    // OR keeps an offline result from the basic phase even when the cover reply
                    // reports online.
                    offline |= status.offline;
                    break;
                }
                catch
                {
                }

                if ((uint)(Environment.TickCount - (int)t) >= timeout)
                {
                    throw new StarPortException("Timeout error.", StarResultCode2.ErrorFailed);
                }
            }

            cmd = new byte[] { 0x10, 0x04, 0x04 };
            buffer = cmd.AsBuffer();
            writeLength = await oConnection.WriteAsync(buffer, timeout);
            if (writeLength != buffer.Length)
            {
                throw new StarPortException("Failed to do port writing.", StarResultCode2.ErrorFailed);
            }

            while (true)
            {
                readBuffer = await oConnection.ReadAsync(timeout);
                if (readBuffer.Length == 0)
                {
                    if ((uint)(Environment.TickCount - (int)t) >= timeout)
                    {
                        throw new StarPortException("Timeout error.", StarResultCode2.ErrorFailed);
                    }
                    await Task.Delay(200);
                    continue;
                }

                try
                {
                    // This phase does not touch the local offline flag. The status object it
                    // produces is the one that gets returned.
                    status = GetStarPrinterStatus2(readBuffer.ToArray(), StatusType.ReceiptPaper);
                    receiptPaperEmpty = status.receiptPaperEmpty;
                    receiptPaperNearEmptyInner = status.receiptPaperNearEmptyInner;
                    break;
                }
                catch
                {
                }

                if ((uint)(Environment.TickCount - (int)t) >= timeout)
                {
                    throw new StarPortException("Timeout error.", StarResultCode2.ErrorFailed);
                }
            }

            // Copies the earlier phases' values onto the last status. For example, if the basic
            // reply is online but the cover bit is set, offline ends up true.
            status.compulsionSwitch = compulsionSwitch;
            status.offline |= offline;
            status.coverOpen = coverOpen;
            status.receiptPaperEmpty = receiptPaperEmpty;
            status.receiptPaperNearEmptyInner = receiptPaperNearEmptyInner;

            return status;
        }

        /// <summary>
        /// Selects how GetStarPrinterStatus2 decodes the first byte. Firmware has no case in that
        /// switch, so it gets only the header check and the resets.
        /// </summary>
        private enum StatusType : int
        {
            Basic = 0,
            CoverStatus = 1,
            ReceiptPaper = 2,
            Firmware = 3,
        }
    }
}
