// Stand-in for NAudio's MediaFoundationResampler (Windows Media Foundation): converts a sound to
// the requested sample rate, channel count and encoding with NAudio.Core's sample providers.
using System;
using NAudio.Wave.SampleProviders;

namespace NAudio.Wave
{
    public class MediaFoundationResampler : IWaveProvider, IDisposable
    {
        readonly IWaveProvider output;

        public MediaFoundationResampler(IWaveProvider sourceProvider, WaveFormat outputFormat)
        {
            ISampleProvider samples = sourceProvider.ToSampleProvider();
            if (samples.WaveFormat.Channels == 1 && outputFormat.Channels == 2)
            {
                samples = new MonoToStereoSampleProvider(samples);
            }
            else if (samples.WaveFormat.Channels == 2 && outputFormat.Channels == 1)
            {
                samples = new StereoToMonoSampleProvider(samples);
            }
            else if (samples.WaveFormat.Channels != outputFormat.Channels)
            {
                throw new ArgumentException("Only mono and stereo can be converted into each other.", nameof(outputFormat));
            }
            if (samples.WaveFormat.SampleRate != outputFormat.SampleRate)
            {
                samples = new WdlResamplingSampleProvider(samples, outputFormat.SampleRate);
            }
            if (outputFormat.Encoding == WaveFormatEncoding.IeeeFloat)
            {
                output = new SampleToWaveProvider(samples);
            }
            else if (outputFormat.Encoding != WaveFormatEncoding.Pcm)
            {
                throw new ArgumentException("Only PCM and IEEE float output is supported.", nameof(outputFormat));
            }
            else if (outputFormat.BitsPerSample == 16)
            {
                output = new SampleToWaveProvider16(samples);
            }
            else if (outputFormat.BitsPerSample == 24)
            {
                output = new SampleToWaveProvider24(samples);
            }
            else if (outputFormat.BitsPerSample == 8)
            {
                output = new SampleToWaveProvider8(samples);
            }
            else
            {
                throw new ArgumentException("PCM output must have 8, 16 or 24 bits.", nameof(outputFormat));
            }
        }

        public WaveFormat WaveFormat => output.WaveFormat;

        public int Read(byte[] buffer, int offset, int count) => output.Read(buffer, offset, count);

        /// <summary>
        /// Releases nothing in this stub, unlike NAudio's class, which frees its Media Foundation
        /// transform on Dispose.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>Unsigned 8-bit PCM, which NAudio.Core has no converter for.</summary>
        sealed class SampleToWaveProvider8 : IWaveProvider
        {
            readonly ISampleProvider source;
            float[] samples = new float[0];

            public SampleToWaveProvider8(ISampleProvider source)
            {
                this.source = source;
                WaveFormat = new WaveFormat(source.WaveFormat.SampleRate, 8, source.WaveFormat.Channels);
            }

            public WaveFormat WaveFormat { get; }

            public int Read(byte[] buffer, int offset, int count)
            {
                if (samples.Length < count)
                {
                    samples = new float[count];
                }
                int read = source.Read(samples, 0, count);
                for (int i = 0; i < read; i++)
                {
                    float sample = Math.Max(-1f, Math.Min(1f, samples[i]));
                    buffer[offset + i] = (byte)Math.Round(sample * 127f + 128f);
                }
                return read;
            }
        }
    }
}
