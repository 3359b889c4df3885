/*
 * Renders two timed scenes: Draw and Draw2 take scene time t, and t2, which is sent to shaders as
 * biisipos. Each one assigns a fixed Apex.Rand seed before its ranf calls, then builds a camera
 * path from them. It renders twelve rotated copies of a neuron mesh and a large rippleball into
 * shared.rendertarget_v2 with shared.wobbleeffect. It then sets shared glow values and runs the
 * post-process, or calls rt.Get(), before drawing overlays and text. Init must run first, after
 * Apexhelper.Graphics exists, because it loads the meshes and creates the camera that both Draw
 * methods use.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace cyvania
{
	public static class neuronskene
	{
		public static void Draw(double t, double t2)
		{
			float sc = 0.5f;
			Apex.Rendertarget rt = shared.rendertarget_v2;
			Effect eff = shared.wobbleeffect;
			
			// The seed is assigned before the first ranf call, so the six camera draws below
			// always start from the same seed. Reordering those calls changes the camera path.
			Apex.Rand.seed = 709838928;
			
			rt.Set();
			
			Apex.Apexhelper.Graphics.Clear(Color.Black);
			Apex.Apexhelper.Graphics.RenderState.CullMode = CullMode.CullClockwiseFace;
			Apex.Apexhelper.Graphics.RenderState.AlphaBlendEnable = false;
			Apex.Apexhelper.Graphics.RenderState.DepthBufferEnable = true;
			Apex.Apexhelper.Graphics.RenderState.MultiSampleAntiAlias = false;
			
			// Between 4.25 and 11.5, seed steps four times per time unit, so the camera phase
			// jumps each quarter: t=5.3 gives 21. Outside that range it is 0.
			int seed;
				if (t < 4.25) seed = 0;
				else
				if (t < 11.5) seed = (int)(t*4.0);
				else seed = 0;
			
			// camscale grows slightly faster than t (t=1 gives 1), speeding the camera up over
			// time.
			double camscale = Math.Pow(t, 1.1);
			
			cam.Position = new Vector3(
				(float)(Math.Sin(camscale*Apex.Rand.ranf()*2+seed)*3),
				(float)(Math.Sin(camscale*Apex.Rand.ranf()*2+seed)*2.5),
				(float)(Math.Cos(camscale*Apex.Rand.ranf()*2+seed)*4)
			);
			cam.Target = new Vector3(
				(float)(Math.Sin(camscale*Apex.Rand.ranf()*2+seed)*1.5),
				(float)(Math.Sin(camscale*Apex.Rand.ranf()*2+seed)*1.0),
				(float)(Math.Sin(camscale*Apex.Rand.ranf()*2+seed)*1.5)
			);
			
			// The sine term swings camdist ±1 once per time unit around 2 plus twice the smth
			// value of 14−t.
			float camdist = 
					2.0f + (float)Apex.Apexhelper.smth(14.0-t)*2.0f + (float)Math.Sin(t*Math.PI*2.0);
			
			
			// Normalising and then scaling puts the camera exactly camdist from the origin, so the
			// amplitudes above only shape its direction.
			cam.Position.Normalize();
			cam.Position.X *= camdist;
			cam.Position.Y *= camdist;
			cam.Position.Z *= camdist;
			
			// From 4.25 to 12, the FOV kicks to +30 at each quarter beat and decays by a
			// square-root curve. t=5.0 gives 30, and t=5.125 gives (1−√0.5)·30 ≈ 8.8.
			float fovmod;
			if (t < 4.25) fovmod = 0.0f; else
			if (t < 12.0) fovmod = (float)(1.0-Math.Pow(t*4.0%1.0, 0.5))*30.0f; else
			fovmod = (float)(1.0-Math.Pow(t*8.0%1.0, 0.5))*30.0f;
			
			if (t >= 12.0)
			{
				fovmod = 0.0f;
			}
			
			
			cam.Fov = 60.0f+fovmod;
			cam.Znear = 0.1f;
			cam.Zfar = 14.0f;

			// The shared effect parameters are set once here; the loop only changes the matrices
			// and hue for each copy.
			eff.CurrentTechnique = eff.Techniques["plaa"];
			eff.Parameters["nearplane"].SetValue(cam.Znear);
			eff.Parameters["farplane"].SetValue(cam.Zfar);
			eff.Parameters["wobblepos"].SetValue((float)t*16.0f);
			
			eff.Parameters["wobblepow"].SetValue(0.5f);
			eff.Parameters["wobblepow2"].SetValue(0.5f);
			eff.Parameters["wobblefrq"].SetValue(30.0f);
			eff.Parameters["fish1"].SetValue(1.0f);
			eff.Parameters["fish2"].SetValue(0.1f);
			
			
			eff.Parameters["biisipos"].SetValue((float)t2);
			
			int i;
			// Twelve copies of one mesh get fixed per-index rotations in radians, so they spread
			// around the origin. From t=8, ts adds a common spin: ((t−8)·0.2)^1.5·15, so t=13
			// gives 15 radians.
			for (i = 0; i < 12; i++)
			{
				worldmatrix = Matrix.CreateScale(new Vector3(sc, sc, sc));
				
				float ts;
				if (t >= 8.0) ts = (float)(Math.Pow((t-8.0)*0.2, 1.5)*15.0); else ts = 0.0f;
				
				// XNA multiplies row vectors, so scale applies first, then the Y rotation, then
				// the X rotation.
				worldmatrix = worldmatrix*
					Matrix.CreateRotationY(i*74.54f+ts)*
					Matrix.CreateRotationX(i*34.25f+ts)
					;

				worldviewmatrix = worldmatrix*cam.Getviewmatrix();
				worldviewprojmatrix = worldmatrix*cam.Getviewprojmatrix();
				
				eff.Parameters["WorldViewProj"].SetValue(worldviewprojmatrix);
				eff.Parameters["WorldView"].SetValue(worldviewmatrix);
				eff.Parameters["hue"].SetValue(shared.hue_orange);
				
				// From 11.5 on, the low-detail mesh is drawn.
				if (t >= 11.5)
					neuronlow.Draw(eff);
				else
					neuron.Draw(eff);
			}

			worldmatrix = Matrix.CreateScale(new Vector3(6, 6, 6));
			worldviewmatrix = worldmatrix*cam.Getviewmatrix();
			worldviewprojmatrix = worldmatrix*cam.Getviewprojmatrix();
			eff.Parameters["WorldViewProj"].SetValue(worldviewprojmatrix);
			eff.Parameters["WorldView"].SetValue(worldviewmatrix);
			eff.Parameters["hue"].SetValue(shared.hue_cyan);
			eff.Parameters["wobblefrq"].SetValue(50.0f);
			eff.Parameters["wobblepow"].SetValue(0.25f);
			eff.Parameters["wobblepow2"].SetValue(0.25f);
			// Culling flips relative to the neurons, so the ball keeps faces of the opposite
			// winding.
			Apex.Apexhelper.Graphics.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

			shared.rippleball.Draw(eff);

			float bri;
			float dof;
			
			// Brightness ramps from 0 to 1 over the first time unit.
			if (t < 1.0) bri = (float)t;
			else bri = 1.0f;
			
			// Depth of field falls from 2 at t=0 to 0 at t=4, then rises from 0 to 1 between 11.5
			// and 12.
			if (t < 4.0) dof = (float)(4.0-t)*0.5f;
			else
			if ((t > 11.5) && (t < 12.0)) dof = (float)(t-11.5)*2.0f;
			else
			dof = 0.0f;
			
			
			// strobe is 1−((2−t)/2)^4. It is 0 at t=0, peaks at 1 at t=2, and returns to 0 at t=4;
			// later values are forced to 0. dots_size therefore shrinks from 40 to 1 at the peak.
			float strobe = 1.0f-((float)Math.Pow((2.0-t)*0.5, 4.0));
			
			if (t > 4.0) strobe = 0.0f;
			
			shared.semrgbaeffect.CurrentTechnique = shared.semrgbaeffect.Techniques["sem_hue"];
			shared.semrgbaeffect.Parameters["time"].SetValue((float)(Math.Sin(t*Math.PI)*0.5+0.5)+2.5f);

			shared.semrgbaeffect.Parameters["bri"].SetValue(bri+shared.le_random);
			shared.semrgbaeffect.Parameters["plaa"].SetValue(shared.pattern);
			shared.semrgbaeffect.Parameters["dots_bri"].SetValue(0.5f+strobe*0.5f);
			shared.semrgbaeffect.Parameters["dots_size"].SetValue(40.0f-strobe*39.0f);
			
			// Glow values are assigned before the post-process call below.
			shared.glowminus = 0.15f;
			shared.glowmult = 1.5f;
			
			if (t < 11.5) shared.postprocess_dof(rt, dof, t); else rt.Get();
				
			if (t < 11.5)
			{

			// ht is a sawtooth 16 times per unit: 0.5 at the start of each step, falling to 0.25.
			// The grey colour runs from 127 to 63.
			float ht = 0.5f-(float)Math.Pow((t*16.0)%1.0, 2.0)*0.25f;
			Color col = new Color((byte)(ht*255), (byte)(ht*255), (byte)(ht*255));
			
				// bass1 ramps from 0 to 1 over t 2.5–3.0, and bass2 over 10.5–11.0.
				float bass1 = (float)Apex.Apexhelper.clamp((t-2.5)*2.0, 0.0, 1.0);
				float bass2 = (float)Apex.Apexhelper.clamp((t-10.5)*2.0, 0.0, 1.0);
				
				shared.leiskafx.Parameters["raja1"].SetValue(bass1);
				shared.leiskafx.Parameters["raja2"].SetValue(bass2);
				
				shared.leiskafx.Parameters["br"].SetValue(ht);
				shared.overlay.col = Color.White;
				shared.overlay.blendmode = SpriteBlendMode.Additive;
				shared.overlay.Show(shared.addleiska2, shared.leiskafx);

				
				if ((t >= 3.0) && (t < 11.0))
				{			
					shared.neuropol.blend = SpriteBlendMode.Additive;
					shared.neuropol.color = col;
					// Prints the square root of the Campos length plus 1 to three decimals, at
					// 61.7% of the width and 90% of the height.
					shared.neuropol.Print(
						String.Format("{0:0.000}", Math.Sqrt(Apex.Apexhelper.Campos.Length())+1.0),
						new Vector2(0.617f*Apex.Apexhelper.Resolution.X, 0.9f*Apex.Apexhelper.Resolution.Y),
						0.19f,
						false
					);
					// Blend and colour are restored so later users of neuropol get the defaults.
					shared.neuropol.blend = SpriteBlendMode.AlphaBlend;
					shared.neuropol.color = Color.White;
				}
			}
		}

		public static void Draw2(double t, double t2)
		{
			float sc = 0.666f;
			Apex.Rendertarget rt = shared.rendertarget_v2;
			Effect eff = shared.wobbleeffect;
			
			// A different fixed seed gives this scene its own camera path and neuron placement.
			Apex.Rand.seed = 614096000;
			
			rt.Set();
			
			Apex.Apexhelper.Graphics.Clear(Color.Red);
			Apex.Apexhelper.Graphics.RenderState.CullMode = CullMode.CullClockwiseFace;
			Apex.Apexhelper.Graphics.RenderState.AlphaBlendEnable = false;
			Apex.Apexhelper.Graphics.RenderState.DepthBufferEnable = true;
			Apex.Apexhelper.Graphics.RenderState.MultiSampleAntiAlias = false;
			
			int seed;

			if (t < 4.0) seed = 22784; else
			if (t < 11.5) seed = (int)(t*4.0);
			else seed = 0;
			
			
			double camscale = Math.Pow(t, 1.1);
			
			cam.Position = new Vector3(
				(float)(Math.Sin(camscale*Apex.Rand.ranf()*2+seed)*3),
				(float)(Math.Sin(camscale*Apex.Rand.ranf()*2+seed)*2.5),
				(float)(Math.Cos(camscale*Apex.Rand.ranf()*2+seed)*4)
			);
			cam.Target = new Vector3(
				(float)(Math.Sin(camscale*Apex.Rand.ranf()*2+seed)*1.5),
				(float)(Math.Sin(camscale*Apex.Rand.ranf()*2+seed)*1.0),
				(float)(Math.Sin(camscale*Apex.Rand.ranf()*2+seed)*1.5)
			);
			
			// camdist swings between 1 and 5 with a period of 2 time units.
			float camdist = 
				(float)(
					Math.Sin(t*Math.PI)*2.0+3.0
				);
			
			
			cam.Position.Normalize();
			cam.Position.X *= camdist;
			cam.Position.Y *= camdist;
			cam.Position.Z *= camdist;
			
			
			cam.Fov = 60.0f;
			cam.Znear = 0.1f;
			cam.Zfar = 14.0f;

			// The neurons use plaa_leaddrum, and the ball switches to plaa below. Draw sets plaa
			// again itself, so either scene can run first.
			eff.CurrentTechnique = eff.Techniques["plaa_leaddrum"];
			eff.Parameters["nearplane"].SetValue(cam.Znear);
			eff.Parameters["farplane"].SetValue(cam.Zfar);
			eff.Parameters["wobblepos"].SetValue((float)t*16.0f);
			eff.Parameters["wobblefrq"].SetValue(80.0f);
			eff.Parameters["wobblepow"].SetValue(0.05f);
			eff.Parameters["wobblepow2"].SetValue(0.05f);
			eff.Parameters["fish1"].SetValue(0.5f);
			eff.Parameters["fish2"].SetValue(0.25f);
			
			eff.Parameters["biisipos"].SetValue((float)t2);
			
			int i;
			for (i = 0; i < 12; i++)
			{
				worldmatrix = Matrix.CreateScale(new Vector3(sc, sc, sc));
				
				float ts = (float)t;
				float os = 7.0f;
				// The three translation ranf calls per copy come after the six camera calls. Each
				// copy is offset by up to 7 on each axis, and the offsets are drawn again from the
				// same seed each frame.
				worldmatrix = worldmatrix*
					Matrix.CreateRotationY(i*74.54f+ts)*
					Matrix.CreateRotationX(i*34.25f+ts)*
					Matrix.CreateTranslation((Apex.Rand.ranf()*os), (Apex.Rand.ranf()*os), (Apex.Rand.ranf()*os))
					;

				worldviewmatrix = worldmatrix*cam.Getviewmatrix();
				worldviewprojmatrix = worldmatrix*cam.Getviewprojmatrix();
				
				eff.Parameters["WorldViewProj"].SetValue(worldviewprojmatrix);
				eff.Parameters["WorldView"].SetValue(worldviewmatrix);
				eff.Parameters["hue"].SetValue(shared.hue_cyan);
				
				// From 7.5 on, the low-detail mesh is drawn.
				if (t >= 7.5)
					neuronlow.Draw(eff);
				else
					neuron.Draw(eff);
			}

			worldmatrix = Matrix.CreateScale(new Vector3(6, 6, 6));
			worldviewmatrix = worldmatrix*cam.Getviewmatrix();
			worldviewprojmatrix = worldmatrix*cam.Getviewprojmatrix();
			eff.CurrentTechnique = eff.Techniques["plaa"];

			eff.Parameters["WorldViewProj"].SetValue(worldviewprojmatrix);
			eff.Parameters["WorldView"].SetValue(worldviewmatrix);
			eff.Parameters["hue"].SetValue(shared.hue_red);
			eff.Parameters["wobblefrq"].SetValue(80.0f);
			eff.Parameters["wobblepow"].SetValue(0.25f);
			eff.Parameters["wobblepow2"].SetValue(0.5f);
			Apex.Apexhelper.Graphics.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

			shared.rippleball.Draw(eff);

			
			shared.semrgbaeffect.CurrentTechnique = shared.semrgbaeffect.Techniques["sem_hue_biisi"];
			shared.semrgbaeffect.Parameters["time"].SetValue((float)(Math.Sin(t*Math.PI)*0.5+0.5)+2.5f);
			
			shared.semrgbaeffect.Parameters["biisipos"].SetValue((float)t2);
			shared.semrgbaeffect.Parameters["raita"].SetValue(4);
			shared.semrgbaeffect.Parameters["biisidata"].SetValue(shared.biisidata);
			shared.semrgbaeffect.Parameters["biisidata_pixel"].SetValue(new Vector2(1.0f/256.0f, 1.0f/256.0f));
			
			float bri;
			float dof;
			
			// Brightness ramps from 0 to 1 over the first half unit and is scaled by 0.75 when
			// sent.
			if (t < 0.5) bri = (float)(t*2.0);
			else bri = 1.0f;
			
			// Depth of field falls from 2 at t=0 to 0 at t=4.
			if (t < 4.0) dof = (float)((4.0-t)*0.25*2.0);
			else dof = 0.0f;
			
			
			shared.semrgbaeffect.Parameters["bri"].SetValue(bri*0.75f+shared.le_random);
			shared.semrgbaeffect.Parameters["plaa"].SetValue(shared.pattern);
			shared.semrgbaeffect.Parameters["dots_bri"].SetValue(0.5f);
			shared.semrgbaeffect.Parameters["dots_size"].SetValue(40.0f);

			shared.glowminus = 0.1f;
			shared.glowmult = 2.0f;
			
			if (t < 7.5) shared.postprocess_dof(rt, dof, t); else rt.Get();
				
			if ((t > 0.0) && (t < 7.5))
			{
			
			float ht = 0.5f-(float)Math.Pow((t*16.0)%1.0, 2.0)*0.25f;

				// bass1 ramps over t 0.5–1.0, and bass2 over 7.0–7.5.
				float bass1 = (float)(Apex.Apexhelper.clamp((t-0.5)*2.0, 0.0, 1.0));
				float bass2 = (float)(Apex.Apexhelper.clamp((t-7.0)*2.0, 0.0, 1.0));
				
				shared.leiskafx.Parameters["raja1"].SetValue(bass1);
				shared.leiskafx.Parameters["raja2"].SetValue(bass2);
				
				
				
				shared.leiskafx.Parameters["br"].SetValue(ht);
				shared.overlay.col = Color.White;
				shared.overlay.blendmode = SpriteBlendMode.Additive;
				shared.overlay.Show(shared.addleiska4, shared.leiskafx);
				
				if (t > 0.5)
				{
					// Text alpha stays at 255 until t=2.5, then fades to 0 at t=3.0.
					byte alpha = (byte)(Apex.Apexhelper.clamp((3.0-t)*2.0, 0.0, 1.0)*255.0);
					
					Color colr = new Color(128, 128, 128, alpha);
					
					for (i = 0; i < greets.Length; i++)
					{
						// Line i appears at 0.5+0.05·i. Index 24, the last entry, starts at 1.7.
						float start = (float)(i*0.05+0.5);
						
						if (t >= start)
						{
							Vector2 sz = shared.neuropol.font.MeasureString(greets[i]);
							float pos;
							// Rows sit at 15% of the height plus 3.15% per line, so index 24 lands
							// near 90.6%.
							float roy = Apex.Apexhelper.Resolution.Y*(0.15f+i*0.0315f);
							
							// pos rises from 0 to 1 during a line's first 0.05. After that it
							// keeps rising, clamped to 1–2, and reaches 2 at 0.1 after start.
							if (t < start+0.05)
							{
								pos = Apex.Apexhelper.clamp((float)(t-start)*20.0f, 0.0f, 1.0f);
							}
							else
							{
								pos = Apex.Apexhelper.clamp((float)(t-start)*20.0f, 1.0f, 2.0f);
							}
						
							shared.neuropol.color = colr;
							shared.neuropol.blend = SpriteBlendMode.Additive;
							shared.neuropol.Print(
								shared.skramble(greets[i], pos),
								new Vector2(Apex.Apexhelper.Resolution.X*0.92f, roy),
								0.18f, sz);
						
						}
					}
				}
				
					
			}
		}

		/// <summary>
		/// Mesh construction builds buffers on Apexhelper.Graphics, so Init must run after the
		/// graphics device is created. The files are opened by relative name.
		/// </summary>
		public static void Init()
		{
			neuron = new Apex.Mesh("neuron.bin");
			neuronlow = new Apex.Mesh("neuron_low.bin");
			cam = new Apex.Camera(Vector3.Zero);
		}

		public static void Uninit()
		{
			
		}

		/// <summary>
		/// These scratch matrices and the camera are shared by Draw and Draw2 and are overwritten
		/// for every copy drawn.
		/// </summary>
		private static Matrix worldmatrix;
		private static Matrix worldviewprojmatrix;
		private static Matrix worldviewmatrix;
		private static Apex.Camera cam;
		public static Apex.Mesh neuron;
		public static Apex.Mesh neuronlow;

		/// <summary>
		/// Entries are drawn top to bottom in array order; a single-space entry gives an empty row.
		/// </summary>
		private static string[] greets = new string[] {
			"Hellos to:",
			" ",
			"ACCESSION",
			"ADAPT",
			"ASD",
			"BRAINSTORM",
			"COMPLEX",
			"CONSPIRACY",
			"F.A.G.",
			"FAIRLIGHT",
			"FARBRAUSCH",
			"HEDELMAE",
			"PAT PLACEHOLDER",
			"LIMP NINJA",
			"MFX",
			"MOPPI",
			"PORTAL PROCESS",
			"STILL",
			"THE BLACK LOTUS",
			"TRACTION",
			" ",
			"Special thanks to:",
			" ",
			"Alex Example, Sam Sample",
			"Orbit, Quill, Tessel, Vanto, Ruk"
		};
	}
}
