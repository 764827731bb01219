/*
 * Tests SoundConverter through its callback-based jobs. Each test writes 440 Hz WAV tones into its
 * own temporary folder and runs jobs through Run, which blocks until the callback hands back a
 * SoundConverterResult. It then checks the result flag and Error, the converter's ByteData,
 * WaveFormat and PlayTimeSec, and the files the job wrote. xUnit builds a new instance for each
 * test, so every test gets a fresh folder and converter, and Dispose removes both. The converter's
 * own temporary files are found beside the test assembly by name prefix.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NAudio.Wave;
using Xunit;

namespace StarSoundConverter.Tests
{
    public class SoundConverterTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each instance gets a distinct
        /// folder name.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ssc-" + Guid.NewGuid().ToString("N"));
        private readonly SoundConverter converter = new SoundConverter();

        public SoundConverterTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The converter is disposed first so that any file it still holds open inside the
            // folder is released before the recursive delete, which on Windows fails on open
            // files.
            converter.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>Writes a 440 Hz tone of the given length and format.</summary>
        private string Tone(string name, double seconds, WaveFormat format)
        {
            string path = Path.Combine(folder, name);
            using (var writer = new WaveFileWriter(path, format))
            {
                // One frame holds one sample per channel; for example, 1.0 s at 22050 Hz gives
                // 22050 frames.
                int frames = (int)(seconds * format.SampleRate);
                for (int i = 0; i < frames; i++)
                {
                    // The peak of 16000 is about half of full scale. The value is first truncated
                    // to a 16-bit integer and then divided by 32768 into the float range
                    // WriteSample expects, so a peak becomes about 0.488.
                    short sample = (short)(Math.Sin(2 * Math.PI * 440 * i / format.SampleRate) * 16000);
                    for (int c = 0; c < format.Channels; c++)
                    {
                        writer.WriteSample(sample / 32768f);
                    }
                }
            }
            return path;
        }

        /// <summary>Runs one job and waits for its callback.</summary>
        private static SoundConverterResult Run(Action<Action<SoundConverterResult>> job)
        {
            var done = new TaskCompletionSource<SoundConverterResult>();
            // A second callback for the same job would make SetResult throw, so a double report
            // does not pass unnoticed.
            job(result => done.SetResult(result));
            // Wait returns false on timeout, so a missing callback fails the test instead of
            // hanging it. Result after this point does not block.
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(30)), "the callback never came");
            return done.Task.Result;
        }

        /// <summary>The converter's temporary files: their names start with the base directory as given.</summary>
        private static string[] TemporaryFiles(string prefix)
        {
            // BaseDirectory is joined by plain concatenation, so the directory part gives the
            // folder and the file part gives the search pattern, as in "#temp*". That pattern also
            // matches files starting with "#temptrim".
            string start = AppDomain.CurrentDomain.BaseDirectory + prefix;
            return Directory.GetFiles(Path.GetDirectoryName(start), Path.GetFileName(start) + "*");
        }

        private static WaveFormat FormatOf(string path)
        {
            using (var reader = new WaveFileReader(path))
            {
                return reader.WaveFormat;
            }
        }

        private static long LengthOf(string path)
        {
            using (var reader = new WaveFileReader(path))
            {
                return reader.Length;
            }
        }

        [Fact]
        public void LoadReadsTheWholeSound()
        {
            var result = Run(done => converter.LoadSoundAsync(Tone("a.wav", 1.0, new WaveFormat(22050, 16, 2)), done));

            Assert.True(result.Result, result.Error?.ToString());
            // 1.0 s of 16-bit stereo at 22050 Hz is 22050 frames × 4 bytes = 88200 bytes, so
            // ByteData must hold every PCM byte of the file.
            Assert.Equal(22050 * 4, converter.ByteData.Length);
            Assert.Equal(22050, converter.WaveFormat.SampleRate);
        }

        [Theory]
        [InlineData(8000, 16, 1)]
        [InlineData(16000, 8, 1)]
        [InlineData(44100, 16, 2)]
        public void CreateWaveFileWritesTheRequestedFormat(int rate, int bits, int channels)
        {
            Run(done => converter.LoadSoundAsync(Tone("a.wav", 1.0, new WaveFormat(22050, 16, 2)), done));
            string output = Path.Combine(folder, "out.wav");

            var result = Run(done => converter.CreateWaveFileAsync(new WaveFormat(rate, bits, channels), output, done));

            Assert.True(result.Result, result.Error?.ToString());
            var format = FormatOf(output);
            Assert.Equal(new[] { rate, bits, channels }, new[] { format.SampleRate, format.BitsPerSample, format.Channels });
            // The bounds allow ±1% of one second, computed in integers: at 8000 Hz 16-bit mono,
            // BlockAlign 2 gives 15840 to 16160 bytes.
            Assert.InRange(LengthOf(output), rate * format.BlockAlign * 99 / 100, rate * format.BlockAlign * 101 / 100);
        }

        [Fact]
        public void ConvertReplacesTheLoadedSoundAndUnloadRemovesTheTemporaryFile()
        {
            string source = Tone("a.wav", 0.5, new WaveFormat(44100, 16, 2));
            Run(done => converter.LoadSoundAsync(source, done));

            var result = Run(done => converter.ConvertSoundAsync(new WaveFormat(8000, 16, 1), done));

            Assert.True(result.Result, result.Error?.ToString());
            // The source's reader is released once the converted sound replaces it.
            using (File.Open(source, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            Assert.Equal(8000, converter.WaveFormat.SampleRate);
            Assert.Equal(1, converter.WaveFormat.Channels);
            // Single also fails if more than one file matches. After a conversion, exactly one
            // file with this prefix must exist, and unloading must delete it.
            string temp = TemporaryFiles("#temp").Single();
            Assert.True(Run(done => converter.UnloadSoundAsync(done)).Result);
            Assert.False(File.Exists(temp));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void TrimCutsWholeFramesAndRemovesItsTemporaryFile(int channels)
        {
            Run(done => converter.LoadSoundAsync(Tone("a.wav", 2.0, new WaveFormat(22050, 16, channels)), done));
            string output = Path.Combine(folder, "trim.wav");

            // The test expects 0.95 s of output, so the last two numbers act as a start time and
            // an end time. At 22050 Hz 16-bit mono the range below is about 41454 to 42336 bytes,
            // and twice that for stereo.
            var result = Run(done => converter.CreateTrimedWaveFileAsync(new WaveFormat(22050, 16, channels), 0.05, 1.0, output, done));

            Assert.True(result.Result, result.Error?.ToString());
            // A length divisible by the frame size (2 bytes × channels) means the cut never splits
            // a frame.
            Assert.Equal(0, LengthOf(output) % (2 * channels));
            Assert.InRange(LengthOf(output), (long)(0.94 * 22050 * 2 * channels), (long)(0.96 * 22050 * 2 * channels));
            Assert.Empty(TemporaryFiles("#temptrim"));
        }

        [Fact]
        public void ASecondLoadIsRefused()
        {
            string path = Tone("a.wav", 0.2, new WaveFormat(8000, 16, 1));
            Run(done => converter.LoadSoundAsync(path, done));

            var second = Run(done => converter.LoadSoundAsync(path, done));

            // A refused second load reports false with no Error, unlike a file that cannot be
            // read, which carries one.
            Assert.False(second.Result);
            Assert.Null(second.Error);
        }

        [Fact]
        public void JobsWithNothingLoadedReportFalse()
        {
            string output = Path.Combine(folder, "out.wav");

            Assert.False(Run(done => converter.UnloadSoundAsync(done)).Result);
            Assert.False(Run(done => converter.ConvertSoundAsync(new WaveFormat(8000, 16, 1), done)).Result);
            Assert.False(Run(done => converter.CreateWaveFileAsync(new WaveFormat(8000, 16, 1), output, done)).Result);
            Assert.False(Run(done => converter.CreateTrimedWaveFileAsync(new WaveFormat(8000, 16, 1), 0, 1, output, done)).Result);
            // With nothing loaded, no job may create the output file.
            Assert.False(File.Exists(output));
        }

        [Theory]
        [InlineData("notes.wav")]
        [InlineData("notes.mp3")]
        public void AFileThatIsNotSoundFailsToLoad(string name)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, "not a sound");

            var result = Run(done => converter.LoadSoundAsync(path, done));

            Assert.False(result.Result);
            Assert.NotNull(result.Error);
            // PlayTimeSec staying at 0 shows that a failed load leaves nothing loaded.
            Assert.Equal(0.0, converter.PlayTimeSec);
        }
    }
}
