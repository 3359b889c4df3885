/*
 * Plays one XACT cue and converts wall-clock milliseconds into a song position. Initialize must
 * run first to load the engine, banks and cue. Play starts the cue on its first call and records
 * that moment as the start. Update pumps the engine each frame, and Shutdown disposes the banks
 * and the engine.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Apex
{
    public static class Music
    {
        private static AudioEngine engine;
        private static WaveBank wavebank;
        private static SoundBank soundbank;
        private static Cue cue;

        private static int isplaying = 0;

        private static double bpm = 0;
        private static double starttime = 0;

        public static double pausetime=0;

        public static double Play(double ms)
        {
            if (isplaying == 0)
            {
                cue.Play();
                starttime = ms;
                isplaying += 1;
            }

            // A positive pausetime replaces the clock-based position.
            if (pausetime > 0)
                return pausetime;

            // One unit is sixteen beats: elapsed minutes times bpm, divided by 16. At 143 bpm,
            // 60000 ms after the start gives 143/16 ≈ 8.94.
            return (((ms - starttime) / 60000.0) * bpm) / 16;
        }

        public static void Stop(Cue cue)
        {
            cue.Stop(AudioStopOptions.Immediate);
        }

        public static void Initialize(string cuename, double beatspermin)
        {
            engine = new AudioEngine("moosic.xgs");
            wavebank = new WaveBank(engine, "Wave Bank.xwb");
            soundbank = new SoundBank(engine, "Sound Bank.xsb");

            cue = soundbank.GetCue(cuename);
            bpm = beatspermin;
        }

       
        public static void Update()
        {
            engine.Update();
        }

        public static void Shutdown()
        {
            soundbank.Dispose();
            wavebank.Dispose();
            engine.Dispose();
        }

    }
}
