/*
 * Renders one frame into shared.rendertarget_v2b: a brain mesh, eight neuron meshes and a large
 * ripple ball, all through shared.wobbleeffect and seen by a camera that jumps around the origin.
 * The target then goes through shared.postprocess_dof with shared.semrgbaeffect settings, and a
 * pulsing additive overlay and a time readout are drawn on top. Init must run before Draw; t
 * drives the animation and t2 reaches the shaders as biisipos.
 */
using Apex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace cyvania {
    public static class brainskene {
        /// <summary>
        /// Scratch matrices reused for each object: world is set, then combined with the camera
        /// into the view and view-projection matrices passed to the effect.
        /// </summary>
        private static Matrix worldmatrix;
        private static Matrix worldviewprojmatrix;
        private static Matrix worldviewmatrix;
        private static Matrix projmatrix;
        private static Camera cam;
        private static Mesh brainiac;

        public static void Draw(double t, double t2) {
            Rendertarget rt = shared.rendertarget_v2b;
            Effect effect = shared.wobbleeffect;

            // The seed is reset at the start of every call, before any Rand.ranf draw below, so
            // the camera factors and neuron offsets start from the same seed each frame.
            Rand.seed = 1314316576;

            //SCENE

            rt.Set();
            Apexhelper.Graphics.Clear(Color.Black);

            Apexhelper.Graphics.RenderState.CullMode = CullMode.CullClockwiseFace;
            Apexhelper.Graphics.RenderState.AlphaBlendEnable = false;
            Apexhelper.Graphics.RenderState.DepthBufferEnable = true;
            Apexhelper.Graphics.RenderState.MultiSampleAntiAlias = false;

            //BRAIN

            int seed = (int)(t * 4);
            float camdist;

            // The camera distance switches every 0.25 of t: t = 0.1 gives 6.5, t = 0.3 gives 3.5,
            // t = 0.6 gives 6.5 again.
            if ((t % 0.5) < 0.25) camdist = 6.5f; else camdist = 3.5f;
            // seed is (int)(t*4), so each component's phase jumps every 0.25 of t (t = 1.3 gives
            // 5); the direction is then normalized and scaled by camdist, and the in-place updates
            // below compile only because Position is a field.
            cam.Position = new Vector3((float)Math.Sin(t * Rand.ranf() * 32 + seed + Math.Sin(t * Rand.ranf() * 16)), (float)Math.Sin(t * Rand.ranf() * 32 + seed + Math.Sin(t * Rand.ranf() * 16)), (float)Math.Cos(t * Rand.ranf() * 32 + seed + Math.Sin(t * Rand.ranf() * 16)));
            cam.Position.Normalize();
            cam.Position.X *= camdist;
            cam.Position.Y *= camdist;
            cam.Position.Z *= camdist;
            cam.Target = Vector3.Zero;
            new Vector3((float)(Math.Sin(t * Rand.ranf() * 8) * 1.5), (float)(Math.Sin(t * Rand.ranf() * 8) * 1.0), (float)(Math.Sin(t * Rand.ranf() * 8) * 1.5));

            cam.Fov = 40;
            cam.Znear = 0.1f;
            cam.Zfar = 12f;




            //skene

            effect.Parameters["nearplane"].SetValue(cam.Znear);
            // Near and far planes go to the shader as well as setting the camera projection.
            effect.Parameters["farplane"].SetValue(cam.Zfar);
            effect.Parameters["wobblepos"].SetValue((float)t * 16);
            effect.Parameters["wobblepow"].SetValue(0.5f);
            effect.Parameters["wobblepow2"].SetValue(1.0f);
            effect.Parameters["wobblefrq"].SetValue(20f);
            effect.Parameters["fish1"].SetValue(0.5f);
            effect.Parameters["fish2"].SetValue(0.15f);
            effect.Parameters["biisipos"].SetValue((float)t2);

            effect.CurrentTechnique = effect.Techniques["plaa"];
            worldmatrix = Matrix.CreateScale(new Vector3(1f, 1f, 1f));
            worldviewmatrix = worldmatrix * cam.Getviewmatrix();
            worldviewprojmatrix = worldmatrix * cam.Getviewprojmatrix();
            // Kept for the ripple ball, the only draw here that sets Proj.
            projmatrix = cam.Getprojectionmatrix();
            effect.Parameters["WorldViewProj"].SetValue(worldviewprojmatrix);
            effect.Parameters["WorldView"].SetValue(worldviewmatrix);
            effect.Parameters["hue"].SetValue(shared.hue_purple);
            brainiac.Draw(effect);

            //NEURONS

            for (int i = 0; i < 8; i++) {
                float sc2 = 0.666f;
                worldmatrix = Matrix.CreateScale(new Vector3(sc2, sc2, sc2));
                float ts = (float)t;
                float os = 7f;
                // Rotation angles depend on the index and t; the translation takes three more
                // Rand.ranf values per neuron, each multiplied by 7.
                worldmatrix = worldmatrix *
                    Matrix.CreateRotationY(i * 74.54f + ts) *
                    Matrix.CreateRotationX(i * 34.25f + ts) *
                    Matrix.CreateTranslation(Rand.ranf() * os, Rand.ranf() * os, Rand.ranf() * os);
                worldviewmatrix = worldmatrix * cam.Getviewmatrix();
                worldviewprojmatrix = worldmatrix * cam.Getviewprojmatrix();
                // Neurons wobble at half the brain's strength (0.25 and 0.5 against 0.5 and 1.0);
                // these values remain set for the ripple ball until it overrides them.
                effect.Parameters["wobblepow"].SetValue(0.25f);
                effect.Parameters["wobblepow2"].SetValue(0.5f);
                effect.Parameters["WorldViewProj"].SetValue(worldviewprojmatrix);
                effect.Parameters["WorldView"].SetValue(worldviewmatrix);
                effect.Parameters["hue"].SetValue(shared.hue_blue);
                neuronskene.neuronlow.Draw(effect);
            }

            //RIPPLEBALL
            worldmatrix = Matrix.CreateScale(new Vector3(8f, 8f, 8f));
            worldviewmatrix = worldmatrix * cam.Getviewmatrix();
            worldviewprojmatrix = worldmatrix * cam.Getviewprojmatrix();

            effect.Parameters["WorldViewProj"].SetValue(worldviewprojmatrix);
            effect.Parameters["WorldView"].SetValue(worldviewmatrix);
            effect.Parameters["Proj"].SetValue(projmatrix);
            effect.Parameters["hue"].SetValue(shared.hue_blue);

            effect.Parameters["wobblepow"].SetValue(0.05f);
            effect.Parameters["wobblepow2"].SetValue(0.05f);
            effect.Parameters["wobblefrq"].SetValue(40f);
            effect.CurrentTechnique = effect.Techniques["plaastab"];

            //kamera sisällä
            Apexhelper.Graphics.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            shared.rippleball.Draw(effect);

            //POST

            shared.semrgbaeffect.CurrentTechnique = shared.semrgbaeffect.Techniques["sem_hue_bri2"];

            // time swings between 2.5 and 3.5 with a period of 2 in t; t = 0.5 gives
            // sin(pi/2)*0.5+0.5+2.5 = 3.5.
            shared.semrgbaeffect.Parameters["time"].SetValue((float)(Math.Sin(t * Math.PI) * 0.5 + 0.5) + 2.5f);
            shared.semrgbaeffect.Parameters["bri"].SetValue(1.75f + shared.le_random);

            shared.semrgbaeffect.Parameters["plaa"].SetValue(shared.pattern);
            shared.semrgbaeffect.Parameters["dots_bri"].SetValue(1.00f);
            shared.semrgbaeffect.Parameters["dots_size"].SetValue(48f);
            shared.semrgbaeffect.Parameters["biisipos"].SetValue((float)t2);
            shared.semrgbaeffect.Parameters["raita"].SetValue(1);
            shared.semrgbaeffect.Parameters["biisidata"].SetValue(shared.biisidata);
            // 1/256 = 0.00390625 on each axis is passed as the step between biisidata samples.
            shared.semrgbaeffect.Parameters["biisidata_pixel"].SetValue(new Vector2(1f / 256, 1f / 256));


            // The glow values are set on shared just before postprocess_dof runs on rt.
            shared.glowminus = 0.2f;
            shared.glowmult = 2f;
            shared.postprocess_dof(rt, 0f, t);

            //kopa
            float br = 0.5f - (float)Math.Pow(t * 16 % 1.0, 2) * 0.25f;
            Color col = new Color((byte)(br * 255), (byte)(br * 255), (byte)(br * 255));
            shared.overlay.col = col;
            // The same pulsing grey is used additively for the overlay texture and the text, so
            // both flash together.
            shared.overlay.blendmode = SpriteBlendMode.Additive;
            shared.overlay.Show(shared.addleiska5);

            shared.neuropol.blend = SpriteBlendMode.Additive;
            shared.neuropol.color = col;
            // t is printed with four decimals, centred horizontally at 90% of the screen height,
            // at scale 0.2.
            shared.neuropol.Print(string.Format("{0:0.0000}", t), new Vector2(Apexhelper.Middle.X, Apexhelper.Resolution.Y * 0.90f), 0.2f, true);
        }

        /// <summary>
        /// Must run before Draw, since it loads the brain mesh and creates the camera that Draw
        /// moves.
        /// </summary>
        public static void Init() {
            brainiac = new Mesh("brainiac.bin");
            cam = new Camera(Vector3.Zero);
        }

        public static void Uninit() {
        }

    }
}
