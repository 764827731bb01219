/*
 * Queries a printer's status and firmware details over an IPortAsync link. It writes fixed command
 * bytes, then polls reads until a recognizable reply arrives or the timeout runs out. The plain
 * status query first drains pending input with zero-timeout reads, then sends ESC v and tries to
 * parse each read through parseSimpleStatus. The online check, the detailed query and the
 * checked-block end all reuse that query. Each wait loop compares elapsed Environment.TickCount
 * milliseconds against a start taken when its method begins, and every failure surfaces as a
 * StarPortException with ErrorFailed.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.InteropServices.WindowsRuntime;

namespace VellaVik
{
    /// <summary>
    /// プリンタのステータス送受信クラス
    /// </summary>
    class PrinterSession : IPrinterStatusQuery
    {
        /// <summary>
        /// Port used for every write and read in this class; it is set once by the constructor and
        /// shared by all the queries.
        /// </summary>
        private IPortAsync mCommunication;

        public int HoldPrintTimeout { get; set; }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="communication"></param>
        public PrinterSession(IPortAsync communication)
        {
            this.mCommunication = communication;
        }

        /// <summary>
        /// ステータス取得（プリンタにESC,vを送信）
        /// </summary>
        /// <param name="timeout">タイムアウト時間(ms)</param>
        /// <returns></returns>
        async Task<PrinterStatus> IPrinterStatusQuery.GetPrinterStatusAsync(int timeout)
        {
            // Start tick for the whole call: both the drain phase and the response phase measure
            // against it, so time spent draining shortens the time left for a reply.
            var start = Environment.TickCount;

            while (true)
            {
                // A zero-timeout read collects whatever is already buffered, so stale bytes are
                // discarded before the request is sent.
                var readBuffer1 = await mCommunication.ReadAsync(0);

                // Checked after every drain read, so a port that keeps yielding data ends in a
                // timeout rather than looping forever.
                if (Environment.TickCount - start >= timeout)
                {
                    throw new StarPortException("Timeout Received", StarResultCode2.ErrorFailed);
                }

                // Leftover data means more may be queued, so the loop reads again until a read
                // comes back empty.
                if (readBuffer1.Length != 0)
                {
                    continue;
                }

                byte[] statusRead = { 0x1B, 0x76 };
                var readBuffer2 = statusRead.AsBuffer();

                // WriteAsync returns the count actually sent; anything short of the two bytes is
                // treated as a send failure.
                var response = await mCommunication.WriteAsync(readBuffer2, timeout);
                if (response != readBuffer2.Length)
                {
                    throw new StarPortException("Send Error", StarResultCode2.ErrorFailed);
                }

                while (true)
                {
                    var readBuffer3 = await mCommunication.ReadAsync(timeout);

                    try
                    {
                        // Each read is parsed on its own; bytes from earlier reads are not
                        // combined with it.
                        var contributedStatusResult = parseSimpleStatus(readBuffer3.ToArray());
                        return contributedStatusResult;
                    }
                    catch
                    {
                        // A parse failure (empty input or bad header) retries after a 200 ms pause
                        // until the shared timeout is reached; errors from ReadAsync itself are
                        // outside the try and propagate.
                        if (Environment.TickCount - start >= timeout)
                        {
                            throw new StarPortException("Timeout Received", StarResultCode2.ErrorFailed);
                        }
                        await Task.Delay(200);
                    }
                }
            }
        }

        /// <summary>
        /// 詳細ステータス取得（プリンタにESC,FS,NAKを送信）
        /// </summary>
        /// <param name="timeout">タイムアウト時間(ms)</param>
        /// <returns></returns>
        async Task<PrinterStatus> IPrinterStatusQuery.GetPrinterStatusDetailAsync(int timeout)
        {
            // Taken before the nested plain status query, so that query's time also counts against
            // the wait for the reply byte below.
            var start = Environment.TickCount;

            var status = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);
            // An offline printer returns the plain status at once, and none of the commands below
            // is sent.
            if (status.Offline)
                return status;

            byte[] firstCommand = { 0x1B, 0x1C, 0x15, 0x05, 0x00, 0x00 };
            var readBuffer = firstCommand.AsBuffer();
            // Each six-byte command write must report all six bytes sent, or the call fails with a
            // mode error.
            var read_result = await mCommunication.WriteAsync(readBuffer, timeout);
            if (read_result != readBuffer.Length)
            {
                throw new StarPortException("mode error", StarResultCode2.ErrorFailed);
            }

            byte[] secondCommand = { 0x1B, 0x1C, 0x15, 0x06, 0x00, 0x00 };
            readBuffer = secondCommand.AsBuffer();
            read_result = await mCommunication.WriteAsync(readBuffer, timeout);
            if (read_result != readBuffer.Length)
            {
                throw new StarPortException("mode error", StarResultCode2.ErrorFailed);
            }

            while (true)
            {
                readBuffer = await mCommunication.ReadAsync(timeout);

                // Only a read whose first byte is 0x26 or 0x27 ends the wait; other reads,
                // including empty ones, are dropped and retried every 200 ms.
                if (readBuffer.Length >= 1 && (readBuffer.GetByte(0) == 0x26 || readBuffer.GetByte(0) == 0x27))
                {
                    break;
                }

                if (Environment.TickCount - start >= timeout)
                {
                    throw new StarPortException("Timeout Error", StarResultCode2.ErrorFailed);
                }
                await Task.Delay(200);
            }

            // Repeats the first command after the reply, so the order on the wire is first
            // command, second command, reply, first command.
            readBuffer = firstCommand.AsBuffer();
            read_result = await mCommunication.WriteAsync(readBuffer, timeout);
            if (read_result != readBuffer.Length)
            {
                throw new StarPortException("mode error", StarResultCode2.ErrorFailed);
            }

            // Returns the status read before the commands; the reply byte is not parsed into it.
            return status;
        }

        /// <summary>
        /// ESC,v発行時の応答
        /// </summary>
        /// <param name="rawStatus">受信データ</param>
        /// <returns></returns>
        private PrinterStatus parseSimpleStatus(byte[] rawStatus)
        {
            // 有効チェック
            if (rawStatus.Length < 1)
            {
                // Throwing on empty input lets the caller's retry loop treat it as no reply yet.
                throw new StarPortException(StarResultCode2.ErrorFailed);
            }

            // beginning bit check.
            if ((rawStatus[0] & 0x30) != 0x30)
            {
                // Example: 0x33 passes because 0x33 & 0x30 is 0x30, while 0x23 fails because bit
                // 0x10 is clear.
                throw new StarPortException(StarResultCode2.ErrorFailed);
            }

            var retStatus = new PrinterStatus(rawStatus);

            // The low two bits choose the flags: 1 sets offline and paper empty, 2 sets cover open
            // and offline, 3 sets all three, and 0 sets none here. Example: 0x32 & 0x03 is 2,
            // giving cover open and offline.
            switch (rawStatus[0] & 0x03)
            {
                case 1:
                    retStatus.offline = true;
                    retStatus.receiptPaperEmpty = true;
                    break;
                case 2:
                    retStatus.coverOpen = true;
                    retStatus.offline = true;
                    break;
                case 3:
                    retStatus.coverOpen = true;
                    retStatus.offline = true;
                    retStatus.receiptPaperEmpty = true;
                    break;
            }
            return retStatus;

        }

        /// <summary>
        /// デバイスの状態を確認
        /// </summary>
        /// <param name="timeout">タイムアウト時間(ms)</param>
        /// <returns>true: オンライン false: オフライン</returns>
        async Task<bool> IPrinterStatusQuery.GetOnlineStatusAsync(int timeout) 
        {
            // Online means the plain status is not offline; timeouts and send errors propagate as
            // exceptions rather than returning false.
            var status = await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);
            if (status.Offline)
                return false;
            return true;
        }

        /// <summary>
        /// ファームウェア情報を取得（プリンタにESC,GSを送信）
        /// </summary>
        /// <param name="timeout">タイムアウト時間(ms)</param>
        /// <returns></returns>
        async Task<PrinterFirmwareInfo> IPrinterStatusQuery.GetDeviceInfoAsync(int timeout)
        {
            //リザルトコードの初期化
            var writebuffer = new byte[] { 0x1b, 0x1d };
            var readBuffer = writebuffer.AsBuffer();
            // Text form of every byte received so far, used only to look for the reply markers.
            String resultCode = string.Empty;


            //送信
            var read_result = await mCommunication.WriteAsync(readBuffer, timeout);
            if (read_result != readBuffer.Length)
            {
                throw new StarPortException("send error", StarResultCode2.ErrorFailed);
            }


            //ReadMessageを作る
            String CompareResult = "OK PARAM";
            byte[] DataResult = new byte[0];
            byte[] ControlChar = new byte[] { 0x0a, 0x00 };
            // Raw reply bytes are stored at their arrival offsets, and currentPosition counts how
            // many have been filled.
            byte[] lastone = new byte[128];
            int currentPosition = 0;

            var start = Environment.TickCount;

            while (true)
            {
                readBuffer = await mCommunication.ReadAsync(timeout);
                Array.Copy(readBuffer.ToArray(), 0, lastone, currentPosition, readBuffer.Length);
                currentPosition += (int)readBuffer.Length;
                // Each chunk is also decoded as UTF-8 and appended to the text used for marker
                // matching.
                resultCode += Encoding.UTF8.GetString(readBuffer.ToArray(), 0, (int)readBuffer.Length);

                if (resultCode.Contains(CompareResult) && resultCode.Contains("Ver"))
                {
                    // Parsing starts only once both markers appear and at least DataResult.Length
                    // + 8 + 2 bytes have arrived, which is 10 while DataResult is empty.
                    if (DataResult.Length + CompareResult.Length + ControlChar.Length <= currentPosition)
                    {
                        //アレイコピー
                        var status = new PrinterFirmwareInfo();
                        // The collected raw bytes, the empty DataResult and the two-byte
                        // ControlChar go to ParseFirmwareInfo, which produces the returned info.
                        return status.ParseFirmwareInfo(lastone, DataResult, ControlChar);
                    }
                }
                if (Environment.TickCount - start >= timeout)
                {
                    throw new StarPortException("", StarResultCode2.ErrorFailed);
                }
                // Polls every 50 ms; the timeout check above runs after each read.
                await Task.Delay(50);
            }

        }    

        /// <summary>
        /// デバイスの状態を確認
        /// </summary>
        /// <param name="timeout">タイムアウト時間(ms)</param>
        /// <returns></returns>
        async Task<PrinterStatus> IPrinterStatusQuery.EndCheckedBlockAsync(int timeout)
        {
            // Start tick for the reply wait only; the final status query gets its own full timeout
            // on top of this.
            var start = Environment.TickCount;


            // Sends only the second of the two six-byte commands used by the detailed query, with
            // no first command before or after it.
            byte[] writeBuffer = { 0x1B, 0x1C, 0x15, 0x06, 0x00, 0x00 };

            var readBuffer = writeBuffer.AsBuffer();
            var read_result = await mCommunication.WriteAsync(readBuffer, timeout);
            if (read_result != readBuffer.Length)
            {
                throw new StarPortException("", StarResultCode2.ErrorFailed);
            }

            while (true)
            {
                readBuffer = await mCommunication.ReadAsync(timeout);

                // Same reply test as the detailed query: a first byte of 0x26 or 0x27 ends the
                // wait, and anything else retries after 200 ms.
                if (!(readBuffer.Length >= 1 && (readBuffer.GetByte(0) == 0x26 || readBuffer.GetByte(0) == 0x27)))
                {
                    if (Environment.TickCount - start >= timeout)
                    {
                        throw new StarPortException("timeout", StarResultCode2.ErrorFailed);
                    }
                    await Task.Delay(200);

                    continue;
                }
                // Once the reply arrives, a fresh plain status is read and returned.
                return await ((IPrinterStatusQuery)this).GetPrinterStatusAsync(timeout);

            }

        }
    }
}
