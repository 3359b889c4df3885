/*
 * Renders one frame of a scene at time t: 128 antenna meshes scattered around a jittering camera,
 * plus a large noise ball, all drawn with shared.wobbleeffect into shared.rendertarget_v2b. The
 * frame is then post-processed and overlaid with an additive frame and a running clock. Init must
 * run before Draw. Each frame resets Rand.seed, so every random draw repeats and only t animates
 * the scene; the order of Rand calls therefore fixes the layout. For t below zero the frame goes
 * through the cross effect with rendertarget_v2, and the close flag gives a slower, tighter
 * variant.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Apex;

namespace cyvania
{
    public static class piikkiskene
    {
        static Matrix worldmatrix, worldviewprojmatrix, worldviewmatrix, projmatrix;
        static Camera cam;
        static Mesh antenna;
        static Mesh noiseball;
        
        public static void Draw(double t, double t2, bool close)
        {
            Rendertarget rendertarget = shared.rendertarget_v2b;
            Effect wobbleeffect = shared.wobbleeffect;
            // The cast truncates toward zero. This integer phase offset jumps four times per unit
            // of t, so the camera path cuts abruptly; close forces it to 0.
            int g = (int)(t*4);
            float ampa, al_comp;
            bool purpleloop;

            double timemult = 1.0;

            // Stays at 1 until t reaches 8.5, then falls linearly to 0 at 9.5.
            float blackfade = 1.0f - (float)Apexhelper.clamp(t-8.5, 0, 1);
            // A sharp pulse sixteen times per unit of t. It is 1 when t is a multiple of 1/16, and
            // t = 1/32 gives cos = -1 and so 0. It briefly strengthens fish1 and fish2.
            float wobblebam = (float)Math.Pow(Math.Cos(t*Math.PI*32)*0.5+0.5, 32);
            if(close) wobblebam = 0;
            if(t < 0) wobblebam = 0;

            // C#'s % keeps the sign of t, so negative t never sets purpleloop; from t = 8.0 on it
            // stays false.
            if (t%1 >= 0.5 && t < 8.0) purpleloop = true;
            else purpleloop = false;

            // close shrinks the antenna cloud (ampa 3 instead of 10), widens the camera sway,
            // removes the phase jumps and halves the sway speed.
            if (close)
            {
                ampa = 3;
                al_comp = 3.5f;
                g = 0;
                timemult = 0.5;
            }
            else
            {
                ampa = 10;
                al_comp = 2;
            }

            Rand.seed = 28896;
            
            rendertarget.Set();
            Apexhelper.Graphics.Clear(Color.Red);

            Apexhelper.Graphics.RenderState.CullMode = CullMode.CullClockwiseFace;
            Apexhelper.Graphics.RenderState.AlphaBlendEnable = false;
            Apexhelper.Graphics.RenderState.DepthBufferEnable = true;
            Apexhelper.Graphics.RenderState.MultiSampleAntiAlias = false;

            // Each axis uses two fixed random frequencies: a fast one of up to 24 per unit of t,
            // scaled by timemult, modulated by a slower sine. g is added to the phase, and al_comp
            // sets the amplitude.
            cam.Position = new Vector3(
                (float)(Math.Sin(t*Rand.ranf()*24*timemult+g+Math.Sin(t*Rand.ranf()*12*timemult))*al_comp),
                (float)(Math.Sin(t*Rand.ranf()*24*timemult+g+Math.Sin(t*Rand.ranf()*12*timemult))*al_comp),
                (float)(Math.Sin(t*Rand.ranf()*24*timemult+g+Math.Sin(t*Rand.ranf()*12*timemult))*al_comp));
            // The target sways more slowly, at 0.35 of the position's amplitude.
            cam.Target = new Vector3(
                (float)(Math.Sin(t*Rand.ranf()*4*timemult+g)*al_comp*0.35f),
                (float)(Math.Sin(t*Rand.ranf()*4*timemult+g)*al_comp*0.35f),
                (float)(Math.Sin(t*Rand.ranf()*4*timemult+g)*al_comp*0.35f));
            
            cam.Fov = 90;
            cam.Znear = 0.1f;
            cam.Zfar = 20;

            wobbleeffect.Parameters["nearplane"].SetValue(cam.Znear);
            wobbleeffect.Parameters["farplane"].SetValue(cam.Zfar);
            wobbleeffect.Parameters["wobblepos"].SetValue((float)t*16);
            wobbleeffect.Parameters["wobblepow"].SetValue(0.25f);
            wobbleeffect.Parameters["wobblepow2"].SetValue(0.125f);
            wobbleeffect.Parameters["wobblefrq"].SetValue(10f);
            wobbleeffect.Parameters["fish1"].SetValue(1.0f-wobblebam*0.25f);
            wobbleeffect.Parameters["fish2"].SetValue(0.01f+wobblebam*0.125f);
            wobbleeffect.Parameters["biisipos"].SetValue((float)t2);
            wobbleeffect.CurrentTechnique = wobbleeffect.Techniques["plaa_leaddrum"];

            for (int i = 0; i < 128; i++)
            {
                float r = 1f;
                // ranf spans about -0.5..0.5, so the antennas fill a cube of side ampa centred on
                // the origin. Each one keeps its place between frames.
                Vector3 repos = new Vector3(Rand.ranf()*ampa, Rand.ranf()*ampa, Rand.ranf()*ampa);
                float distance = Vector3.Distance(repos, cam.Position);
                Vector3 suunta = Vector3.Subtract(repos, cam.Position);

                // Pushes antennas within 2 units of the eye outward along the eye-to-antenna line.
                // At distance 1 the factor is 0.5^1.5*2, about 0.71, which gives a new distance of
                // about 1.71.
                if (distance < 2)
                    repos = repos+(float)(Math.Pow((2-distance)*0.5,1.5)*2)*suunta;
                
                worldmatrix = Matrix.CreateScale(new Vector3(0.5f*r,0.5f*r,0.5f*r));
                // CreateRotation takes radians, so ranf*90 gives a fixed random angle, and t*ranf
                // adds a slow spin.
                worldmatrix *= Matrix.CreateRotationX(Rand.ranf()*90+(float)(t*Rand.ranf())) *
                    Matrix.CreateRotationY(Rand.ranf()*90+(float)(t*Rand.ranf())) *
                    Matrix.CreateRotationZ(Rand.ranf()*90+(float)(t*Rand.ranf())) *
                        Matrix.CreateTranslation(repos);
                


                worldviewmatrix = worldmatrix * cam.Getviewmatrix();
                worldviewprojmatrix = worldmatrix * cam.Getviewprojmatrix();
                // The projection matrix from the last iteration is later passed as Proj.
                projmatrix = cam.Getprojectionmatrix();
                    
                wobbleeffect.Parameters["WorldViewProj"].SetValue(worldviewprojmatrix);
                wobbleeffect.Parameters["WorldView"].SetValue(worldviewmatrix);
                if(purpleloop) wobbleeffect.Parameters["hue"].SetValue(shared.hue_purple);
                else wobbleeffect.Parameters["hue"].SetValue(shared.hue_cyan);
                
                antenna.Draw(wobbleeffect);
            }

            // The noise ball is scaled by 12 about the origin and rotates with t. It gets its own
            // hue, wobble settings and the plaa technique.
            worldmatrix = Matrix.CreateScale(new Vector3(12f,12f,12f))*
                Matrix.CreateRotationX((float)t*Rand.ranf()*4)*
                Matrix.CreateRotationY((float)t*Rand.ranf()*4);
            worldviewmatrix = worldmatrix * cam.Getviewmatrix();
            worldviewprojmatrix = worldmatrix * cam.Getviewprojmatrix();
            wobbleeffect.Parameters["WorldViewProj"].SetValue(worldviewprojmatrix);
            wobbleeffect.Parameters["WorldView"].SetValue(worldviewmatrix);
            wobbleeffect.Parameters["Proj"].SetValue(projmatrix);
            wobbleeffect.Parameters["hue"].SetValue(shared.hue_blue);
            wobbleeffect.Parameters["wobblepow"].SetValue(0.25f);
            wobbleeffect.Parameters["wobblepow2"].SetValue(0.1f);
            wobbleeffect.Parameters["wobblefrq"].SetValue(60f);
            wobbleeffect.CurrentTechnique = wobbleeffect.Techniques["plaa"];
            // Reverses culling so this mesh's faces of the opposite winding are drawn.
            Apexhelper.Graphics.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            noiseball.Draw(wobbleeffect);

            // Before t reaches 0, cross takes rendertarget_v2's texture (the target zunneli draws
            // into) as sourke2, and rendertarget_v2b is shown through it into rendertarget_v2c.
            // fade runs from 0 at t = -0.5 to 0.5 at t = 0.
            if (t < 0)
            {
                rendertarget.Get();
                shared.rendertarget_v2c.Set();
                shared.cross.Parameters["fade"].SetValue((float)(t+0.5));
                shared.cross.Parameters["sourke2"].SetValue(shared.rendertarget_v2.rttex);
                shared.rendertarget_v2b.leiska.blendmode = SpriteBlendMode.None;
                shared.rendertarget_v2b.Show(shared.cross);
            }

            if(purpleloop) shared.semrgbaeffect.CurrentTechnique = shared.semrgbaeffect.Techniques["sem_hue_bri"];
            else shared.semrgbaeffect.CurrentTechnique = shared.semrgbaeffect.Techniques["sem_hue"];
            // bri follows blackfade, so the scene darkens over t 8.5..9.5; le_random is added on
            // top.
            shared.semrgbaeffect.Parameters["bri"].SetValue(0.85f*blackfade+shared.le_random);
            shared.semrgbaeffect.Parameters["plaa"].SetValue(shared.pattern);
            shared.semrgbaeffect.Parameters["dots_bri"].SetValue(1f);
            shared.semrgbaeffect.Parameters["dots_size"].SetValue(42f);
            shared.glowminus = 0.1f;
            shared.glowmult = 2.5f;

            // Uses the rendertarget_v2c output while t < 0, and the scene's own target otherwise.
            shared.postprocess_dof(t < 0 ? shared.rendertarget_v2c : rendertarget, 0, t);

            if (t >= 0)
            {
                // A sawtooth from 0.4 down to 0.2 every 1/16 of t. Halfway through a step
                // (fractional part of t*16 at 0.5) it gives 0.35.
                float br = 0.4f-(float)Math.Pow((t*16)%1,2)*0.2f;
                // raja1 ramps from 0 to 1 over t 0..0.5, and raja2 over t 8.5..9.
                float raja1 = (float)Apexhelper.clamp(t*2, 0,1);
                float raja2 = (float)Apexhelper.clamp((t-8.5)*2,0,1);
                Color cl = new Color((byte)(br*255),(byte)(br*255),(byte)(br*255));

                shared.leiskafx.Parameters["raja1"].SetValue(raja1);
                shared.leiskafx.Parameters["raja2"].SetValue(raja2);
                shared.leiskafx.Parameters["br"].SetValue(br);

                shared.overlay.col = Color.White;
                shared.overlay.blendmode = SpriteBlendMode.Additive;
                shared.overlay.Show(shared.addleiska6, shared.leiskafx);

                // Prints t with four decimals near the lower left while t is between 0.5 and 8.5.
                // neuropol's additive blend and grey colour are still set after this call.
                if (t >= 0.5 && t < 8.5)
                {
                    shared.neuropol.blend = SpriteBlendMode.Additive;
                    shared.neuropol.color = cl;
                    shared.neuropol.Print(String.Format("{0:0.0000}",t),
                        new Vector2(0.075f*Apexhelper.Resolution.X, 0.875f*Apexhelper.Resolution.Y), 0.15f, false);
                }
            }
        }

        /// <summary>
        /// Must run before Draw, which uses cam, antenna and noiseball.
        /// </summary>
        public static void Init()
        {
            cam = new Camera(Vector3.Zero);
            antenna = new Mesh("antenna.bin");
            noiseball = new Mesh("noiseball.bin");
        }

        public static void Uninit()
        {
        }
    }
}
