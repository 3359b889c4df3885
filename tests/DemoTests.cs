/*
 * Drives the whole demo through Show, a Demo subclass whose At(t) draws one frame with the music
 * clock held at t. One test runs the demo from its start and checks that content was loaded and a
 * frame drawn. Another compares frames at fixed show times with single scene calls, by
 * Apexhelper.FC and the camera position. Others check the picks at 15.75 and 25, the
 * shared.skramble text reveal, and that a pressed Back button ends Run before any Draw. All of
 * this is static state, so the resets inside each test must come before the calls they guard.
 */
using Apex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace cyvania.Tests
{
    public class DemoTests
    {
        [Fact]
        public void Runs_from_its_start_to_its_exit_at_song_end()
        {
            // Cleared first so the asserts below can only pass if this run of Start set them
            // again, even when an earlier test already started the demo.
            shared.neuropol = null;
            neuronskene.neuron = null;
            Apexhelper.FC = 0;

            // Start holds Music.pausetime at 43.5 so the demo exits after its first frame, and
            // fails the test if Run has not returned within 60 seconds.
            Show.Start();

            Assert.NotNull(shared.neuropol);
            Assert.Equal(3, neuronskene.neuron.vc);
            Assert.Equal(1, shared.kikkare.fc);
            Assert.True(Apexhelper.FC > 0);
        }

        [Fact]
        public void The_timeline_draws_the_scene_of_each_time()
        {
            // Started runs the demo once if no test has yet, so shared content such as
            // shared.neuropol exists before frames are drawn directly.
            Show.Started();
            Show show = new Show();
            (double, System.Action)[] timeline =
            {
                (3.0, () => neuronskene.Draw(3.0, 3.0)),
                (10.0, () => neuronskene.Draw(10.0, 10.0)),
                (16.0, () => piikkipalloefu.Draw(4.0, 16.0)),
                (22.0, () => zunneli.Draw(2.0, 22.0)),
                (28.0, () => neuronskene.Draw2(2.0, 28.0)),
                (36.0, () => piikkiskene.Draw(2.0, 36.0, false)),
                (40.0, () => brainskene.Draw(2.0, 40.0)),
                (43.0, () => piikkiskene.Draw(9.0, 43.0, true)),
            };
            // Each scene call's first argument trails the show time by that scene's start: 16.0
            // with 4.0 puts piikkipalloefu's start at 12, and 43.0 with 9.0 puts the close
            // piikkiskene at 34.
            foreach ((double t, System.Action scene) in timeline)
            {
                show.At(t);
                // Read straight after At, while Show.Scene resets FC before drawing its one scene,
                // so equal pairs mean the frame drew exactly that scene and left the same camera.
                var drawn = (Apexhelper.FC, Apexhelper.Campos);
                Assert.Equal(Show.Scene(scene), drawn);
            }
        }

        [Fact]
        public void A_flash_and_the_burst_draw_from_the_seeded_table()
        {
            Show.Started();
            Show show = new Show();

            // at 15.75 the table holds the neuron scene where the spike ball draws 25 meshes
            show.At(15.75);
            // 13 is also what SceneTests expects from neuronskene.Draw at 3.0; 2.7 is the
            // shared.le_random value this frame leaves, compared to four decimals.
            Assert.Equal(13, Apexhelper.FC);
            Assert.Equal(2.7f, shared.le_random, 4);
            Vector3 flash = Apexhelper.Campos;
            // A second frame at the same time leaves the same camera, so the pick does not change
            // from one frame to the next.
            show.At(15.75);
            Assert.Equal(flash, Apexhelper.Campos);

            // the burst at 25 plays the table at 10.6875: the spike ball with the kikkare meshes
            show.At(25.0);
            // 25 matches SceneTests' piikkipalloefu.Draw at 5.0, and shared.le_random must now
            // read 0.45.
            Assert.Equal(25, Apexhelper.FC);
            Assert.Equal(0.45f, shared.le_random, 4);
        }

        [Fact]
        public void Titles_and_credits_show_scrambled_text_until_they_settle()
        {
            Show.Started();
            // With nine letters and 0.5 the result is four characters: the first three of the text
            // and a fourth anywhere from space to underscore; at 0 one character remains, and at 1
            // or more the whole text.
            string half = shared.skramble("LUMENFOLD", 0.5f);
            Assert.Equal(4, half.Length);
            Assert.StartsWith("LUM", half);
            Assert.InRange(half[3], ' ', '_');
            Assert.Single(shared.skramble("Music", 0f));
            Assert.Equal("Music", shared.skramble("Music", 1f));
            Assert.Equal("Music", shared.skramble("Music", 2f));

            // No asserts follow: these two Print overloads pass as long as they do not throw.
            shared.neuropol.Print("Visuals", Apexhelper.Middle, 0.3f, true);
            shared.neuropol.Print("Copper Fern", Apexhelper.Middle, 0.4f, Vector2.Zero);
        }

        /// <summary>
        /// Counts Draw calls and exits on the first, so a count of 0 proves Run stopped before
        /// drawing anything.
        /// </summary>
        class Quit : Demo
        {
            public int frames;

            protected override void Draw(GameTime gameTime)
            {
                frames++;
                Exit();
            }
        }

        [Fact]
        public void The_back_button_quits_before_the_next_frame()
        {
            Show.Started();
            Quit demo = new Quit();
            // GamePad.State is static, so the finally sets Back released again even if Run throws,
            // keeping later runs from quitting at once.
            GamePad.State.Buttons.Back = ButtonState.Pressed;
            try
            {
                demo.Run();
            }
            finally
            {
                GamePad.State.Buttons.Back = ButtonState.Released;
            }
            Assert.Equal(0, demo.frames);
        }
    }
}
