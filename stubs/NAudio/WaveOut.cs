// Stand-in for NAudio's WaveOut (a sound device, Windows only): it takes the sound to play and
// plays nothing audible.
namespace NAudio.Wave
{
    public class WaveOut : System.IDisposable
    {
        /// <summary>The sound handed to the device.</summary>
        public IWaveProvider Source { get; private set; }

        public void Init(IWaveProvider waveProvider)
        {
            Source = waveProvider;
        }

        public void Dispose()
        {
            Source = null;
        }
    }
}
