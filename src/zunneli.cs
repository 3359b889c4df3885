/*
 * Renders one frame of a tunnel at time t: 32 tilted donut meshes slide along the Z axis toward a
 * camera that sways near the origin, with a large rotating ripple ball, all drawn with
 * shared.wobbleeffect into shared.rendertarget_v2. The frame then goes through depth-of-field
 * post-processing and an additive overlay with readouts of the camera position and time. Init must
 * run first. Rand.seed is reset every frame, so ring tilts and sway frequencies stay fixed, and
 * reordering any Rand call changes them.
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
    public static class zunneli
    {
        static Matrix worldmatrix, worldviewprojmatrix, worldviewmatrix, projmatrix;
        static Camera cam;
        static Mesh donitsi;
        
        public static void Draw(double t, double t2)
        {
            Rendertarget rendertarget = shared.rendertarget_v2;
            Effect wobbleeffect = shared.wobbleeffect;
            float dof, wobbleamp;
            // An integer phase that jumps twice per unit of t, making the camera sway cut
            // abruptly.
            int g = (int)(t*2);
            
            // The blur amount is 1 at t = 0, 0.125 at t = 0.25, and 0 from t = 0.5 on. It also
            // drives the dot parameters below.
            if (t < 0.5) dof = (float)Math.Pow((0.5-t)*2, 3); else dof = 0;
            // Varies between 0 and 0.25, one cycle per unit of t, and widens the camera sway.
            wobbleamp = (float)(Math.Sin(t*Math.PI*2)+1)*0.125f;

            Rand.seed = 1337020048;
            
            rendertarget.Set();
            Apexhelper.Graphics.Clear(Color.Red);

            Apexhelper.Graphics.RenderState.CullMode = CullMode.CullClockwiseFace;
            Apexhelper.Graphics.RenderState.AlphaBlendEnable = false;
            Apexhelper.Graphics.RenderState.DepthBufferEnable = true;
            Apexhelper.Graphics.RenderState.MultiSampleAntiAlias = false;

            // The sway stays within 0.15 + wobbleamp (at most 0.4) of the axis, with Z fixed just
            // behind the origin.
            cam.Position = new Vector3((float)(Math.Sin(t*Rand.ranf()*32+g)*(0.15+wobbleamp)),
                (float)(Math.Sin(t*Rand.ranf()*32+g)*(0.15+wobbleamp)),
                -0.1f);
            // Aiming at 0.85 of the offset in the z = 0 plane keeps the view roughly along +Z.
            cam.Target = new Vector3(cam.Position.X*0.85f, cam.Position.Y*0.85f, 0f);
            float foval;
            // FOV pulses four times per unit of t, with a depth that grows as (t/8)^1.5. At t = 8
            // it swings between 50 and 80 degrees; at t = 2 it reaches only 53.75.
            foval = (float)Math.Pow(t/8, 1.5);
            cam.Fov = 50+(float)(Math.Sin(t*Math.PI*8)*0.5+0.5)*foval*30;
            cam.Znear = 0.1f;
            cam.Zfar = 20;

            wobbleeffect.Parameters["nearplane"].SetValue(cam.Znear);
            wobbleeffect.Parameters["farplane"].SetValue(cam.Zfar);
            wobbleeffect.Parameters["wobblepos"].SetValue((float)t*16);
            wobbleeffect.Parameters["wobblepow"].SetValue(0.0125f);
            wobbleeffect.Parameters["wobblepow2"].SetValue(0.1f);
            wobbleeffect.Parameters["wobblefrq"].SetValue(80f);
            wobbleeffect.Parameters["fish1"].SetValue(0.5f);
            wobbleeffect.Parameters["fish2"].SetValue(0.125f);
            wobbleeffect.Parameters["biisipos"].SetValue((float)t2);
            wobbleeffect.CurrentTechnique = wobbleeffect.Techniques["vaisto"];

            // ranv draws six values, and the ring rotations below come from the sequence after
            // them.
            Vector3 ffv = Rand.ranv();
            
            // Stays near zero until t approaches 4, then surges: t = 3 gives about 0.003 and t = 4
            // gives 32. It pushes the rings forward and brightens the image.
            float toffset = (float)Math.Pow(t*0.25, 32)*32;
            
            for(int times = 0; times < 1; times++)
            {
                for(int i = 0; i < 32; i++)
                {
                    float dist, cali;
                    // Ring slots sit 0.5 apart, move 64 units per unit of t toward the camera and
                    // wrap every 16. At t = 0, ring 0 sits at 15 and ring 31 at -0.5.
                    dist = (float)(15-(i*0.5+t*64+toffset)%16);
                    // Near rings draw larger: dist 15 gives cali 0.25 (scale 0.5), and dist 0
                    // gives 1 (scale 2).
                    cali = (float)Math.Pow((16-dist)/16, 0.5);
                
                    worldmatrix = Matrix.CreateScale(new Vector3(2f*cali,2f*cali,2f*cali));
                    // Each slot keeps its tilt as it wraps, because the seed and call order are
                    // the same every frame. The X and Y tilts stay within about ±0.5 radian.
                    worldmatrix *= Matrix.CreateRotationX(Rand.ranf()) *
                        Matrix.CreateRotationY(Rand.ranf()) *
                        Matrix.CreateRotationZ(Rand.ranf()*45)*
                        Matrix.CreateTranslation(0, 0, dist);
                    worldviewmatrix = worldmatrix * cam.Getviewmatrix();
                    worldviewprojmatrix = worldmatrix * cam.Getviewprojmatrix();
                    projmatrix = cam.Getprojectionmatrix();
                    
                    wobbleeffect.Parameters["WorldViewProj"].SetValue(worldviewprojmatrix);
                    wobbleeffect.Parameters["WorldView"].SetValue(worldviewmatrix);
                    wobbleeffect.Parameters["hue"].SetValue(shared.hue_red);

                    donitsi.Draw(wobbleeffect);
                }
            }

            // The ripple ball is scaled by 12 about the origin and spins with t. Proj gets the
            // last ring's projection matrix.
            worldmatrix = Matrix.CreateScale(new Vector3(12f,12f,12f))*
            Matrix.CreateRotationX((float)t*Rand.ranf())*
            Matrix.CreateRotationY((float)t*Rand.ranf());
            worldviewmatrix = worldmatrix * cam.Getviewmatrix();
            worldviewprojmatrix = worldmatrix * cam.Getviewprojmatrix();
            wobbleeffect.Parameters["WorldViewProj"].SetValue(worldviewprojmatrix);
            wobbleeffect.Parameters["WorldView"].SetValue(worldviewmatrix);
            wobbleeffect.Parameters["Proj"].SetValue(projmatrix);
            wobbleeffect.Parameters["hue"].SetValue(shared.hue_cyan);
            wobbleeffect.Parameters["wobblepow"].SetValue(0.1f);
            wobbleeffect.Parameters["wobblepow2"].SetValue(0.1f);
            wobbleeffect.Parameters["wobblefrq"].SetValue(60f);
            wobbleeffect.CurrentTechnique = wobbleeffect.Techniques["plaa"];
            Apexhelper.Graphics.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
            shared.rippleball.Draw(wobbleeffect);
            
            shared.semrgbaeffect.CurrentTechnique = shared.semrgbaeffect.Techniques["sem_hue"];
            // toffset*0.1 adds 3.2 to the brightness at t = 4, and more after that.
            shared.semrgbaeffect.Parameters["bri"].SetValue(1.2f+shared.le_random+toffset*0.1f);
            shared.semrgbaeffect.Parameters["plaa"].SetValue(shared.pattern);
            shared.semrgbaeffect.Parameters["dots_bri"].SetValue(1f+dof);
            // dof shrinks the dots to size 1 and raises their brightness to 2 at t = 0; by t = 0.5
            // they are back at 42 and 1.
            shared.semrgbaeffect.Parameters["dots_size"].SetValue(42f-dof*41f);
            shared.glowminus = 0.2f;
            shared.glowmult = 2f;
            
            shared.postprocess_dof(rendertarget, dof, t);

            // The same 0.4..0.2 sawtooth as piikkiskene. fade dims only the text colour, so t =
            // 0.25 gives 0.4*0.5*255 = 51.
            float br = 0.4f-(float)Math.Pow((t*16)%1,2)*0.2f;
            float fade = (float)Apexhelper.clamp(t*2, 0,1);
            Color cl = new Color((byte)(br*fade*255),(byte)(br*fade*255),(byte)(br*fade*255));
            float raja1 = (float)Apexhelper.clamp(t*2,0,1);
            float raja2 = 0f;

            shared.leiskafx.Parameters["raja1"].SetValue(raja1);
            shared.leiskafx.Parameters["raja2"].SetValue(raja2);
            shared.leiskafx.Parameters["br"].SetValue(br);

            shared.overlay.col = Color.White;
            shared.overlay.blendmode = SpriteBlendMode.Additive;
            shared.overlay.Show(shared.addleiska3, shared.leiskafx);

            shared.neuropol.blend = SpriteBlendMode.Additive;
            shared.neuropol.color = cl;
            // Apexhelper.Campos was last written by cam's getters this frame, so these lines show
            // the camera's X and Y; the third shows t*16.
            shared.neuropol.Print(String.Format("{0:0.000}", Apexhelper.Campos.X),
                new Vector2(0.125f*Apexhelper.Resolution.X, Apexhelper.Resolution.Y*0.835f), 0.125f, false);
            shared.neuropol.Print(String.Format("{0:0.000}",Apexhelper.Campos.Y),
                new Vector2(0.125f*Apexhelper.Resolution.X, Apexhelper.Resolution.Y*0.855f), 0.125f, false);
            shared.neuropol.Print(String.Format("{0:0.000}",(float)(t*16)),
                new Vector2(0.125f*Apexhelper.Resolution.X, Apexhelper.Resolution.Y*0.875f), 0.125f, false);

            // Puts the shared font back to alpha blending and white after the additive readouts.
            shared.neuropol.blend = SpriteBlendMode.AlphaBlend;
            shared.neuropol.color = Color.White;
        }

        public static void Init()
        {
            cam = new Camera(Vector3.Zero);
            donitsi = new Mesh("donitsi.bin");
        }

        public static void Uninit()
        {
        }
    }
}
