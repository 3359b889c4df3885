using System;
using System.Threading.Tasks;
using Apex;
using Microsoft.Xna.Framework;
using Xunit;

// The project's state is static (shared, Apexhelper, Music, Rand): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace cyvania.Tests
{
    // The demo as the program runs it, with a way to draw one frame at a chosen show time.
    public class Show : Demo
    {
        /// <summary>
        /// Static because xUnit builds a new test class per test, so the demo runs only once per
        /// process.
        /// </summary>
        static bool started;

        // Runs the demo from its start; with the clock held at song end, the first frame ends it.
        public static void Start()
        {
            started = true;
            Music.pausetime = 43.5;
            // The 60 second limit makes a demo that never reaches song end fail rather than hang
            // the run.
            Assert.True(Task.Run(() => new Demo().Run()).Wait(TimeSpan.FromSeconds(60)), "the demo did not exit at song end");
        }

        public static void Started()
        {
            if (!started)
                Start();
        }

        public void At(double t)
        {
            Music.pausetime = t;
            Draw(new GameTime());
        }

        // Faces drawn and the camera that one scene's draw leaves, from a new frame.
        public static (int, Vector3) Scene(System.Action draw)
        {
            Apexhelper.FC = 0;
            draw();
            return (Apexhelper.FC, Apexhelper.Campos);
        }
    }
}
