/*
 * Renders the spike-ball scene into rendertarget_v2b and post-processes it to the screen. Init
 * must run first to load the spike mesh and the camera. Each Draw resets Rand.seed and places a
 * jumping camera. It draws 20 spikes around the origin, a large ball and, from t 4, four nested
 * kikkare shells. For negative t it crossfades with rendertarget_v2, then runs the depth-of-field
 * pass and adds an overlay and a timer readout. t is the scene's local time and t2 the song
 * position.
 */
using System;
using Apex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace cyvania
{
	public static class piikkipalloefu
	{
		static Matrix worldmatrix;
		static Matrix worldviewprojmatrix;
		static Matrix worldviewmatrix;
		static Matrix projmatrix;

		static Camera cam;

		static Mesh pikkupiikki;

		static public void Draw(double t,double t2)
		{
			Rendertarget rt = shared.rendertarget_v2b;
			Effect szeffect = shared.wobbleeffect;

			// Squared ramp from 0 to 1 over t 7.5..8; t=7.75 gives 0.25. It drives the final zoom,
			// field of view, fisheye and dot settings.
			float ease = (float)Math.Pow(Apexhelper.clamp((t-7.5)*2,0,1),2);

            // Reset every frame, so the Rand.ranf draws below start from the same seed each frame.
            // Their order (three for the camera, six per spike) decides which value each use gets.
            Rand.seed = 518109952;
			rt.Set();
			Apexhelper.Graphics.Clear(Color.Black);
			Apexhelper.Graphics.RenderState.CullMode = CullMode.CullClockwiseFace;
			Apexhelper.Graphics.RenderState.AlphaBlendEnable = false;
			Apexhelper.Graphics.RenderState.DepthBufferEnable = true;
			Apexhelper.Graphics.RenderState.MultiSampleAntiAlias = false;

            // Steps every half unit (t=1.3 gives 3), moving the camera onto a new path at each
            // step. After 7.5 it is held fixed.
            int seed = (int)((t+0.25) * 2);
			
			float ct;

			// Before 7.5, ct alternates between 4.5 and 3.5 in step with seed. After that the
			// camera closes in from 4 to 0.05 as ease reaches 1.
			if (t >= 7.5)
				ct = 4f - ease * 3.95f;
			else
				if ((t + 0.25)%1 < 0.5)
					ct = 4.5f;
				else
					ct = 3.5f;

            if (t > 7.5) seed = 9168;

			cam.Position = new Vector3((float)(Math.Sin(t * Rand.ranf() * 8 + seed) * ct), (float)(Math.Sin(t*Rand.ranf()*8+seed)*ct), (float)(Math.Cos(t * Rand.ranf() * 8 + seed) * ct));
			cam.Target = Vector3.Zero;
			cam.Fov=40 + ease*50.0f;
			cam.Znear=0.1f;
			cam.Zfar=18;
			
			szeffect.Parameters["nearplane"].SetValue(cam.Znear);
			szeffect.Parameters["farplane"].SetValue(cam.Zfar);

			szeffect.Parameters["wobblepos"].SetValue((float) t*16f);
			szeffect.Parameters["wobblepow"].SetValue(0.5f);
			szeffect.Parameters["wobblepow2"].SetValue(1.0f);
			szeffect.Parameters["wobblefrq"].SetValue(20f);
			szeffect.Parameters["fish1"].SetValue(0.50f);
            szeffect.Parameters["fish2"].SetValue(0.15f + ease);
			szeffect.Parameters["biisipos"].SetValue((float)t2);

			szeffect.CurrentTechnique = szeffect.Techniques["plaa"];
					
			for(int i=0;i<20;i++)
			{
                float scale = 0.666f;

				// The cosine part pulses between 0.3 and 0.9 and is scaled by a smth factor of
				// t-2. pall sets each spike's distance from the origin.
				float amp=(float) ((Math.Cos(t*Math.PI*3.25)+2)*0.3*(Apexhelper.smth((t-2)*0.25) + 0.25));

				float pall=(float) ((Math.Sin(t*Math.PI*1+i*2.728904)*0.25+2.5)*amp);
				Vector3 ppos= new Vector3((float)Math.Sin(t * Rand.ranf() * 2 + i * Rand.ranf() * 4f), (float)Math.Sin(t * Rand.ranf() * 2 + i * Rand.ranf() * 4f), (float)Math.Sin(t * Rand.ranf() * 2 + i * Rand.ranf() * 4f));
				ppos.Normalize();
				
				ppos.X*=pall;
				ppos.Y*=pall;
				ppos.Z*=pall;

				// XNA multiplies row vectors, so scale applies first, then the two rotations, then
				// the move to ppos.
				worldmatrix=Matrix.CreateScale(new Vector3(scale,scale,scale));
				worldmatrix*=Matrix.CreateRotationY(i*74.54f+(float)(t*4.9421));
				worldmatrix*=Matrix.CreateRotationX(i*34.25f+(float)(t*5.4192));
				worldmatrix*=Matrix.CreateTranslation(ppos);
				
				worldviewmatrix=worldmatrix*cam.Getviewmatrix();
				worldviewprojmatrix=worldmatrix*cam.Getviewprojmatrix();
				projmatrix=cam.Getprojectionmatrix();
				
				szeffect.Parameters["WorldViewProj"].SetValue(worldviewprojmatrix);
				szeffect.Parameters["WorldView"].SetValue(worldviewmatrix);
				szeffect.Parameters["hue"].SetValue(shared.hue_blue);
				
				pikkupiikki.Draw(szeffect);
			}
		
			// The ball uses plaastab with weaker, faster wobble. Culling is flipped for it and set
			// back before the shells.
			worldmatrix=Matrix.CreateScale(new Vector3(8f,8f,8f));
			
			worldviewmatrix=worldmatrix*cam.Getviewmatrix();
			worldviewprojmatrix=worldmatrix*cam.Getviewprojmatrix();
			
			szeffect.Parameters["WorldViewProj"].SetValue(worldviewprojmatrix);
			szeffect.Parameters["WorldView"].SetValue(worldviewmatrix);
			szeffect.Parameters["Proj"].SetValue(projmatrix);
			szeffect.Parameters["hue"].SetValue(shared.hue_blue-0.1f);
			szeffect.Parameters["wobblepow"].SetValue(0.05f);
			szeffect.Parameters["wobblepow2"].SetValue(0.05f);
			szeffect.Parameters["wobblefrq"].SetValue(40f);
			szeffect.CurrentTechnique=szeffect.Techniques["plaastab"];
			
			Apexhelper.Graphics.RenderState.CullMode=CullMode.CullCounterClockwiseFace;

			// Negative t, when Demo starts this scene half a unit early, selects rippleballow.
			if (t<0)
				shared.rippleballow.Draw(szeffect);
			else
				shared.rippleball.Draw(szeffect);
			
			szeffect.Parameters["wobblepow"].SetValue(0.05f);
			szeffect.Parameters["wobblepow2"].SetValue(0.05f);
			szeffect.Parameters["wobblefrq"].SetValue(80f);

			if (t>=4)
			{
				Apexhelper.Graphics.RenderState.CullMode = CullMode.CullClockwiseFace;

				for (int i = 0; i < 4; i++)
				{
					float amp = (float)(Math.Cos(t * Math.PI * 3.25) + 2);
					// Shell i is scaled by 0.1*(i+1)*amp, where amp is between 1 and 3, so the
					// four shells nest.
					worldmatrix = Matrix.CreateScale(new Vector3(0.1f*(i+1)*amp,0.1f*(i+1)*amp, 0.1f * (i + 1) * amp));
					worldmatrix *= Matrix.CreateRotationY(i * 74.54f + (float)(t * 8.9421));
					worldmatrix *= Matrix.CreateRotationX(i * 34.25f + (float)(t * 9.4192));

					worldviewmatrix = worldmatrix * cam.Getviewmatrix();
					worldviewprojmatrix = worldmatrix * cam.Getviewprojmatrix();
					projmatrix = cam.Getprojectionmatrix();

					szeffect.Parameters["WorldViewProj"].SetValue(worldviewprojmatrix);
					szeffect.Parameters["WorldView"].SetValue(worldviewmatrix);
					szeffect.Parameters["hue"].SetValue(shared.hue_red);

					shared.kikkare.Draw(szeffect);
				}
			}

			if (t<0)
			{
				rt.Get();
				shared.rendertarget_v2c.Set();
				// fade runs from 0 at t=-0.5 to 0.75 at t=0. rendertarget_v2 is blended with this
				// frame into rendertarget_v2c, which replaces rt as the depth-of-field source.
				shared.cross.Parameters["fade"].SetValue((float)(t+0.5)*1.5f);
                shared.cross.Parameters["sourke2"].SetValue(shared.rendertarget_v2.rttex);
				shared.rendertarget_v2b.leiska.blendmode=SpriteBlendMode.None;
				shared.rendertarget_v2b.Show(shared.cross);
			}


			shared.semrgbaeffect.CurrentTechnique=shared.semrgbaeffect.Techniques["sem_hue_bri2"];
			// time oscillates between 2.5 and 3.5. As ease rises, dots_size shrinks from 38 to 1
			// and dots_bri grows from 1 to 3.
			shared.semrgbaeffect.Parameters["time"].SetValue((float)(System.Math.Sin(t*Math.PI)*0.5 + 0.5) + 2.5f );
			shared.semrgbaeffect.Parameters["bri"].SetValue(1.5f + shared.le_random);
			shared.semrgbaeffect.Parameters["plaa"].SetValue(shared.pattern);
			shared.semrgbaeffect.Parameters["dots_bri"].SetValue(1 + ease*2f);
			shared.semrgbaeffect.Parameters["dots_size"].SetValue(38 - ease*37f);
			shared.semrgbaeffect.Parameters["raita"].SetValue(2);
			shared.semrgbaeffect.Parameters["biisipos"].SetValue((float)t2);
			shared.semrgbaeffect.Parameters["biisidata"].SetValue(shared.biisidata);
			shared.semrgbaeffect.Parameters["biisidata_pixel"].SetValue(new Vector2(1.0f/256.0f, 1.0f / 256.0f));
			

			
			shared.glowminus=0.2f;
			shared.glowmult=2.0f;

			
			shared.postprocess_dof(t<0 ? shared.rendertarget_v2c : rt, 0.0f,t);

			if (t >= 0.25)
			{
				// br pulses sixteen times per unit, from 0.4 down toward 0.2. f1 opens the overlay
				// over t 0.25..1.25 and f2 over t 7..7.5.
				float br = 0.4f - (float)Math.Pow(t * 16 % 1,2)*0.2f;
				Color cl = new Color((byte)(br * 255), (byte)(br * 255), (byte)(br * 255));

				float f1 = (float)Apexhelper.clamp(t - 0.25, 0, 1);
				float f2 =(float) Apexhelper.clamp((t - 7.000)*2, 0, 1);

				shared.leiskafx.Parameters["raja1"].SetValue(f1);
				shared.leiskafx.Parameters["raja2"].SetValue(f2);
				shared.leiskafx.Parameters["br"].SetValue(br);
				shared.overlay.col = Color.White;
				shared.overlay.blendmode = SpriteBlendMode.Additive;
				shared.overlay.Show(shared.addleiska1, shared.leiskafx);

				if (t >= 0.5 && t < 7.25)
				{
					shared.neuropol.blend = SpriteBlendMode.Additive;
					shared.neuropol.color = cl;
					shared.neuropol.Print(String.Format("{0:0.0000}",t), new Vector2(0.742f * Apexhelper.Resolution.X, 0.472f * Apexhelper.Resolution.Y), 0.125f, false);
				}
			}
		}

		/// <summary>
		/// Must run before Draw, which uses pikkupiikki and cam.
		/// </summary>
		static public void Init()
		{			
            pikkupiikki = new Mesh("pikkupiikki2.bin");

			cam = new Camera(Vector3.Zero);
		}

		static public void Uninit()
		{
		}

	}
}
