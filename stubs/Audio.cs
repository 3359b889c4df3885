// Stand-in for the XNA Framework 1.0 (Microsoft.Xna.Framework.Audio): XACT. It plays nothing;
// the XACT files are not in the repository.
namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { Immediate }

    public class AudioEngine
    {
        public AudioEngine(string settingsFile) { }
        public void Update() { }
        public void Dispose() { }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine engine, string filename) { }
        public void Dispose() { }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine engine, string filename) { }
        public Cue GetCue(string name) => new Cue();
        public void Dispose() { }
    }

    public class Cue
    {
        public void Play() { }
        public void Stop(AudioStopOptions options) { }
    }
}
