/*
 * Loads an audio file through NAudio, keeps the open stream, a WaveOut player and the file's raw
 * bytes and float samples, and writes resampled or trimmed WAV copies of it. Each public operation
 * first checks whether a sound is loaded, then runs its private worker through a delegate's
 * BeginInvoke and hands a SoundConverterResult to the callback on the completion thread. A sound
 * must be loaded before converting, writing or trimming; those calls report a false result when
 * nothing is loaded. Conversion writes a temporary WAV next to the program and reloads it as the
 * current sound, and unloading deletes that file. The stream, player and path fields are shared by
 * all these background calls.
 */
using System;
using System.IO;
using NAudio.Wave;

namespace StarSoundConverter
{
    /// <summary>
    /// WAVデータを取り扱うクラスです
    /// </summary>
    public class SoundConverter : IDisposable
    {
        /// <summary>
        /// Current stream: a WaveFileReader only when a .wav is loaded with reConv true, otherwise
        /// a SoundFileReader.
        /// </summary>
        private WaveStream loadedSound;
        private WaveOut player;
        private string sourceFilePath;
        /// <summary>
        /// Path of the converted temporary file; LoadSound compares against it to keep
        /// SourceFilePath on the user's file, and UnloadSound deletes it.
        /// </summary>
        private string tempFilePath;
        private float volume;
        private byte[] byteData;
        private float[] samplingData;
        /// <summary>
        /// Set from the file extension on every LoadSound attempt, including failed ones.
        /// </summary>
        private bool isWaveFile;

        private WaveStream LoadedSound
        {
            get { return loadedSound; }
            set { loadedSound = value; }
        }

        private WaveOut Player
        {
            get { return player; }
            set { player = value; }
        }

        private string SourceFilePath
        {
            get { return sourceFilePath; }
            set { sourceFilePath = value; }
        }

        private string TempFilePath
        {
            get { return tempFilePath; }
            set { tempFilePath = value; }
        }

        /// <summary>
        /// Only a loaded SoundFileReader receives the new value here; LoadSound also copies the
        /// stored value into each new SoundFileReader, so a volume set before loading still
        /// applies.
        /// </summary>
        public float Volume
        {
            get { return volume; }
            set
            {
                volume = value;
                // The exact type is compared, so a WaveFileReader stream keeps its own level.
                if (LoadedSound !=  null && LoadedSound.GetType() == typeof(SoundFileReader))
                {
                    (LoadedSound as SoundFileReader).Volume = value;
                }
            }
        }

        /// <summary>
        /// 読み込んだWAVファイルのWaveHeaderを取得します
        /// WAVファイルを読み込んでいない場合はnullを返します
        /// </summary>
        public WaveFormat WaveFormat
        {
            get
            {
                if (LoadedSound != null)
                {
                    return LoadedSound.WaveFormat;
                }
                return null;
            }
        }

        public byte[] ByteData
        {
            get { return byteData; }
            set { byteData = value; }
        }

        public float[] SamplingData
        {
            get { return samplingData; }
            set { samplingData = value; }
        }

        /// <summary>
        /// 音源の再生時間を取得します
        /// </summary>
        public double PlayTimeSec
        {
            // Returns 0 before any load, since SamplingData is null until LoadSound succeeds.
            get
            {
                if (SamplingData == null || WaveFormat == null)
                {
                    return 0.0;
                }
                // Byte count divided by bytes per second; for example 44100 Hz 16-bit stereo has
                // BlockAlign 4, so 1,764,000 bytes give 1,764,000 / 176,400 = 10 seconds.
                return (double)ByteData.Length / (WaveFormat.SampleRate * WaveFormat.BlockAlign);
            }
        }

        private bool IsLoaded
        {
            // Both the stream and the player must be set; LoadSound assigns them together on
            // success.
            get { return (LoadedSound!= null && Player!= null); }
        }

        private bool IsWaveFile
        {
            get { return isWaveFile; }
            set { isWaveFile = value; }
        }

        public SoundConverter()
        {
            // Goes through the property, but nothing is loaded yet, so only the field is set.
            this.Volume = 1.0f;
        }

