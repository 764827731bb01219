/*
 * Talks to a receipt printer over an IPortAsync link by writing fixed command byte sequences and
 * polling status frames, which are decoded into PrinterStatus objects. GetPrinterStatusAsync is
 * the core: it drains stale input, writes the status request, calendar update and automatic-status
 * commands, then gathers bytes until a complete frame can be parsed by ParseConnectionOnlineInfo.
 * The detail and checked-block methods build on it by writing extra commands and repeatedly
 * polling until the ETB counter or paper flags reach an expected state. Every wait is measured
 * from a TickCount start taken once per call, so time spent in earlier phases counts against later
 * deadlines. GetDeviceInfoAsync reads separately until an LF NUL terminator arrives and hands the
 * bytes to PrinterFirmwareInfo.
 */
using System;
 using System.Linq;
 using System.Runtime.InteropServices.WindowsRuntime;
 using System.Threading.Tasks;
 using Windows.Storage.Streams;

 namespace VellaVik
 {
     internal class PrinterConnection2 : IPrinterStatusQuery
     {
         /// <summary>
         /// Port used for every read and write; all methods share it and none of them lock it.
         /// </summary>
         private IPortAsync mCommunication;
         /// <summary>
         /// Semicolon-separated settings string, parsed on each GetPrinterStatusDetailAsync call to
         /// find an optional cut wait value.
         /// </summary>
         private string mPortSettings;
         /// <summary>
         /// Deadline in milliseconds for the paper-removal wait while paper is still reported
         /// present; left at its default of 0, that wait throws on the first poll that still sees
         /// paper.
         /// </summary>
         private int m_autocutWaitTimeout;
         public int HoldPrintTimeout
         {
             get { return m_autocutWaitTimeout; }
             set { m_autocutWaitTimeout = value; }
         }

         /// <summary>
         /// Stores the port and settings only; nothing is sent to the printer until a query method
         /// runs.
         /// </summary>
         public PrinterConnection2(IPortAsync communication, string portSettings)
         {
             mCommunication = communication;
             mPortSettings = portSettings;
         }
        /// <summary>
        /// Returns -1 when no usable value is found, otherwise an integer from 0 to 255 that fits
        /// the final byte of the cut command.
        /// </summary>
        private int PortSettingCutWaitTime(string portSettings)
         {
            const int INIT_CUT_WAIT_TIME = -1;
            int parsedValue = INIT_CUT_WAIT_TIME;
            // Segments are scanned in order and a later matching segment overrides an earlier one,
            // so "...;<prefix>12;<prefix>40" yields 40.
            string[] splitSettings = portSettings.Split(';');
            foreach (string s in splitSettings)
            {
                if(s.StartsWith(XorTextHelper.XorText("", 60711), StringComparison.CurrentCultureIgnoreCase))
                {
                    // Drops the first character of the matched segment and parses the remainder;
                    // an empty remainder skips the segment without changing the result.
                    var num = s.ToString().Remove(0, 1);
                    if (num.Length == 0)
                    {
                        continue;
                    }
                    try
                    {
                        int n = int.Parse(num);
                        // Out-of-range numbers such as 300 or -1 leave any earlier accepted value
                        // in place instead of resetting it.
                        if ((255 >= n) && (n >= 0))
                        {
                            parsedValue = n;
                        }
                    }
                    catch (System.Exception)
                    {
                        // A non-numeric remainder resets the result to -1, discarding a value
                        // accepted from an earlier segment.
                        parsedValue = INIT_CUT_WAIT_TIME;
                    }
                }
            }
            return parsedValue;
        }
        /// <summary>
        /// Runs three phases against one deadline base: wait for the ETB counter to become nonzero
        /// after a 0x17 byte, wait for the counter to return to 0 with no paper present after a
        /// second request, then write a closing six-byte command.
        /// </summary>
        async Task<PrinterStatus> IPrinterStatusQuery.GetPrinterStatusDetailAsync(int timeout)
        {
            // The cast of the difference back to uint keeps elapsed time correct across TickCount
            // wraparound, because the subtraction wraps modulo 2^32.
            uint startTick = (uint)System.Environment.TickCount;

            PrinterStatus parsedInfo = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);

            // An offline printer is returned as-is before anything is written.
            if (parsedInfo.Offline == true)
            {
                return parsedInfo;
            }

            // -1 means no usable setting was found, so the six-byte command carrying the wait
            // value is skipped entirely.
            int cutWaitTime = PortSettingCutWaitTime(mPortSettings);
            if (cutWaitTime != -1)
            {
                byte[] cutCommand = new byte[] { 0x1b, 0x1d, 0x03, 0x05, 0x01, (byte)(cutWaitTime) };
                IBuffer buffer = cutCommand.AsBuffer();
                uint numberOfBytesStored = await mCommunication.WriteAsync(buffer, timeout);
                if (numberOfBytesStored != buffer.Length)
                {
                    throw new StarPortException(XorTextHelper.XorText("", 60278), StarResultCode2.ErrorFailed);
                }
            }

            // A short write is treated as failure because a partial command would leave the
            // printer mid-sequence.
            byte[] initPrinter = new byte[] { 0x17 };
            IBuffer bufInit = initPrinter.AsBuffer();
            uint numberOfBytes = await mCommunication.WriteAsync(bufInit, timeout);
            if (numberOfBytes != bufInit.Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 60278), StarResultCode2.ErrorFailed);
            }
            // This phase has a fixed 10000 ms budget from startTick, independent of the timeout
            // argument; each poll is spaced 200 ms apart.
            while (true)
            {
                parsedInfo = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);

                if (parsedInfo != null)
                {
                    if (parsedInfo.Offline == true)
                    {
                        return parsedInfo;
                    }
                    if (parsedInfo.ETBCounter != 0)
                    {
                        break;
                    }
                }
                if ((uint)(System.Environment.TickCount - startTick) >= 10000)
                {
                    throw new StarPortException(XorTextHelper.XorText("", 61234), StarResultCode2.ErrorFailed);
                }
                await Task.Delay(200);
            }
            // Written only after the ETB counter became nonzero; the next loop then waits for the
            // counter to clear.
            byte[] requestPaperFeed = new byte[] { 0x1B, 0x1e, 0x45, 0x00 };
            IBuffer bufPaperFeed = requestPaperFeed.AsBuffer();
            uint numberOfBytesPaper = await mCommunication.WriteAsync(bufPaperFeed, timeout);
            if (numberOfBytesPaper != bufPaperFeed.Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 60278), StarResultCode2.ErrorFailed);
            }
            while (true)
            {
                parsedInfo = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);

                if (parsedInfo != null)
                {
                    if (parsedInfo.Offline == true)
                    {
                        return parsedInfo;
                    }
                    // Completion needs both conditions at once, so a cleared counter with paper
                    // still present keeps polling.
                    if (parsedInfo.ETBCounter == 0 && parsedInfo.PaperPresent == false)
                    {
                        break;
                    }
                }
                // The deadline switches with the latest status: with paper present and
                // HoldPrintTimeout 5000, the call fails with ErrorPaperPresent once 5000 ms have
                // passed since startTick; without paper it uses timeout and ErrorFailed.
                if ((uint)(System.Environment.TickCount - startTick) >= (parsedInfo.PaperPresent ? m_autocutWaitTimeout : timeout))
                {
                    throw new StarPortException(
                        XorTextHelper.XorText("", 61234), (parsedInfo.PaperPresent ? StarResultCode2.ErrorPaperPresent : StarResultCode2.ErrorFailed));
                }
                await Task.Delay(200);
            }
            // Sent last, after paper removal is confirmed; the status returned is the one from the
            // final poll, not a fresh read.
            byte[] requestStatus = new byte[] { 0x1b, 0x1d, 0x03, 0x03, 0x00, 0x00 };
            IBuffer bufStatus = requestStatus.AsBuffer();
            uint numberOfBytesStatus = await mCommunication.WriteAsync(bufStatus, timeout);
            if (numberOfBytesStatus != bufStatus.Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 60278), StarResultCode2.ErrorFailed);
            }
            return parsedInfo;
        }
        /// <summary>
        /// Writes two 0x17 bytes and the calendar update, then polls until the printer is offline
        /// or reports an ETB counter of exactly 2.
        /// </summary>
        async Task<PrinterStatus> IPrinterStatusQuery.EndCheckedBlockAsync(int timeout) {

            uint startTick = (uint)System.Environment.TickCount;

            PrinterStatus parsedInfo;

            byte[] requestEtb = new byte[] { 0x17, 0x17 };
            IBuffer buf = requestEtb.AsBuffer();
            uint numberOfBytes = await mCommunication.WriteAsync(buf, timeout);
            if (numberOfBytes != buf.Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 62190), StarResultCode2.ErrorFailed);
            }
            // update calendar
            byte[] updateCalender = new byte[] { 0x1b, 0x1d, 0x03, 0x04, 0x00, 0x00 };
            buf = updateCalender.AsBuffer();
            numberOfBytes = await mCommunication.WriteAsync(buf, timeout);
            if (numberOfBytes != buf.Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 62190), StarResultCode2.ErrorFailed);
            }
            // Polls at 200 ms intervals until the timeout argument elapses from the method's
            // start; a null status keeps polling.
            do
            {
                parsedInfo = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);
                if (parsedInfo != null && (parsedInfo.Offline == true || parsedInfo.ETBCounter == 2))
                {
                    break;
                }
                if ((uint)(System.Environment.TickCount - startTick) >= timeout)
                {
                    throw new StarPortException(XorTextHelper.XorText("", 60961), StarResultCode2.ErrorFailed);
                }
                await Task.Delay(200);
            } while (true);

            return parsedInfo;
        }
        /// <summary>
        /// Reduces a full status query to its Offline flag; any exception from the query propagates
        /// unchanged.
        /// </summary>
        async Task<bool> IPrinterStatusQuery.GetOnlineStatusAsync(int timeout)
        {
            PrinterStatus parsedInfo = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);
            if (parsedInfo.Offline == true)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Collects one status frame, whose expected length comes from
        /// ResponseParser.CalculatedStatusLength on its leading byte, and retries parsing until it
        /// succeeds or the timeout passes.
        /// </summary>
        async Task<PrinterStatus> IPrinterStatusQuery.GetPrinterStatusAsync(int timeout)
        {
            IBuffer bufdmy;
            uint startTick = (uint)System.Environment.TickCount;

            // Reads with a zero timeout to discard bytes already waiting, so the frame parsed
            // below answers the request written next; this drain shares the call's timeout.
            do
            {
                bufdmy = await mCommunication.ReadAsync(0);

                if ((uint)(System.Environment.TickCount - startTick) >= timeout)
                {
                    throw new StarPortException(XorTextHelper.XorText("", 57417), StarResultCode2.ErrorFailed);
                }
            } while (bufdmy.Length != 0);

            // request status
            byte[] requestStatus = new byte[] { 0x1b, 0x2a, 0x72, 0x42 };
            IBuffer buf = requestStatus.AsBuffer();
            uint numberOfBytes = await mCommunication.WriteAsync(buf, timeout);
            if (numberOfBytes != buf.Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 58979), StarResultCode2.ErrorFailed);
            }
            // update calendar
            byte[] updateCalender = new byte[] { 0x1b, 0x1d, 0x03, 0x04, 0x00, 0x00 };
            buf = updateCalender.AsBuffer();
            numberOfBytes = await mCommunication.WriteAsync(buf, timeout);
            if (numberOfBytes != buf.Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 58979), StarResultCode2.ErrorFailed);
            }
            // enable automatic status
            byte[] enableAutomaticStatus = new byte[] { 0x1b, 0x06, 0x01 };
            buf = enableAutomaticStatus.AsBuffer();
            numberOfBytes = await mCommunication.WriteAsync(buf, timeout);
            if (numberOfBytes != buf.Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 58979), StarResultCode2.ErrorFailed);
            }

            // Expected frame length; 0 means not yet known. bytesparsed counts bytes accumulated
            // in buff.
            int insufficient = 0;
            int bytesparsed = 0;
            // A copy that would overflow this buffer raises an exception that is rethrown below as
            // a StarPortException.
            byte[] buff = new byte[63];// 15byte*4times + 3byte seems to be the longest status frame.

            while (true)
            {
                // Empty reads do not end the loop; they only check the deadline and wait 200 ms.
                bufdmy = await mCommunication.ReadAsync(timeout);
                if (bufdmy.Length == 0)
                {
                    if ((uint)(System.Environment.TickCount - startTick) >= timeout)
                    {
                        throw new StarPortException(XorTextHelper.XorText("", 57417), StarResultCode2.ErrorFailed);
                    }
                    await Task.Delay(200);
                    continue;
                }
                try
                {
                    System.Array.Copy(bufdmy.ToArray(), 0, buff, bytesparsed, bufdmy.Length);
                    bytesparsed += (int)bufdmy.Length;
                }
                catch (Exception e)
                {
                    throw new StarPortException(e.Message, StarResultCode2.ErrorFailed);
                }
                // The length is computed once, from the first byte of the first chunk read while
                // it is still unknown.
                if (bufdmy.Length > 0 && insufficient == 0)
                {
                    byte stat = bufdmy.ToArray()[0];
                    insufficient = ResponseParser.CalculatedStatusLength(stat);
                }
                // With a 12-byte expected frame and 7 bytes gathered, the loop waits for more
                // input.
                if (insufficient > bytesparsed)
                {
                    await Task.Delay(200);
                    continue;
                }
                // A leading byte with no known frame length keeps the loop reading with no delay.
                if (insufficient == 0)
                {
                    continue;
                }
                // When buff[0] itself starts no frame, offsets 15 down to 1 are tried for a byte
                // that does, and the first hit is parsed from that offset.
                if (ResponseParser.CalculatedStatusLength(buff[0]) == 0)
                {
                    for (int i = 15; 0 < i; --i)
                    {
                        if ((bytesparsed - i) >= 0)
                        {
                            int statLen = ResponseParser.CalculatedStatusLength(buff[i]);
                            if (0 != statLen)
                            {
                                byte[] t = new byte[statLen];
                                Array.Copy(buff, i, t, 0, statLen);
                                return ParseConnectionOnlineInfo(t);
                            }
                        }
                    }
                }

                try
                {
                    // Truncates to the expected length so trailing bytes are not handed to the
                    // parser; if parsing throws, the error is swallowed and the loop retries after
                    // the deadline check.
                    Array.Resize<byte>(ref buff, insufficient);
                    return ParseConnectionOnlineInfo(buff);
                }
                catch (System.Exception) {}

                if ((uint)(System.Environment.TickCount - startTick) >= timeout)
                {
                    throw new StarPortException(XorTextHelper.XorText("", 57417), StarResultCode2.ErrorFailed);
                }
                await Task.Delay(200);
            }
        }
        /// <summary>
        /// Validates a raw frame and maps its bits onto PrinterStatus fields; bytes past index 8
        /// are read only when the length implied by byte 0 reaches them.
        /// </summary>
        private PrinterStatus ParseConnectionOnlineInfo(byte[] rawStatus)
        {

            // Frames shorter than 9 bytes are rejected, which guarantees indexes 0 through 8 exist
            // below.
            if (rawStatus.Length < 9)
            {
                throw new StarPortException(StarResultCode2.ErrorFailed);
            }

            // bit7 == 0, bit 0 == 1
            if ((rawStatus[0] & 0x91) != 0x01 ||
                (rawStatus[1] & 0x91) != 0x00 ||
                (rawStatus[2] & 0x91) != 0x00 ||
                (rawStatus[3] & 0x91) != 0x00 ||
                (rawStatus[4] & 0x91) != 0x00 ||
                (rawStatus[5] & 0x91) != 0x00 ||
                (rawStatus[6] & 0x91) != 0x00)
            {
                // Mask 0x91 covers bits 7, 4 and 0: byte 0 must have only bit 0 of these set, for
                // example 0x23 passes and 0x22 fails, and bytes 1 to 6 must have none of them.
                throw new StarPortException(StarResultCode2.ErrorFailed);
            }

            // Several fields below share one bit, so those pairs always hold equal values.
            PrinterStatus status = new PrinterStatus(rawStatus);
            // 2nd byte
            status.coverOpen = (rawStatus[2] & 0x20) != 0;
            status.offline = (rawStatus[2] & 0x08) != 0;
            status.compulsionSwitch = (rawStatus[2] & 0x04) != 0;

            // 3rd byte
            status.overTemp = (rawStatus[3] & 0x40) != 0;
            status.unrecoverableError = (rawStatus[3] & 0x20) != 0;
            //cutter error(fineB, none: sticky)
            status.cutterError = (rawStatus[3] & 0x08) != 0;
            //head thermistor error(fineB, none: UAfinewebT08)
            status.mechanicalError = (rawStatus[3] & 0x04) != 0;
            status.headThermistorError = (rawStatus[3] & 0x04) != 0;

            // 4th byte
            status.receiveBufferOverflow = (rawStatus[4] & 0x40) != 0;
            status.pageModeCommandError = (rawStatus[4] & 0x20) != 0;
            //paper detection error(fineB, none: UAfinewebT08)
            status.blackMarkError = (rawStatus[4] & 0x08) != 0;
            status.paperDetectionError = (rawStatus[4] & 0x08) != 0;
            //presenter paper jam error(fineB, none: sticky)
            status.jamError = (rawStatus[4] & 0x04) != 0;
            status.presenterPaperJamError = (rawStatus[4] & 0x04) != 0;
            //head up error(fineB, none: sticky)
            status.headUpError = (rawStatus[4] & 0x02) != 0;
            status.voltageError = (rawStatus[4] & 0x02) != 0;

            // 5th byte
            //black mark detection(fineB, none: UAfinewebT08)
            status.rollPositionError = (rawStatus[5] & 0x20) != 0;
            status.receiptBlackMarkDetection = (rawStatus[5] & 0x20) != 0;
            status.receiptPaperEmpty = (rawStatus[5] & 0x08) != 0;
            status.receiptPaperNearEmptyInner = (rawStatus[5] & 0x04) != 0;
            status.receiptPaperNearEmptyOuter = (rawStatus[5] & 0x02) != 0;

            // 6th byte
            status.slipBOF = (rawStatus[6] & 0x08) == 0;
            status.slipCOF = (rawStatus[6] & 0x04) == 0;
            status.slipTOF = (rawStatus[6] & 0x02) == 0;
            // a normal paper is present when it is in printing positon. 
            status.paperPresent = (rawStatus[6] & 0x02) != 0;
            // present paper is always present when it is in printing positon.(fineB, none: sticky)
            status.presenterPaperPresent = (rawStatus[6] & 0x02) != 0;
            // when this property is true, the FULL sign is shown on the front display of presenter-printer.(fineB, none: sticky)
            status.stackerFull = (rawStatus[6] & 0x02) != 0;
            // continuous paper present
            status.peelerPaperPresent = (rawStatus[6] & 0x02) != 0;
            // Bits 6 and 5 of byte 6: 0x40 marks validation paper, 0x60 marks neither, and 0x00 or
            // 0x20 mark slip paper.
            switch (rawStatus[6] & 0x60)
            {
                case 0x40: status.validationPaperPresent = true; break;
                case 0x60: break;
                default: status.slipPaperPresent = true; break;
            }

            // 7th byte
            status.etbAvailable = (rawStatus.Length >= 9);
            // control ETB
            status.etbCounter = (byte)((rawStatus[7] & 0x40) >> 2);
            // Bits 6 and 5 of byte 7 become bits 4 and 3, and bits 3 to 1 become bits 2 to 0; byte
            // 0x42 gives 0x10 | 0x01 = 17. This field is etbAvailable's companion; etbAvailable is
            // always true because shorter frames were rejected.
            status.etbCounter |= (byte)((rawStatus[7] & 0x20) >> 2);
            status.etbCounter |= (byte)((rawStatus[7] & 0x08) >> 1);
            status.etbCounter |= (byte)((rawStatus[7] & 0x04) >> 1);
            status.etbCounter |= (byte)((rawStatus[7] & 0x02) >> 1);
            //8th byte
            status.presenterState = (byte)((rawStatus[8] & 0x08) >> 1);
            // Bits 3 to 1 of byte 8 shift down to bits 2 to 0, so 0x0A gives presenterState 5.
            status.presenterState |= (byte)((rawStatus[8] & 0x04) >> 1);
            status.presenterState |= (byte)((rawStatus[8] & 0x02) >> 1);
            //9th byte exists but we don't use
            //10th byte exists but we don't use
            if (ResponseParser.CalculatedStatusLength(rawStatus[0]) >= 12) {
                //11th byte
                status.connectedInterface = (byte)(((rawStatus[11] & 0x20) >> 2) | ((rawStatus[11] & 0x0E)) >> 1);
            }
            // The interface value above maps bit 5 of byte 11 to bit 3 and bits 3 to 1 to bits 2
            // to 0, so 0x22 gives 9.
            if (ResponseParser.CalculatedStatusLength(rawStatus[0]) >= 13)
            {
                //12 byte
                status.drawer1OpenedMethod = (byte)((rawStatus[12] & 0x40) >> 6);
                status.drawer1OpenCloseSignal = (rawStatus[12] & 0x20) != 0;
                status.drawer2OpenedMethod = (byte)((rawStatus[12] & 0x08) >> 3);
                status.drawer2OpenCloseSignal = (rawStatus[12] & 0x04) != 0;
            }
            if (ResponseParser.CalculatedStatusLength(rawStatus[0]) >= 15)
            {
                //13byte exists but we don't use
                //14 byte
                status.externalDevice1Connected = (rawStatus[14] & 0x40) != 0; //true when unit is connected
                status.externalDevice2Connected = (rawStatus[14] & 0x20) != 0; //true when unit is connected
            }
            if (ResponseParser.CalculatedStatusLength(rawStatus[0]) >= 16)
            {
                //15 byte
                status.partsReplacementNotification = (rawStatus[15] & 0x40) != 0;
                status.cleaningNotification = (rawStatus[15] & 0x20) != 0;
                status.detectedPaperWidth = (byte)((rawStatus[15] & 0x0E) >> 1);
            }
            return status;
        }
        /// <summary>
        /// Writes the clear-cache command, then accumulates replies until an LF NUL pair appears
        /// and parses the buffer with the request prefix and terminator as delimiters.
        /// </summary>
        async Task<PrinterFirmwareInfo> IPrinterStatusQuery.GetDeviceInfoAsync(int timeout)
         {
             PrinterFirmwareInfo info;
             int boundary;
             byte[] reqFirmVer;
             byte[] eom;
             byte[] resBuffer;
             int rcvSize;
             uint startTick;

            // clear cache
            byte[] init = { 0x1b, 0x23, 0x2a, 0x0a, 0x00 };
            // Only this command is written; reqFirmVer below is passed to the parser, not sent.
            IBuffer buff = init.AsBuffer();
            uint numberOfBytes = await mCommunication.WriteAsync(buff, timeout);
            if (numberOfBytes != buff.Length)
            {
                throw new StarPortException(XorTextHelper.XorText("", 63708), StarResultCode2.ErrorFailed);
            }
            // prepare delimiter byte
            reqFirmVer = new byte[] { 0x1B, 0x23, 0x2A, 0x2C };
            eom = new byte[] { 0x0a, 0x00 };// LF NUL
            resBuffer = new Byte[128];
            rcvSize = 0;
            // The minimum length worth scanning, 4 plus 2 = 6 bytes.
            boundary = reqFirmVer.Length + eom.Length;

            startTick = (uint)System.Environment.TickCount;
            do
             {
                 // The deadline is checked at the top of each pass, so empty reads that skip to
                 // the next pass still end in a timeout.
                 if ((uint)(System.Environment.TickCount - startTick) >= timeout)
                 {
                     throw new StarPortException(XorTextHelper.XorText("", 63211), StarResultCode2.ErrorFailed);
                 }
                 IBuffer retrieved = await mCommunication.ReadAsync(timeout);
                 if (retrieved.Length == 0)
                 {
                    continue;
                 }
                 Array.Copy(retrieved.ToArray(), 0, resBuffer, rcvSize, (int)retrieved.Length);
                 rcvSize += (int)retrieved.Length;
                 if (boundary <= rcvSize)
                 {
                    // Scans backward from the newest byte for a 0x0A followed by 0x00 anywhere in
                    // the buffer, not only at its end.
                    for (int index = rcvSize - 1; index > 0; index--)
                    {
                        if (resBuffer[index - 1] == 0x0a && resBuffer[index] == 0x00)
                        {
                            PrinterFirmwareInfo arb = new PrinterFirmwareInfo();
                            info = arb.ParseFirmwareInfo(resBuffer, reqFirmVer, eom);
                            return info;
                        }
                    }
                 }
                 await Task.Delay(50);
             } while (true);
         }
    }
 }
