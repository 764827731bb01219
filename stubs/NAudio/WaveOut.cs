// Stand-in for NAudio's WaveOut (a sound device, Windows only): it takes the sound to play and
// plays nothing audible.
namespace NAudio.Wave
{
    public class WaveOut : System.IDisposable
    {
        public void Init(IWaveProvider waveProvider)
        {
        }

        public void Dispose()
        {
        }
    }
}