        /// <summary>
        /// 音源ファイルを非同期で読み込みます
        /// 
        /// callbackActionの引数にはオペレーションが正常終了した場合にはnullを
        /// 異常終了した場合にはExceptionが入ったデータが格納されてきます
        /// </summary>
        public void LoadSoundAsync(string filePath, Action<SoundConverterResult> callbackAction)
        {
            // A second load without unloading first is refused synchronously with Result false and
            // no Error.
            if (IsLoaded)
            {
                callbackAction?.Invoke(new SoundConverterResult()
                {
                    Result = false,
                });
                return;
            }
            Func<String, SoundConverterResult> load = LoadSound;

            // LoadSound runs on a thread-pool thread, and the callback is invoked on that
            // background thread, not the caller's.
            load.BeginInvoke(filePath, ar =>
            {  
                var loadResult = new SoundConverterResult();
                try
                {
                    // EndInvoke rethrows any exception that escaped LoadSound, which is then
                    // stored in Error.
                    loadResult = load.EndInvoke(ar);
                }
                catch (Exception ex)
                {
                    loadResult.Error = ex;
                }
                finally {
                    // Placed in finally so the callback is reached on both the success and the
                    // exception path.
                    callbackAction?.Invoke(loadResult);
                }
            }, null);

        }

        private SoundConverterResult LoadSound(string filePath) {
            return LoadSound(filePath, true);
        }
        /// <summary>
        /// 音源ファイルを読み込みます
        /// 
        /// 読み込みに成功した場合はSoundConverterResult.Resultがtrueとなり
        ///                   失敗した場合にはfalseとなります
        /// </summary>
        private SoundConverterResult LoadSound(string filePath,bool reConv)
        {
            SoundConverterResult result = new SoundConverterResult();
            WaveStream sound = null;

            WaveOut wo = new WaveOut();
            try
            {
                // Case-insensitive extension check; a path without an extension yields an empty
                // string and goes to SoundFileReader.
                bool wav = Path.GetExtension(filePath).ToUpper().Equals(".WAV");
                IsWaveFile = wav;
                if (wav && reConv)
                {
                    sound = new WaveFileReader(filePath);
                }
                else
                {
                    sound = new SoundFileReader(filePath);
                    (sound as SoundFileReader).Volume = Volume;
                }

                sound.Position = 0;
                wo.Init(sound);

                result.Result = true;
            }
            catch (Exception ex)
            {
                // On failure the new stream and player are disposed and no field is assigned, so a
                // previously loaded sound stays current.
                result.Error = ex;
                sound?.Dispose();
                wo.Dispose();
            }
            if (result.Result)
            {
                // When the temp file from ConvertSoundAsync is loaded, SourceFilePath keeps the
                // original file, which ReLoadSound later reopens.
                if (!filePath.Equals(TempFilePath))
                {
                    SourceFilePath = filePath;
                }
                // Both readers reset Position to 0 before reading, so the order of these two calls
                // does not matter.
                ByteData = loadByteData(sound);
                SamplingData = loadSamplingData(sound);
                LoadedSound = sound;
                Player = wo;
            }

            return result;
        }

        /// <summary>
        /// Reads the whole stream into one array of sound.Length bytes; any read error yields an
        /// empty array instead of an exception.
        /// </summary>
        private byte[] loadByteData(WaveStream sound) {
            if (sound == null) {
                return new byte[0];
            }
            sound.Position = 0;

            byte[] arrWaveData = new byte[sound.Length];
            try
            {
                sound.Read(arrWaveData, 0, arrWaveData.Length);
            }
            catch (Exception ex) {
                arrWaveData = new byte[0];
            }
            return arrWaveData;
        }

        private float[] loadSamplingData(WaveStream sound)
        {
            if (sound == null)
            {
                return new float[0];
            }

            var type = sound.GetType();
            var sampleType = typeof(SoundFileReader);
            // Float samples come only from a SoundFileReader; a WaveFileReader stream yields an
            // empty array.
            if (type != sampleType)
            {
                return new float[0];
            }

            sound.Position = 0;

            // Frames times channels: a 1,764,000-byte stream with BlockAlign 4 and 2 channels
            // holds 441,000 frames, so 882,000 floats.
            float[] arrWaveData = new float[sound.Length / sound.BlockAlign * sound.WaveFormat.Channels];
            try
            {
                (sound as SoundFileReader).Read(arrWaveData, 0, arrWaveData.Length);
            }
            catch (Exception ex)
            {
                arrWaveData = new float[0];
            }
            return arrWaveData;
        }


        public void UnloadSoundAsync(Action<SoundConverterResult> callbackAction)
        {
            // Nothing loaded means a synchronous false result with no Error.
            if (!IsLoaded) {
                callbackAction?.Invoke(new SoundConverterResult()
                {
                    Result = false,
                });
                return;
            }
            Func<SoundConverterResult> unload = UnloadSound;

            unload.BeginInvoke(ar =>
            {
                SoundConverterResult result = new SoundConverterResult();
                try
                {
                    // 処理の終了を待つ
                    result = unload.EndInvoke(ar);
                }
                catch (Exception ex)
                {
                    result.Error = ex;
                }
                callbackAction?.Invoke(result);
            }, null);
        }

