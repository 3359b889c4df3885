/*
 * Checks each scene's draw on its own after the demo has run once. A theory draws one scene at a
 * set time and compares Apexhelper.FC, the glow values it writes to shared, and which render
 * targets are left bound. Other tests check that both depth-of-field passes fill a ten-level chain
 * halving from 800 by 600 and end on the back buffer. The rest check that Rand repeats from a seed
 * and zunneli reseeds it, and that Camera's view-projection is view times projection and records
 * its position.
 */
using Apex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace cyvania.Tests
{
    // Each placeholder mesh is one triangle, so FC counts the meshes a scene draws.
    public class SceneTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this runs before every one, but Started
        /// launches the demo only the first time.
        /// </summary>
        public SceneTests()
        {
            Show.Started();
        }

        /// <summary>
        /// spikeball gives 21 at 2.0 and 25 at 5.0, so its count depends on time; at -0.25 it gives
        /// 21 again but is the only row that must leave shared.rendertarget_v2c with a texture.
        /// </summary>
        [Theory]
        [InlineData("neuron", 3.0, 13, 0.15f, 1.5f)]
        [InlineData("neuron2", 2.0, 13, 0.1f, 2.0f)]
        [InlineData("spikeball", 2.0, 21, 0.2f, 2.0f)]
        [InlineData("spikeball", 5.0, 25, 0.2f, 2.0f)]
        [InlineData("spikeball", -0.25, 21, 0.2f, 2.0f)]
        [InlineData("tunnel", 2.0, 33, 0.2f, 2.0f)]
        [InlineData("antenna", 2.0, 129, 0.1f, 2.5f)]
        [InlineData("antennaclose", 9.0, 129, 0.1f, 2.5f)]
        [InlineData("brain", 2.0, 10, 0.2f, 2.0f)]
        public void Each_scene_draws_its_meshes_and_sets_its_glow(string scene, double t, int faces, float glowminus, float glowmult)
        {
            // Cleared first so each assert shows what this one draw set.
            shared.glowminus = shared.glowmult = 0;
            shared.rendertarget_v2c.rttex = null;
            Apexhelper.FC = 0;

            // Each scene gets t for both of its time arguments.
            switch (scene)
            {
                case "neuron": neuronskene.Draw(t, t); break;
                case "neuron2": neuronskene.Draw2(t, t); break;
                case "spikeball": piikkipalloefu.Draw(t, t); break;
                case "tunnel": zunneli.Draw(t, t); break;
                case "antenna": piikkiskene.Draw(t, t, false); break;
                case "antennaclose": piikkiskene.Draw(t, t, true); break;
                case "brain": brainskene.Draw(t, t); break;
            }

            Assert.Equal(faces, Apexhelper.FC);
            Assert.Equal(glowminus, shared.glowminus);
            Assert.Equal(glowmult, shared.glowmult);
            // the post-processing ends on the back buffer; before t = 0 it cross-fades through v2c
            Assert.Null(Apexhelper.Graphics.GetRenderTarget(0));
            // The expectation t < 0 holds only for the spikeball row at -0.25.
            Assert.Equal(t < 0, shared.rendertarget_v2c.rttex != null);
        }

        [Fact]
        public void Post_processing_runs_the_render_target_chain_back_to_the_back_buffer()
        {
            Rendertargetarray chain = shared.rtarr_rgba;
            foreach (bool far in new[] { false, true })
            {
                // Cleared so each level checked below must have been set by this call, not by a
                // previous loop pass or test.
                System.Array.Clear(chain.rttex_array);
                // Binding v2 first means a null target 0 afterwards is the post-processing's own
                // doing.
                shared.rendertarget_v2.Set();
                if (far)
                    shared.postprocess_dof_far(shared.rendertarget_v2);
                else
                    shared.postprocess_dof(shared.rendertarget_v2, 0.5f, 1.0);

                Assert.Null(Apexhelper.Graphics.GetRenderTarget(0));
                Assert.Equal(10, chain.Levels);
                for (int i = 0; i < chain.Levels; i++)
                {
                    // Level i is 800 >> i by 600 >> i: level 3 is 100 by 75 and level 9 is 1 by 1,
                    // since 800 >> 9 and 600 >> 9 both round down to 1.
                    Assert.Equal(800 >> i, chain.rttex_array[i].Width);
                    Assert.Equal(600 >> i, chain.rttex_array[i].Height);
                }
            }
        }

        [Fact]
        public void Rand_repeats_its_sequence_from_a_seed_and_scenes_reset_it()
        {
            // Resetting the same seed must replay rand, rand, ranf and ranv in the same order with
            // equal results.
            Rand.seed = 1234;
            int[] ints = { Rand.rand(), Rand.rand() };
            float f = Rand.ranf();
            Vector3 v = Rand.ranv();
            Rand.seed = 1234;
            Assert.Equal(ints, new[] { Rand.rand(), Rand.rand() });
            Assert.Equal(f, Rand.ranf());
            Assert.Equal(v, Rand.ranv());
            // Only this one ranf value's range is checked, from -0.5 to 0.5.
            Assert.InRange(f, -0.5f, 0.5f);

            zunneli.Draw(1.3, 21.3);
            Vector3 first = Apexhelper.Campos;
            // The extra Rand.rand() moves the sequence between the two draws; the same camera
            // afterwards shows zunneli sets its own seed before it uses Rand.
            Rand.rand();
            zunneli.Draw(1.3, 21.3);
            Assert.Equal(first, Apexhelper.Campos);
        }

        [Fact]
        public void The_camera_multiplies_view_by_projection_and_records_its_position()
        {
            Camera cam = new Camera(new Vector3(1, 2, 3));
            cam.Target = new Vector3(0, 1, 0);
            // Getviewprojmatrix also writes the camera position to Apexhelper.Campos, as the first
            // assert checks.
            Matrix viewproj = cam.Getviewprojmatrix();

            Assert.Equal(new Vector3(1, 2, 3), Apexhelper.Campos);
            Assert.Equal(cam.Getviewmatrix() * cam.Getprojectionmatrix(), viewproj);
            Assert.Equal(Matrix.CreateLookAt(new Vector3(1, 2, 3), new Vector3(0, 1, 0), Vector3.Up), cam.Viewmatrix);
            // The expected projection gives the camera's settings: a 60° field of view, an aspect
            // of 800/600 ≈ 1.333, and planes at 0.1 and 1000.
            Assert.Equal(Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(60), 800f / 600f, 0.1f, 1000), cam.Projectionmatrix);
        }
    }
}
