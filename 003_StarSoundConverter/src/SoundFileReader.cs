using System;
using System.IO;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace StarSoundConverter
{
    /// <summary>
    /// Reads a sound file (WAV, or AIFF by its extension) as 32-bit float samples at the file's
    /// rate and channel count, with a volume applied. One Read fills the whole buffer asked for,
    /// up to the end of the sound.
    /// </summary>
    public class SoundFileReader : WaveStream
    {
        private readonly WaveStream source;
        private readonly SampleChannel channel;

        public SoundFileReader(string filePath)
        {
            string extension = Path.GetExtension(filePath).ToUpperInvariant();
            source = extension == ".AIF" || extension == ".AIFF" ? (WaveStream)new AiffFileReader(filePath) : new WaveFileReader(filePath);
            channel = new SampleChannel(source, false);
        }

        /// <summary>The volume: 1.0 is the sound as it is.</summary>
        public float Volume
        {
            get { return channel.Volume; }
            set { channel.Volume = value; }
        }

        public override WaveFormat WaveFormat
        {
            get { return channel.WaveFormat; }
        }

        public override long Length
        {
            get { return source.Length / source.BlockAlign * BlockAlign; }
        }

        public override long Position
        {
            get { return source.Position / source.BlockAlign * BlockAlign; }
            set { source.Position = value / BlockAlign * source.BlockAlign; }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            var samples = new float[count / 4];
            int read = Read(samples, 0, samples.Length);
            Buffer.BlockCopy(samples, 0, buffer, offset, read * 4);
            return read * 4;
        }

        public int Read(float[] buffer, int offset, int count)
        {
            int total = 0;
            while (total < count)
            {
                int read = channel.Read(buffer, offset + total, count - total);
                if (read == 0)
                {
                    break;
                }
                total += read;
            }
            return total;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                source.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