        /// <summary>
        /// 読み込んだ音源を開放します
        /// </summary>
        private SoundConverterResult UnloadSound()
        {
            // Releases the stream and player and deletes any temp file; failures are returned in
            // Error. With nothing loaded, the null stream sends the call straight into the catch
            // with Error set.
            SoundConverterResult result = new SoundConverterResult();

            try
            {
                LoadedSound.Dispose();
                LoadedSound.Close();
                //破棄
                LoadedSound = null;

                //これでリソースは開放されるはず
                Player.Dispose();
                Player = null;

                // File.Exists returns false for a null path, so this is skipped when no conversion
                // happened.
                if (File.Exists(TempFilePath)) {
                    File.Delete(TempFilePath);
                }

                result.Result = true;

            }
            catch (Exception ex)
            {
                result.Error = ex;
            }

            return result;
        }

        /// <summary>
        /// Makes the current stream a SoundFileReader: if it already is one nothing happens;
        /// otherwise the sound is unloaded, deleting any temp file, and SourceFilePath is reopened
        /// with reConv false.
        /// </summary>
        private SoundConverterResult ReLoadSound()
        {
            SoundConverterResult result = new SoundConverterResult();
            if (LoadedSound.GetType() == typeof(SoundFileReader))
            {
                result.Result = true;
                return result;
            }

            result = UnloadSound();
            if (!result.Result)
            {
                return result;
            }

            result = LoadSound(SourceFilePath,false);

            return result;
        }

        /// <summary>
        /// 指定したフォーマットに音源を変換します
        /// 
        /// 大まかな処理としては 既存のメモリ上からの音源を開放し 指定した
        /// outFormatに音源を変換して再度読み込みます
        /// </summary>
        public void ConvertSoundAsync(WaveFormat outputFormat, Action<SoundConverterResult> callbackAction)
        {
            // Conversion needs a loaded sound; otherwise a synchronous false result.
            if (!IsLoaded)
            {
                callbackAction?.Invoke(new SoundConverterResult()
                {
                    Result = false,
                });
                return;
            }

            // The two-string-free signature binds this delegate to the
            // CreateConvertedWaveFile(WaveFormat, string) overload.
            Func<WaveFormat, string, SoundConverterResult> convert = CreateConvertedWaveFile;
            Func<string,SoundConverterResult> reload = loadPath =>
            {
                // Set before LoadSound so that LoadSound sees the temp path and leaves
                // SourceFilePath on the original file.
                TempFilePath = loadPath;
                WaveStream previousSound = LoadedSound;
                WaveOut previousPlayer = Player;
                // The old stream and player are disposed only when the new load succeeds; on
                // failure LoadSound leaves the old pair in place.
                SoundConverterResult loaded = LoadSound(loadPath);
                if (loaded.Result)
                {
                    previousSound.Dispose();
                    previousPlayer.Dispose();
                }
                return loaded;
            };

            // Name is base directory, "#temp", thread id, "#", ticks times thread id and ".wav";
            // while a file with that name exists a '#' is appended.
            string tempPath = AppDomain.CurrentDomain.BaseDirectory
                        + "#temp" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() +  "#" + (DateTime.Now.Ticks * System.Threading.Thread.CurrentThread.ManagedThreadId).ToString() + ".wav";
            while (File.Exists(tempPath)) {
                tempPath = tempPath + "#";
            }
            
            // The conversion may itself swap the loaded stream through ReLoadSound before
            // resampling.
            convert.BeginInvoke(outputFormat, tempPath, ar => {
                SoundConverterResult result = new SoundConverterResult();
                try
                {
                    result = convert.EndInvoke(ar);
                }
                catch (Exception ex)
                {
                    result.Error = ex;
                }

                // A failed conversion reports at once and skips the reload.
                if (!result.Result)
                {
                    callbackAction?.Invoke(result);
                    return;
                }

                // The reload assigns new stream and player fields and releases the previous ones
                // once the new file is loaded.
                reload.BeginInvoke(tempPath, reloadSound =>
                {
                    try
                    {
                        result = reload.EndInvoke(reloadSound);
                    }
                    catch (Exception ex)
                    {
                        result.Error = ex;
                    }

                    callbackAction?.Invoke(result);

                }, null);
            }, null);
            
        }

