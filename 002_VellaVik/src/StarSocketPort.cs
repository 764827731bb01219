/*
 * Drives a network receipt printer over TCP with Windows Runtime sockets. Opening resolves the
 * target IP from a "TCP:" name, connects with retries inside a time budget, starts a background
 * loop that reads status frames into a shared queue, and probes the printer over UDP. If the probe
 * gets the expected reply, a fixed command is sent. Writes first run ReconnectAsync, which
 * rebuilds the socket, writer and reader only after they have been cleared. Reads take the oldest
 * queued buffer, waiting on an event the receive loop sets. The socket, writer, reader, queue and
 * status flags are all shared between the caller's calls and the receive loop.
 */
namespace VellaVik
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices.WindowsRuntime;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Windows.Networking;
    using Windows.Networking.Connectivity;
    using Windows.Networking.Sockets;
    using Windows.Storage.Streams;

    /// <summary>
    /// Holds one StreamSocket with its DataWriter and DataReader; the receive loop started after
    /// connecting runs until the socket field becomes null or a read throws.
    /// </summary>
    internal class StarSocketPort : IPortAsync, IDisposable
    {
        /// <summary>
        /// Starts at 9101 and is changed to 9100 only when the discovery reply names the expected
        /// tool; connections in this class use the literal port "9100".
        /// </summary>
        private int portNumber = 9101;
        /// <summary>
        /// Set each time the receive loop queues a buffer and reset on each dequeue, so a reader
        /// blocks only while the queue is empty.
        /// </summary>
        private ManualResetEvent receivedEvent = new ManualResetEvent(false);
        /// <summary>
        /// FIFO of received payloads shared by the receive loop and readers; adds and removals
        /// happen under lock(this).
        /// </summary>
        private List<IBuffer> receivedBuffers = new List<IBuffer>();
        /// <summary>
        /// Collects the content segments of a multi-frame response until the total announced by the
        /// first segment has arrived; cleared after assembly and after every single-frame or
        /// non-status response.
        /// </summary>
        private List<IBuffer> dividedBuffers = new List<IBuffer>();
        private StreamSocket socket;
        private DataWriter writer;
        private DataReader reader;
        private string ipAddress;
        private bool isResponseReceived = false;
        private int responseLength = 0;
        private byte[] responseBuffer;
        /// <summary>
        /// Millisecond budget used by the connect loops; OpenWithRetryAsync and WriteAsync
        /// overwrite it before connecting.
        /// </summary>
        private int timeout = 0;
        /// <summary>
        /// When a caller sets this, the next status frame with the required header bit is queued
        /// raw (header, data and the two info bytes) instead of being parsed, and the flag clears
        /// itself.
        /// </summary>
        private bool isContinuation = false;
        /// <summary>
        /// Written by the UDP message handler on another thread and polled by SendDiscoveryAsync.
        /// </summary>
        private bool isDiscoveryReplied = false;
        /// <summary>
        /// Matches the literal 7 used by IsStatusHeader and ReceiveStatusAsync as the header size.
        /// </summary>
        public const int StatusHeaderLength = 7;

        public int PortNumber
        {
            get
            {
                return this.portNumber;
            }
            private set
            {
                this.portNumber = value;
            }
        }

        public bool IsResponseReceived
        {
            get
            {
                return this.isResponseReceived;
            }
            private set
            {
                this.isResponseReceived = value;
            }
        }

        public int ResponseLength
        {
            get
            {
                return this.responseLength;
            }
            set
            {
                this.responseLength = value;
            }
        }

        public byte[] ResponseBuffer
        {
            get
            {
                return this.responseBuffer;
            }
            set
            {
                this.responseBuffer = value;
            }
        }

        public int Timeout
        {
            get
            {
                return this.timeout;
            }
            set
            {
                this.timeout = value;
            }
        }

        public bool IsContinuation
        {
            get
            {
                return this.isContinuation;
            }
            set
            {
                this.isContinuation = value;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StarSocketPort()
        {
            // The socket is created unconnected; OpenWithRetryAsync reuses these three objects
            // when they are still non-null.
            this.socket = new StreamSocket();
            this.writer = new DataWriter(this.socket.OutputStream);
            this.reader = new DataReader(this.socket.InputStream);
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~StarSocketPort() 
        {
            // The finalizer runs the same teardown as Dispose, because Dispose(bool) never looks
            // at its flag.
            this.Dispose(false);
        }

        /// <summary>
        /// インスタンス解放
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// インスタンス解放
        /// </summary>
        /// <param name="disposing">リソース解放フラグ</param>
        private async void Dispose(bool disposing)
        {
            // Because this is async void, the caller gets control back at the first await, and the
            // rest of the teardown runs later. The first block drains up to 1024 pending bytes,
            // limited to one second, before the stream is detached.
            if (this.reader != null)
            {
                try
                {
                    CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
                    //インプットストリームを取得できるようになるまで待つ
                    //タイムアウトする前に実行完了も考えられるが、実際に使用されるのは仕組み上タイムアウトを迎えた上で実行されるため無視
                    cancellationTokenSource.CancelAfter(1000);
                    //インターフェース読み取りオプションを変更
                    this.reader.InputStreamOptions = InputStreamOptions.Partial;
                    // With Partial set, LoadAsync may finish with fewer than 1024 bytes; the
                    // cancellation after 1000 ms raises OperationCanceledException, which is
                    // ignored.
                    this.reader.ReadBuffer(await this.reader.LoadAsync(1024).AsTask(cancellationTokenSource.Token));
                }
                catch (OperationCanceledException)
                {
                    //タイムアウトエラーを通知する必要はない
                }
                catch (Exception)
                {
                    //socket.Dispose時にCOMExceptionが吐かれてここに来ることがあるが致命的ではなく
                    //対象の処理は完了しているため無視でよい
                }
            }
            


            if (this.writer != null)
            {
                try
                {
                    // Detaching the buffer and then the stream leaves the socket's output stream
                    // open until the socket is disposed, rather than closing it through the
                    // writer.
                    this.writer.DetachBuffer();
                    this.writer.DetachStream();
                    this.writer.Dispose();
                    this.writer = null;
                }
                catch (Exception)
                {
                    //socket.Dispose時にCOMExceptionが吐かれてここに来ることがあるが致命的ではなく
                    //対象の処理は完了しているため無視でよい
                    try
                    {
                        // Runs when the first sequence throws partway; it retries only the detach
                        // and dispose, and the writer field is cleared either way.
                        this.writer.DetachStream();
                        this.writer.Dispose();
                    }
                    catch (Exception)
                    {
                    }
                    this.writer = null;
                }
            }
            
            // The reader is cleared only when detach and dispose both succeed; a failure leaves
            // the field set.
            if (this.reader != null)
            {
                try
                {
                    this.reader.DetachStream();
                    this.reader.Dispose();
                    this.reader = null;
                }
                catch (Exception)
                {
                    //socket.Dispose時にCOMExceptionが吐かれてここに来ることがあるが致命的ではなく
                    //対象の処理は完了しているため無視でよい
                }
            }

            // The socket goes last, after the writer and reader have let go of its streams.
            if (this.socket != null)
            {
                try
                {
                    this.socket.Dispose();
                    this.socket = null;
                }
                catch (Exception)
                {
                    //socket.Dispose時にCOMExceptionが吐かれてここに来ることがあるが致命的ではなく
                    //対象の処理は完了しているため無視でよい
                }
            }
        }

        /// <summary>
        /// ポートをオープンして設定します。
        /// </summary>
        /// <param name="info">対象プリンタ情報</param>
        /// <param name="portSettings">ポート設定情報</param>
        /// <param name="timeout">タイムアウト</param>
        async Task IPortAsync.ConnectAsync(PrinterDevice info, string portSettings, int timeout)
        {
            // The info path takes the IP from PrinterDevice.Name, and the id argument passed is
            // empty.
            await this.OpenWithRetryAsync(info, "", portSettings, timeout);
        }

        /// <summary>
        /// ポートをオープンして設定します。
        /// </summary>
        /// <param name="id">対象プリンタID</param>
        /// <param name="portSettings">ポート設定情報</param>
        /// <param name="timeout">タイムアウト</param>
        async Task IPortAsync.ConnectAsync(string id, string portSettings, int timeout) {
            // The id path needs an id that starts with "TCP:" in any letter case, or the open
            // fails.
            await this.OpenWithRetryAsync(null, id, portSettings, timeout);
        }

        /// <summary>
        /// ポートを開きます。
        /// </summary>
        /// <param name="info">対象プリンタ情報</param>
        /// <param name="id">対象プリンタID</param>
        /// <param name="portSettings">ポート設定情報</param>
        /// <param name="timeout">タイムアウト</param>
        private async Task OpenWithRetryAsync(PrinterDevice info, string id, string portSettings, int timeout)
        {
            // One token source serves every attempt; CancelAfter is called again each round with
            // the time still left.
            CancellationTokenSource cts = new CancellationTokenSource();
            int elapsed = 0;
            bool isRetryTimeout = false;
            int errorCode = -1;
            try
            {
                // A result of -1 keeps the caller's timeout and caps attempts at five. Any other
                // value becomes the budget and removes the attempt cap, so only time ends the
                // loop.
                int retryTimeout = ResponseParser.GetRetryTimeoutMilliSeconds(portSettings, timeout);
                if (-1 == retryTimeout)
                {
                    isRetryTimeout = false;
                    this.Timeout = timeout;
                }
                else
                {
                    isRetryTimeout = true;
                    this.Timeout = retryTimeout;
                }

                // For PrinterDevice the "TCP:" check is case-sensitive, and a name without it
                // leaves ipAddress as it was, with no exception.
                if (info != null)
                {
                    //ターゲットIPを取得する
                    if (info.Name.StartsWith("TCP:"))
                    {
                        this.ipAddress = info.Name.Remove(0, 4);
                    }
                }
                else
                {
                    //ターゲットIPを取得する
                    if (id.ToUpper().StartsWith("TCP:"))
                    {
                        this.ipAddress = id.Remove(0, 4);
                    }
                    else
                    {
                        throw new StarPortException("ターゲットIPの捕捉に失敗しました。", StarResultCode2.ErrorFailed);
                    }
                }

                // Objects cleared by an earlier teardown are rebuilt here, so the same instance
                // can be opened again.
                if (this.socket == null)
                {
                    this.socket = new StreamSocket();
                }
                if (this.writer == null)
                {
                    this.writer = new DataWriter(this.socket.OutputStream);
                }
                if (this.reader == null)
                {
                    this.reader = new DataReader(this.socket.InputStream);
                }
                // NoDelay sends small command writes at once instead of batching them.
                this.socket.Control.KeepAlive = false;
                this.socket.Control.NoDelay = true;

                var startTick = (uint)Environment.TickCount;
                int retryCount = 0;
                while (true)
                {
                    try
                    {
                        // With the five-attempt cap, a sixth pass throws before connecting; this
                        // exception and the time check below both end up wrapped by the outer
                        // catch.
                        if (!isRetryTimeout && retryCount >= 5)
                        {
                            throw new TaskCanceledException();
                        }
                        // With a budget of 3000 ms, a first attempt that fails at 1200 ms leaves
                        // elapsed at 1200, so the next CancelAfter gets 1800 ms. Once elapsed is
                        // past 3000, the loop stops.
                        if (this.Timeout - elapsed < 0)
                        {
                            throw new TaskCanceledException();
                        }
                        cts.CancelAfter(this.Timeout - elapsed);
                        // The 100 ms pause after a successful connect comes before the loop exits
                        // and the receive loop starts.
                        await ConnectSocketAsync(this.socket, this.ipAddress, "9100", cts.Token);
                        await Task.Delay(100);
                        break;
                    }
                    catch (TaskCanceledException taskCanceledException)
                    {
                        // A timeout or exhausted attempts throws here from inside the outer try,
                        // so it is wrapped again there with the last recorded error code.
                        throw new Exception("リトライレコードの設定失敗\r\n発生源：複数回実行 \r\n エラー情報：RESULT_ERROR_OFFLINE (-140301)\r\n" + $"内容: { taskCanceledException.HResult }" + "\r\n対応処方: タイムアウト時間内にプリンタのポートと通信ができなかったのを確認して下さい");
                    }
                    catch (Exception exception)
                    {
                        int hResult = exception.HResult;
                        // These HResult values only pick the code reported if the loop later gives
                        // up: -2147014835 maps to ErrorInUse, and everything else to ErrorFailed.
                        // Any non-cancellation failure counts as one attempt.
                        if (hResult == -2147014836)
                        {
                            errorCode = StarResultCode2.ErrorFailed;
                        }
                        else if (hResult == -2147014835)
                        {
                            errorCode = StarResultCode2.ErrorInUse;
                        }
                        else
                        {
                            errorCode = StarResultCode2.ErrorFailed;
                        }
                        retryCount++;
                        SocketError.GetStatus(exception.HResult);
                        // Elapsed time comes from the tick count at the first attempt, so it
                        // includes time spent in every failed connect.
                        elapsed = Environment.TickCount - (int)startTick;
                    }
                }
            }
            catch (Exception exception2)
            {
                SocketError.GetStatus(exception2.HResult);
                // errorCode is still -1 if no attempt has failed, for example when the IP check
                // above throws first.
                throw new StarPortException("リトライレコードの設定失敗\r\n発生源：複数回実行 \r\n エラー情報：RESULT_ERROR_OFFLINE (-140301)\r\n"
                + $"内容: { exception2.HResult }"
                + "\r\n対応処方: タイムアウト時間内にプリンタのポートと通信ができなかったのを確認して下さい" , errorCode);
            }
            // The receive loop is started without awaiting, so it runs alongside discovery and
            // later writes, reading from the shared reader.
            Task.Run(new Action(this.StartReceiveLoop)).ConfigureAwait(false);

            // Discovery never throws; when no matching reply arrives within two seconds,
            // IsResponseReceived stays false and the command below is skipped.
            await this.SendDiscoveryAsync(this.ipAddress);

            // The four-byte command is sent only to a printer whose discovery reply matched; the
            // loop runs once, breaking on success or throwing on failure.
            if (this.IsResponseReceived)
            {
                byte[] array = new byte[4]
                {
                    27,
                    30,
                    97,
                    48
                };

                while (true)
                {
                    try
                    {
                        this.writer.WriteBytes(array);
                        await this.writer.StoreAsync();
                        break;
                    }
                    catch (Exception exception3)
                    {
                        // A failed send tears down the socket, writer and reader before reporting,
                        // so the next WriteAsync reconnects from scratch.
                        this.Dispose(true);
                        SocketError.GetStatus(exception3.HResult);
                        throw new StarPortException("リトライレコードの設定失敗\r\n発生源：複数回実行 \r\n エラー情報：RESULT_ERROR_OFFLINE (-140301)\r\n" 
                            + $"内容: { exception3.HResult }" 
                            + "\r\n対応処方: タイムアウト時間内にプリンタのポートと通信ができなかったのを確認して下さい", errorCode);
                    }
                }
            }
        }

        /// <summary>
        /// 機種識別要求を送信し、応答を待ちます。
        /// </summary>
        /// <param name="ipAddress">ターゲットIPアドレス</param>
        private async Task SendDiscoveryAsync(string ipAddress)
        {
            // Discovery uses a separate UDP socket to port 22222 on the same IP as the TCP
            // connection.
            int port = 22222;
            HostName hostName = new HostName(ipAddress);
            DatagramSocket datagramSocket = new DatagramSocket();
            // Every failure in discovery, including a bad host name or a send error, is swallowed
            // here, and the caller sees only the unchanged flags.
            try
            {
                // The handler is attached before the request goes out, so a quick reply is not
                // missed.
                datagramSocket.MessageReceived += this.OnDiscoveryMessageReceived;
                IOutputStream outputStream = await datagramSocket.GetOutputStreamAsync(hostName, port.ToString());
                DataWriter dataWriter = new DataWriter(outputStream);
                byte[] request = new byte[]
                {
                    83, 84, 82, 95, 66, 67, 65, 83, 84, 0, 0, 0, 0, 0, 0, 0,
                    82, 81, 49, 46, 48, 46, 48, 0, 0, 28, 100, 49
                };
                dataWriter.WriteBuffer(request.AsBuffer(), 0, (uint)request.Length);
                await dataWriter.StoreAsync();
                // The flag is cleared after the send and before waiting, so only replies handled
                // after this line end the wait.
                this.isDiscoveryReplied = false;

                //応答を受信するか2秒経過するまで待つ
                uint startTick = (uint)Environment.TickCount;
                // Polls in 100 ms steps, so the wait ends up to 100 ms after a reply and gives up
                // after about 2000 ms.
                do
                {
                    await Task.Delay(100);
                }
                while (!this.isDiscoveryReplied && (uint)(Environment.TickCount - (int)startTick) < 2000u);
                this.isDiscoveryReplied = false;

                // The UDP socket is disposed only on the success path; from then on no more
                // replies are handled.
                await dataWriter.FlushAsync();
                dataWriter.DetachStream();
                dataWriter.Dispose();
                datagramSocket.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 機種識別応答受信
        /// </summary>
        /// <param name="sender">送信元ソケット</param>
        /// <param name="eventArguments">受信データ</param>
        private void OnDiscoveryMessageReceived(DatagramSocket sender, DatagramSocketMessageReceivedEventArgs eventArguments)
        {
            try
            {
                DataReader dataReader = eventArguments.GetDataReader();
                uint length = dataReader.UnconsumedBufferLength;
                // Any reply longer than 28 bytes counts as answered, even if the name check below
                // fails. A reply too short to hold the name at offset 36 throws, and the catch
                // swallows it.
                if (length > 28)
                {
                    this.isDiscoveryReplied = true;
                    byte[] data = new byte[(int)length];
                    dataReader.ReadBytes(data);
                    int nameLength;
                    // The name is read from offset 36 up to the first zero byte, capped at 64
                    // bytes. For example, 19 name bytes followed by a 0 give nameLength 19.
                    for (nameLength = 0; nameLength < 64 && data[36 + nameLength] != 0; nameLength++)
                    {
                    }
                    // Only an exact, case-sensitive match sets IsResponseReceived, which makes
                    // OpenWithRetryAsync send its follow-up command.
                    if (Encoding.UTF8.GetString(data, 36, nameLength).Equals("StarPRNT_SetupTools"))
                    {
                        this.PortNumber = 9100;
                        this.IsResponseReceived = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 指定されたリモートホストへの TCP 接続を確立します。
        /// </summary>
        /// <param name="socket">ソケットオブジェクト</param>
        /// <param name="ipAddress">ターゲットIPアドレス</param>
        /// <param name="port">ポート番号</param>
        public static async Task ConnectSocketAsync(StreamSocket socket, string ipAddress, string port)
        {
            // This overload uses a token that is never cancelled, so the connect can wait as long
            // as the platform allows.
            await StarSocketPort.ConnectSocketAsync(socket, ipAddress, port, new CancellationTokenSource().Token);
        }

        /// <summary>
        /// ポートのオープン
        /// </summary>
        /// <param name="socket">ソケットオブジェクト</param>
        /// <param name="ipAddress">ターゲットIPアドレス</param>
        /// <param name="port">ポート番号</param>
        /// <param name="token">ソケットキャンセルトークン</param>
        public static async Task ConnectSocketAsync(StreamSocket socket, string ipAddress, string port, CancellationToken token)
        {
            // Chooses the local adapter to connect through by comparing IP strings character by
            // character, not by subnet.
            HostName hostName = new HostName(ipAddress);
            NetworkAdapter networkAdapter = null;
            // Starting at -1 means the first IPv4 host name is always taken, even with no matching
            // characters; the adapter stays null only when there is no IPv4 host name.
            int bestMatchLength = -1;
            foreach (HostName localHostName in NetworkInformation.GetHostNames())
            {
                if (localHostName.Type == HostNameType.Ipv4)
                {
                    int matchLength = 0;
                    for (int i = 0; i < localHostName.DisplayName.Length && i < ipAddress.Length; i++)
                    {
                        if (!ipAddress[i].Equals(localHostName.DisplayName[i]))
                        {
                            break;
                        }
                        matchLength++;
                    }
                    if (bestMatchLength < matchLength)
                    {
                        networkAdapter = localHostName.IPInformation.NetworkAdapter;
                        bestMatchLength = matchLength;
                    }
                }
            }
            // Binding to the chosen adapter forces an unencrypted connection through it; without
            // one, the platform picks the route.
            if (networkAdapter != null)
            {
                await socket.ConnectAsync(hostName, port, SocketProtectionLevel.PlainSocket, networkAdapter).AsTask(token);
            }
            else
            {
                await socket.ConnectAsync(hostName, port).AsTask(token);
            }
        }

        /// <summary>
        /// ステータス受信
        /// </summary>
        private async void StartReceiveLoop()
        {
            // Being async void, this awaits the receive loop without passing anything back;
            // ReceiveStatusAsync handles its own exceptions.
            await this.ReceiveStatusAsync();
        }

        /// <summary>
        /// ステータス解析処理
        /// </summary>
        /// <param name="rawStatus"></param>
        private PrinterStatus ParseStatus(byte[] rawStatus)
        {
            // Needs at least 9 bytes, because bytes 7 and 8 are read after the flag bytes 2 to 6.
            if (rawStatus.Length < 9)
            {
                throw new StarPortException(StarResultCode2.ErrorFailed);
            }
            // Byte 0 masked with 145 must equal 1, byte 1 masked with 145 must equal 128, and
            // bytes 2 to 6 must have those mask bits all clear; otherwise the status is rejected
            // with ErrorFailed.
            if ((rawStatus[0] & 145) != 1 || (rawStatus[1] & 145) != 128)
            {
                throw new StarPortException(StarResultCode2.ErrorFailed);
            }
            if (((rawStatus[2] & 145) | (rawStatus[3] & 145) | (rawStatus[4] & 145) | (rawStatus[5] & 145) | (rawStatus[6] & 145)) != 0)
            {
                throw new StarPortException(StarResultCode2.ErrorFailed);
            }
            // Several flags read the same bit, so they are always equal, for example
            // mechanicalError and headThermistorError on bit 2 of byte 3. The slip flags are true
            // when their bit is clear.
            PrinterStatus status = new PrinterStatus(rawStatus)
            {
                //第1バイト
                coverOpen = ((rawStatus[2] & 32) != 0),                                //b5  カバーオープンエラー　戻り値:1
                offline = ((rawStatus[2] & 8) != 0),                                    //b3  オフライン状態エラー　戻り値:1
                compulsionSwitch = ((rawStatus[2] & 4) != 0),                          //b2  強制スイッチ　戻り値:1
                //第2バイト
                overTemp = ((rawStatus[3] & 64) != 0),                                 //b6  過熱エラー　戻り値:1
                unrecoverableError = ((rawStatus[3] & 32) != 0),                       //b5  復帰エラー　戻り値:1
                cutterError = ((rawStatus[3] & 8) != 0),                               //b3  CutterError　戻り値:1
                mechanicalError = ((rawStatus[3] & 4) != 0),                           //b2  メカエラー　戻り値:1
                headThermistorError = ((rawStatus[3] & 4) != 0),                       //b2  ヘッドサーミスタエラー　戻り値:1
                //第3バイト
                receiveBufferOverflow = ((rawStatus[4] & 64) != 0),                    //b6  受信バッファオーバフローエラー　戻り値:1
                pageModeCommandError = ((rawStatus[4] & 32) != 0),                     //b5  ページモードコマンドエラー　戻り値:1
                paperDetectionError = ((rawStatus[4] & 8) != 0),                       //b3  用紙検出エラー　戻り値:1
                blackMarkError = ((rawStatus[4] & 8) != 0),                            //b3  BlackMarkError　戻り値:1
                jamError = ((rawStatus[4] & 4) != 0),                                  //b2  用紙詰りエラー　戻り値:1
                presenterPaperJamError = ((rawStatus[4] & 4) != 0),                    //b2  JamError　戻り値:1
                headUpError = ((rawStatus[4] & 2) != 0),                               //b1  Head Up Error　戻り値:1
                voltageError = ((rawStatus[4] & 2) != 0),                              //b1  電圧エラー　戻り値:1
                //第4バイト
                receiptBlackMarkDetection = ((rawStatus[5] & 32) != 0),                //b5  領収書用紙ブラックマーク検出エラー　戻り値:1
                rollPositionError = ((rawStatus[5] & 32) != 0),                        //b5  Roll Position Error　戻り値:1
                receiptPaperEmpty = ((rawStatus[5] & 8) != 0),                         //b3  領収書用紙空（紙送りエラー）　戻り値:1
                receiptPaperNearEmptyInner = ((rawStatus[5] & 4) != 0),                //b2  領収書用紙ニヤーエンド（内側）　戻り値:1
                receiptPaperNearEmptyOuter = ((rawStatus[5] & 2) != 0),                //b1  領収書用紙ニヤーエンド（外側）　戻り値:1
                //第5バイト
                slipBOF = ((rawStatus[6] & 8) == 0),                                   //b3  伝票用紙BOF　戻り値:0
                slipCOF = ((rawStatus[6] & 4) == 0),                                   //b2  伝票用紙COF　戻り値:0
                slipTOF = ((rawStatus[6] & 2) == 0),                                   //b1  伝票用紙TOF　戻り値:0
                paperPresent = ((rawStatus[6] & 2) != 0),                              //b1  BM:紙有り　戻り値:1
                presenterPaperPresent = ((rawStatus[6] & 2) != 0),                     //b1  紙検知センサー　戻り値:1
                stackerFull = ((rawStatus[6] & 2) != 0),                               //b1  ストッカーフル状態　戻り値:1
                peelerPaperPresent = ((rawStatus[6] & 2) != 0),                        //b1  ラベル剥離端センサー　戻り値:1
            };
            // Bits 6 and 5 of byte 6 choose the case: 64 means validation paper, 96 sets neither
            // flag, and 0 or 32 mean slip paper.
            switch (rawStatus[6] & 96)
            {
                case 64:
                    status.validationPaperPresent = true;
                    break;
                case 96:
                    break;
                default:
                    status.slipPaperPresent = true;
                    break;
            }
            //第6バイト
            status.etbAvailable = rawStatus.Length >= 9;                               //第6バイトの有無
            // Packs five bits of byte 7 into a value from 0 to 31: bits 6 and 5 move to bits 4 and
            // 3, and bits 3 to 1 move to bits 2 to 0. For example, 0x6E gives 16+8+4+2+1 = 31.
            status.etbCounter = (byte)((rawStatus[7] & 64) >> 2 | ((rawStatus[7] & 32) >> 2) | ((rawStatus[7] & 8) >> 1) | ((rawStatus[7] & 4) >> 1) | ((rawStatus[7] & 2) >> 1));
            // Bits 3 to 1 of byte 8 move down one place, giving a value from 0 to 7; 0x0E gives 7.
            status.presenterState = (byte)((rawStatus[8] & 8) >> 1 | ((rawStatus[8] & 4) >> 1) | ((rawStatus[8] & 2) >> 1));
            return status;
        }

        /// <summary>
        /// 接続状態を確認し、必要に応じて再接続します。
        /// </summary>
        async Task IPortAsync.DisconnectAsync()
        {
            // Nothing is closed here; this runs the same reconnect step that WriteAsync uses.
            await this.ReconnectAsync();
        }

        /// <summary>
        /// 接続状態を確認し、必要に応じて再接続します。
        /// </summary>
        private async Task ReconnectAsync()
        {
            // Returns at once while the socket field is set, so it rebuilds the connection only
            // after a teardown has cleared the socket.
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            int inUseCount = 0;
            uint startTick = (uint)Environment.TickCount;
            int elapsed = 0;
            while (true)
            {
                try
                {
                    // No check is made that an existing socket is still connected; any non-null
                    // socket is taken as usable.
                    if (this.socket != null)
                    {
                        break;
                    }
                    this.socket = new StreamSocket();
                    this.socket.Control.KeepAlive = false;
                    this.socket.Control.NoDelay = true;
                    this.writer = new DataWriter(this.socket.OutputStream);
                    this.reader = new DataReader(this.socket.InputStream);
                    // elapsed changes only when an attempt fails with an exception, so the first
                    // attempt always gets the full Timeout.
                    if (this.Timeout - elapsed < 0)
                    {
                        throw new TaskCanceledException();
                    }
                    cancellationTokenSource.CancelAfter(this.Timeout - elapsed);
                    // Once a connect succeeds, a new receive loop starts on the new socket's
                    // reader.
                    await ConnectSocketAsync(this.socket, this.ipAddress, XorTextHelper.XorText("", 59750), cancellationTokenSource.Token);
                    await Task.Delay(100);
                    inUseCount = 0;
                    Task.Run(new Action(this.StartReceiveLoop)).ConfigureAwait(false);
                    break;
                }
                catch (TaskCanceledException taskCanceledException)
                {
                    // Time running out or a cancelled connect ends reconnection at once, with
                    // ErrorFailed.
                    SocketError.GetStatus(taskCanceledException.HResult);
                    throw new StarPortException(XorTextHelper.XorText("", 57809) + inUseCount.ToString() + string.Format(XorTextHelper.XorText("", 59638), taskCanceledException.HResult) + XorTextHelper.XorText("", 58050), StarResultCode2.ErrorFailed);
                }
                catch (Exception exception)
                {
                    elapsed = Environment.TickCount - (int)startTick;
                    // Only the HResult that OpenWithRetryAsync maps to ErrorInUse is retried; any
                    // other failure throws on the first occurrence.
                    if (exception.HResult == -2147014835)
                    {
                        inUseCount++;
                    }
                    else
                    {
                        throw new StarPortException(XorTextHelper.XorText("", 57809) + inUseCount.ToString() + string.Format(XorTextHelper.XorText("", 59638), exception.HResult) + XorTextHelper.XorText("", 58050), StarResultCode2.ErrorFailed);
                    }
                    // The fifth in-use failure in a row gives up.
                    if (inUseCount >= 5)
                    {
                        throw new StarPortException(XorTextHelper.XorText("", 57809) + string.Format(XorTextHelper.XorText("", 59638), exception.HResult) + XorTextHelper.XorText("", 58050), StarResultCode2.ErrorFailed);
                    }
                }

                //使用中の場合は待ってから再接続する
                if (inUseCount == 1)
                {
                    // Waits 100 ms after the first in-use failure and 1000 ms after later ones, so
                    // five failures spend about 3.1 s waiting, plus the attempts.
                    await Task.Delay(100);
                }
                else
                {
                    await Task.Delay(1000);
                }

                // The failed objects are cleared so the next round rebuilds them; without this,
                // the null check at the top would end the loop on a dead socket.
                if (this.writer != null)
                {
                    this.writer.DetachStream();
                    this.writer.Dispose();
                    this.writer = null;
                }
                if (this.reader != null)
                {
                    this.reader.DetachStream();
                    this.reader.Dispose();
                    this.reader = null;
                }
                if (this.socket != null)
                {
                    this.socket.Dispose();
                    this.socket = null;
                }
            }
        }

        /// <summary>
        /// 受信済みデータを取り出す
        /// </summary>
        /// <param name="timeout">タイムアウト</param>
        /// <returns></returns>
        private IBuffer DequeueReceivedBuffer(int timeout)
        {
            // Blocks for up to timeout milliseconds only when the queue is empty; the event is
            // signalled by the receive loop.
            if (this.receivedBuffers.Count == 0)
            {
                this.receivedEvent.WaitOne(timeout);
            }
            // When nothing arrives in time, a zero-length buffer is returned instead of null or an
            // exception.
            IBuffer empty = new Windows.Storage.Streams.Buffer(0U);
            if (this.receivedBuffers.Count > 0)
            {
                // Only the oldest entry is removed. Resetting the event with more entries left is
                // harmless, because the count check skips the wait.
                lock (this)
                {
                    empty = this.receivedBuffers[0];
                    this.receivedBuffers.RemoveAt(0);
                    this.receivedEvent.Reset();
                }
            }
            return empty;
        }

        /// <summary>
        /// ライト処理
        /// </summary>
        /// <param name="buffer">対象</param>
        /// <param name="timeout">タイムアウト</param>
        /// <returns></returns>
        async Task<uint> IPortAsync.WriteAsync(IBuffer buffer, int timeout)
        {
            // Sets the shared Timeout, reconnects if the socket was cleared, and then sends the
            // whole buffer under one deadline of timeout milliseconds.
            var cancellationTokenSource = new CancellationTokenSource();
            try
            {
                this.Timeout = timeout;
                // After a cancelled write the socket field is null, so this call builds a fresh
                // connection before writing.
                await this.ReconnectAsync();

                //ローカルポートが割り当てられるまで待つ
                while (this.socket.Information.LocalPort == "")
                {
                    await Task.Delay(50);
                }

                // The deadline covers only the StoreAsync calls below, not the reconnect or the
                // local-port wait.
                cancellationTokenSource.CancelAfter(timeout);

                uint offset = 0;
                uint length = buffer.Length;
                // Each round queues the unsent part and stores it. For a 1000-byte buffer where
                // StoreAsync reports 600, offset becomes 600 and length 400, and the next round
                // sends bytes 600 to 999.
                while (length > 0)
                {
                    this.writer.WriteBuffer(buffer, offset, length);
                    uint written = await this.writer.StoreAsync().AsTask(cancellationTokenSource.Token);
                    offset += written;
                    length -= written;
                }
                // When the loop finishes, length is 0, so this returns buffer.Length.
                return buffer.Length - length;

            }
            catch (OperationCanceledException)
            {
                //CancellationTokenを使ってOperationCanceledExceptionを出したらDispose
                if (cancellationTokenSource != null)
                {
                    // A cancelled write tears down the writer, reader and socket before
                    // rethrowing. The null socket stops the old receive loop's while check, and
                    // the next write reconnects.
                    cancellationTokenSource.Dispose();
                    cancellationTokenSource = null;
                }
                if (this.writer != null)
                {
                    this.writer.DetachStream();
                    this.writer.Dispose();
                    this.writer = null;
                }
                if (this.reader != null)
                {
                    this.reader.DetachStream();
                    this.reader.Dispose();
                    this.reader = null;
                }
                if (this.socket != null)
                {
                    this.socket.Dispose();
                    this.socket = null;
                }

                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// ステータス読込
        /// </summary>
        /// <param name="timeout"></param>
        Task<IBuffer> IPortAsync.ReadAsync(int timeout)
        {
            // Runs the blocking dequeue on the thread pool, so the caller's thread is not held
            // during the event wait.
            return Task.Run<IBuffer>(() => this.DequeueReceivedBuffer(timeout));
        }

        /// <summary>
        /// Scans from the end backward for a byte whose bits under mask 147 equal 16, followed by
        /// three bytes with bits 7 and 4 clear.
        /// </summary>
        private bool HasStatusFrame(byte[] rawStatus)
        {
            if (rawStatus.Length >= 4)
            {
                // A 4-byte array checks only index 0; arrays shorter than 4 return false.
                for (int i = rawStatus.Length - 4; i >= 0; i--)
                {
                    if ((rawStatus[i] & 147) == 16)
                    {
                        if ((rawStatus[i + 1] & 144) == 0 && (rawStatus[i + 2] & 144) == 0 && (rawStatus[i + 3] & 144) == 0)
                        { return true; }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Recognises a status header in the first seven bytes; a shorter buffer, such as a partial
        /// load, is not a header.
        /// </summary>
        private bool IsStatusHeader(IBuffer buffer)
        {
            try
            {
                // Byte 0 is tested with mask 17 here, while ParseStatus tests it with 145, so a
                // buffer can pass this check and still be rejected there.
                if (buffer.Length >= 7 && ((buffer.ToArray()[0] & 17) == 1) && ((buffer.ToArray()[1] & 145) == 128))
                {
                    if ((((buffer.ToArray()[2] & 145) == 0) && ((buffer.ToArray()[3] & 145) == 0)) && (((buffer.ToArray()[4] & 145) == 0) && ((buffer.ToArray()[5] & 145) == 0)) && ((buffer.ToArray()[6] & 145) == 0))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Loads until count bytes are unread, since a partial load may return a status split over
        /// several segments; stops early only when the stream ends.
        /// </summary>
        private async Task LoadFullyAsync(uint count)
        {
            while (this.reader.UnconsumedBufferLength < count)
            {
                // Asks only for the missing part: with count 10 and 4 bytes unread, LoadAsync
                // requests 6. A return of 0 means the stream ended, and the caller's length check
                // or read then sees fewer bytes.
                if (await this.reader.LoadAsync(count - this.reader.UnconsumedBufferLength) == 0)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// ステータス受信
        /// </summary>
        private async Task ReceiveStatusAsync()
        {
            // The loop reads the stream the printer sends back and queues one buffer per finished
            // response: a parsed status frame's content, a raw status frame when IsContinuation is
            // set, or up to 200 bytes of other data.
            try
            {
                // Partial lets LoadAsync finish with whatever has arrived, so the loop does not
                // hang waiting for a full count.
                this.reader.InputStreamOptions = InputStreamOptions.Partial; //インターフェース読み取りオプションを変更
                bool isDivided = false;
                int remainingSize = 0;
                int totalSize = 0;
                uint bufferLength = 0;
                IBuffer buffer;
                // The loop ends when a teardown clears the socket field, when a header gives
                // length 0 or a short data part, or when anything throws. Exceptions end it
                // silently through the catch at the bottom.
                while (null != this.socket)
                {
                    //ヘッダ部を受信
                    bufferLength = await this.reader.LoadAsync(7);
                    // bufferLength is whatever arrived, from 0 to 7 bytes, and it decides below
                    // whether the bytes are treated as a header.
                    buffer = this.reader.ReadBuffer(bufferLength);
                    if (this.IsStatusHeader(buffer))
                    {
                        // The full frame length comes from ResponseParser using header byte 0; a
                        // result of 0 ends the loop.
                        int statusLength = ResponseParser.CalculatedStatusLength(buffer.ToArray()[0]);
                        if (0 == statusLength)
                        {
                            break;
                        }

                        //データバイト以降を受信
                        await this.LoadFullyAsync((uint)(statusLength - 7));
                        // The part after the 7-byte header must arrive in full; a short result
                        // means the stream ended, and the loop stops.
                        IBuffer dataBuffer = this.reader.ReadBuffer((uint)(statusLength - 7));
                        if ((long)(ulong)dataBuffer.Length != statusLength - 7L)
                        {
                            break;
                        }

                        if ((buffer.ToArray()[1] & 128) != 128)
                        {
                            continue;
                        }

                        await this.LoadFullyAsync(2);
                        // The two bytes after the status frame are read in every case, both for
                        // the raw continuation copy and for the length test below.
                        IBuffer infoBuffer = this.reader.ReadBuffer(2);

                        // The raw copy is queued here and the loop continues, so the shared queue
                        // add at the bottom is skipped for this frame.
                        if (this.IsContinuation)
                        {
                            this.IsContinuation = false;

                            byte[] addDataByte = new byte[(int)(bufferLength + dataBuffer.Length + infoBuffer.Length)];
                            int totalLength = 0;
                            Array.Copy(buffer.ToArray(), 0, addDataByte, totalLength, (int)bufferLength);
                            totalLength = totalLength + (int)bufferLength;
                            Array.Copy(dataBuffer.ToArray(), 0, addDataByte, totalLength, (int)dataBuffer.Length);
                            totalLength = totalLength + (int)dataBuffer.Length;
                            Array.Copy(infoBuffer.ToArray(), 0, addDataByte, totalLength, (int)infoBuffer.Length);
                            lock (this)
                            {
                                this.receivedBuffers.Add(addDataByte.AsBuffer());
                                this.receivedEvent.Set();
                            }
                            continue;
                        }

                        // The two info bytes form a big-endian count; 0x00 0x05 gives 5. A count
                        // of 0 means no extra block follows, and the frame is dropped without
                        // queuing.
                        if (((infoBuffer.ToArray()[1] & 255) + ((infoBuffer.ToArray()[0] & 255) << 8)) == 0)
                        {
                            continue;
                        }

                        //付加情報の長さを取得
                        await this.LoadFullyAsync(6);
                        // The length marker bytes 58 and 66 appear either at offsets 2 and 3 of
                        // these six bytes, with the length in bytes 4 and 5, or at offsets 4 and
                        // 5, with the length in the next two bytes.
                        buffer = this.reader.ReadBuffer(6);
                        int contentLength = 0;
                        // Bytes 58, 66, 0x01, 0x2C at offsets 2 to 5 give a contentLength of 300.
                        if ((buffer.ToArray()[2] == 58) && (buffer.ToArray()[3] == 66))
                        {
                            contentLength = (buffer.ToArray()[4] << 8) + buffer.ToArray()[5];
                        }
                        else
                        {
                            // When neither position holds the marker, the frame is skipped and the
                            // stream goes back to looking for a header.
                            if ((buffer.ToArray()[4] != 58) || (buffer.ToArray()[5] != 66))
                            {
                                continue;
                            }
                            await this.LoadFullyAsync(2);
                            buffer = this.reader.ReadBuffer(2);
                            contentLength = (buffer.ToArray()[0] << 8) + buffer.ToArray()[1];
                        }

                        //付加情報を受信
                        await this.LoadFullyAsync((uint)contentLength);
                        buffer = this.reader.ReadBuffer((uint)contentLength);
                        // One byte after the content is read and discarded, so the next pass
                        // begins at the following header.
                        await this.LoadFullyAsync(1);
                        this.reader.ReadBuffer(1);

                        if (!isDivided)
                        {
                            // The first segment decides the mode: -1 from ResponseParser means a
                            // single-frame response, and any other value is the total size to
                            // collect.
                            totalSize = ResponseParser.GetAllContentsSizeIfDevided(buffer);
                            if (-1 != totalSize)
                            {
                                //フレームを分割しなければいけない場合
                                remainingSize = totalSize;
                                isDivided = true;
                            }
                        }

                        if (0 < remainingSize)
                        {
                            //データを保存先追加
                            this.dividedBuffers.Add(buffer);
                            // With a total of 2500 and segments of 1000, 1000 and 500, remaining
                            // falls to 1500, then 500, and the third segment (500 ≤ 500) triggers
                            // assembly into 2500 bytes.
                            if (remainingSize <= contentLength)
                            {
                                //最終フレーム受信
                                int count = this.dividedBuffers.Count;
                                int index = 0;
                                // The segments are copied in order of arrival; their summed length
                                // becomes ResponseLength.
                                this.ResponseBuffer = new byte[totalSize];
                                //分割データを合体
                                for (int i = 0; i < count; i++)
                                {
                                    byte[] part = this.dividedBuffers[i].ToArray();
                                    Array.Copy(part, 0, this.ResponseBuffer, index, part.Length);
                                    index += part.Length;
                                }
                                this.ResponseLength = index;
                                isDivided = false;
                                remainingSize = 0;
                                totalSize = 0;
                                this.dividedBuffers.Clear();
                            }
                            else
                            {
                                // Middle segments are not queued; only the assembled response
                                // reaches receivedBuffers.
                                remainingSize -= contentLength;
                                continue;
                            }
                        }
                        else
                        {
                            //通常のデータを受信
                            this.ResponseBuffer = new byte[contentLength];
                            // A single-frame response copies exactly contentLength bytes of the
                            // block just read.
                            for (int j = 0; j < contentLength; j++)
                            {
                                this.ResponseBuffer[j] = buffer.ToArray()[j];
                            }

                            this.ResponseLength = contentLength;
                            isDivided = false;
                            remainingSize = 0;
                            totalSize = 0;
                            this.dividedBuffers.Clear();
                        }
                    }
                    else
                    {
                        //ステータス以外のデータを受信
                        uint headerLength = buffer.Length;
                        // Data that is not a status header is passed through as is: a full 7-byte
                        // read pulls up to 193 more bytes, for at most 200, and a shorter read is
                        // queued as it arrived.
                        uint additionalLength = 0;
                        IBuffer additionalBuffer = new Windows.Storage.Streams.Buffer(0U);
                        if (headerLength == 7)
                        {
                            additionalLength = await this.reader.LoadAsync(200 - headerLength);
                            additionalBuffer = this.reader.ReadBuffer(additionalLength);
                        }
                        uint receivedLength = headerLength + additionalLength;
                        this.ResponseBuffer = new byte[(int)receivedLength];
                        for (int i = 0; i < headerLength; i++)
                        {
                            this.ResponseBuffer[i] = buffer.ToArray()[i];
                        }
                        for (int i = 0; i < additionalLength; i++)
                        {
                            this.ResponseBuffer[i + (int)headerLength] = additionalBuffer.ToArray()[i];
                        }
                        this.ResponseLength = (int)receivedLength;
                        isDivided = false;
                        remainingSize = 0;
                        totalSize = 0;
                        this.dividedBuffers.Clear();
                    }

                    //データを保存先追加
                    lock (this)
                    {
                        // The queue holds a wrapper over ResponseBuffer, and each response gets a
                        // new array, so an entry already queued does not change when the next
                        // response arrives.
                        this.receivedBuffers.Add(this.ResponseBuffer.AsBuffer());
                        this.receivedEvent.Set();
                        buffer = null;
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