        /// <summary>
        /// 指定したフォーマットに変換したWAVファイルを作成します
        /// </summary>
        public void CreateWaveFileAsync(WaveFormat outputFormat, string outputPath, Action<SoundConverterResult> callbackAction) {

            // Writes to outputPath without loading it, though ReLoadSound inside the conversion
            // may still replace the current stream.
            if (!IsLoaded)
            {
                callbackAction?.Invoke(new SoundConverterResult()
                {
                    Result = false,
                });
                return;
            }

            Func<WaveFormat, string, SoundConverterResult> convert = CreateConvertedWaveFile;

            convert.BeginInvoke(outputFormat, outputPath, ar => {
                SoundConverterResult result = new SoundConverterResult();
                try
                {
                    result = convert.EndInvoke(ar);
                }
                catch (Exception ex)
                {
                    result.Error = ex;
                }

                callbackAction?.Invoke(result);
            }, null);
        }

        /// <summary>
        /// 指定したフォーマットに変換したWAVファイルを作成します
        /// </summary>
        private SoundConverterResult CreateConvertedWaveFile(WaveFormat outputFormat, string outputPath) {
            // Resampling always reads from a SoundFileReader, so any other stream type is first
            // reopened through ReLoadSound.
            var type = LoadedSound.GetType();
            var sampleType = typeof(SoundFileReader);
            if (type != sampleType)
            { 
                //なぜか指定したフォーマットへと変換して作った音源は
                //曲の再生が早くなってしまう場合があるので再度変換しなおしてReSampleを行います
                SoundConverterResult result = ReLoadSound();
                if (!result.Result) {
                    return result;
                }
            }
            // After ReLoadSound succeeds, LoadedSound is a SoundFileReader, so this cast is not
            // null.
            return CreateConvertedWaveFile(outputFormat, outputPath, LoadedSound as SoundFileReader);

        }


        /// <summary>
        /// Opens its own reader for loadFilePath, chosen by extension, and closes it in finally
        /// whether or not the conversion worked.
        /// </summary>
        private SoundConverterResult CreateConvertedWaveFile(WaveFormat outputFormat, string loadFilePath, string outputPath)
        {
            SoundConverterResult result = new SoundConverterResult();
            WaveStream sound = null;

            try {
            

                //なぜか指定したフォーマットへと変換して作った音源は
                //曲の再生が早くなってしまう場合があるので再度変換しなおしてReSampleを行います
                if (Path.GetExtension(loadFilePath).ToUpper().Equals(".WAV"))
                {
                    sound = new WaveFileReader(loadFilePath);
                }
                else
                {
                    sound = new SoundFileReader(loadFilePath);
                }

                result = CreateConvertedWaveFile(outputFormat, outputPath, sound);
                

            } catch (Exception ex) {
                result.Error = ex;
            } finally {
                if (sound != null)
                {
                    sound.Close();
                }
            }
            return result;
        }

        private SoundConverterResult CreateConvertedWaveFile(WaveFormat outputFormat
            , string outputPath, WaveStream sound)
        {
            SoundConverterResult result = new SoundConverterResult();
            try
            {


                // Rewinds so the resampler reads from the start, since loading leaves the stream
                // at its end.
                sound.Position = 0;
                // MediaFoundationResampler converts the stream to outputFormat; CreateWaveFile
                // pulls from it until the source is exhausted.
                using (var conversionStream = new MediaFoundationResampler(sound, outputFormat))
                {
                    WaveFileWriter.CreateWaveFile(outputPath, conversionStream);
                }
                result.Result = true;

            }
            catch (Exception ex)
            {
                result.Error = ex;
            }

            return result;
        }

        /// <summary>
        /// 指定したフォーマットに変換したWAVファイルを作成します
        /// </summary>
        public void CreateTrimedWaveFileAsync(WaveFormat outputFormat, double startSecond, double endSecond, string outputPath, Action<SoundConverterResult> callbackAction)
        {
            if (!IsLoaded)
            {
                callbackAction?.Invoke(new SoundConverterResult()
                {
                    Result = false,
                });
                return;
            }

            Func<WaveFormat, string, SoundConverterResult> convert = CreateConvertedWaveFile;
            // The temp file is deleted even when trimming failed; if deletion throws, the whole
            // result becomes false even after a successful trim.
            Func<double,double,string,string,SoundConverterResult> trim = (start, end, loadPath, outPath) =>
            {
                SoundConverterResult trimResult = CreateTrimedWaveFile(start, end, loadPath, outPath);
                try
                {
                    File.Delete(loadPath);
                }
                catch (Exception ex)
                {
                    trimResult.Result = false;
                    trimResult.Error = ex;
                }
                return trimResult;
            };
            // The temp name also carries the output file's name, so trims for different outputs do
            // not collide.
            string tempPath = AppDomain.CurrentDomain.BaseDirectory
                        + "#temp" + Path.GetFileNameWithoutExtension(outputPath) + "#" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() +  "#" + (DateTime.Now.Ticks * System.Threading.Thread.CurrentThread.ManagedThreadId).ToString() + ".wav";
            while (File.Exists(tempPath)) {
                tempPath = tempPath + "#";
            }

            convert.BeginInvoke(outputFormat, tempPath, ar => {

                SoundConverterResult tempresult = new SoundConverterResult();
                try
                {
                    tempresult = convert.EndInvoke(ar);
                }
                catch (Exception ex)
                {
                    tempresult.Error = ex;
                }

                // If the resampling fails, the trim stage never runs and no temp file is deleted.
                if (!tempresult.Result)
                {
                    callbackAction?.Invoke(tempresult);
                    return;
                }


                trim.BeginInvoke(startSecond,endSecond,tempPath,outputPath, rb =>
                {
                    SoundConverterResult result = new SoundConverterResult();
                    try
                    {
                        result = trim.EndInvoke(rb);
                    }
                    catch (Exception ex)
                    {
                        result.Error = ex;
                    }

                    callbackAction?.Invoke(result);
                }, null);

            }, null);
                
        }


        /// <summary>
        /// 指定したフォーマットに変換したWAVファイルを作成します
        /// </summary>
        private SoundConverterResult CreateTrimedWaveFile(double startSecond, double endSecond, string outputPath)
        {
            // Same rule as the conversion: the range is read from a SoundFileReader, reopening the
            // source first when needed.
            var type = LoadedSound.GetType();
            var sampleType = typeof(SoundFileReader);
            if (type != sampleType)
            { 
                //なぜか指定したフォーマットへと変換して作った音源は
                //曲の再生が早くなってしまう場合があるので再度変換しなおしてReSampleを行います
                SoundConverterResult result = ReLoadSound();
                if (!result.Result) {
                    return result;
                }
            }
            return CreateTrimedWaveFile(startSecond,endSecond,outputPath, LoadedSound as SoundFileReader);

        }

        /// <summary>
        /// 指定したフォーマットに変換したWAVファイルを作成します
        /// </summary>
        private SoundConverterResult CreateTrimedWaveFile(double startSecond, double endSecond, string loadFilePath, string outputPath)
        {

            SoundConverterResult result = new SoundConverterResult();
            WaveStream sound = null;
            try {

                //なぜか指定したフォーマットへと変換して作った音源は
                //曲の再生が早くなってしまう場合があるので再度変換しなおしてReSampleを行います
                if (Path.GetExtension(loadFilePath).ToUpper().Equals(".WAV"))
                {
                    sound = new WaveFileReader(loadFilePath);
                }
                else
                {
                    sound = new SoundFileReader(loadFilePath);
                }

                result = CreateTrimedWaveFile(startSecond, endSecond, outputPath, sound);

            } catch (Exception ex) {
                result.Error = ex;
            } finally {
                if (sound != null)
                {
                    // The reader is closed in finally so the temp file can be deleted afterwards.
                    sound.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// 指定したフォーマットに変換したWAVファイルを作成します
        /// </summary>
        private SoundConverterResult CreateTrimedWaveFile(double startSecond, double endSecond, string outputPath, WaveStream sound)
        { 
            SoundConverterResult result = new SoundConverterResult();
            try
            {
                //「指定した時間後の波形」を再生するため
                int startPosition = (int)(startSecond * sound.WaveFormat.AverageBytesPerSecond);
                // This is the byte length of the excerpt. At 176400 bytes per second, a start of 1.5
                // and an end of 3.0 give a start of 264600 and a length of 264600.
                int length = (int)(endSecond * sound.WaveFormat.AverageBytesPerSecond) - startPosition;
                // Both are cut down to whole sample frames, which the reader needs.
                startPosition -= startPosition % sound.BlockAlign;
                length -= length % sound.BlockAlign;
                // An end time earlier than the start gives a negative length, and allocating the
                // buffer then throws into Error.
                byte[] conversionStreamBuffer = new byte[length];
                sound.Position = startPosition;
                // Near the end of the stream Read can return fewer bytes than requested, so only
                // readBytes are written.
                int readBytes = sound.Read(conversionStreamBuffer, 0, conversionStreamBuffer.Length);
                using (var fileWriter = new WaveFileWriter(outputPath, sound.WaveFormat))
                {
                    fileWriter.Write(conversionStreamBuffer, 0, readBytes);
                }
                result.Result = true;

            }
            catch (Exception ex)
            {
                result.Error = ex;
            }

            return result;
        }

        public void Dispose()
        {
            // The unload result is discarded, so failures here are not reported.
            this.UnloadSound();
        }
    }
}
