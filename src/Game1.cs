/*
 * Runs a fixed-length demo timed by the music clock. Initialize loads the music, and
 * LoadGraphicsContent loads shared resources and prepares each scene. Update only pumps audio and
 * checks the Back button. Draw reads the song position t from Music.Play, fills efutab on the
 * first frame, and sets a flash flag from t. It then picks the scenes and text for that t, ends
 * the frame, and exits once t reaches songend.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using System;

using Apex;

namespace cyvania
{
	public class Demo : Microsoft.Xna.Framework.Game
	{
		GraphicsDeviceManager graphics;
		ContentManager content;

		public Demo()
		{
            graphics = new GraphicsDeviceManager(this);
            content = new ContentManager(Services);
		}

		protected override void Initialize()
		{
			Music.Initialize(cuename, bpm);
			base.Initialize();
		}

        static bool once = false;

		private bool showinfo = false;


		protected override void LoadGraphicsContent(bool loadAllContent)
		{
			Apexhelper.Init(graphics, content);

			shared.Load();

			piikkipalloefu.Init();
			neuronskene.Init();
			zunneli.Init();
			piikkiskene.Init();
			brainskene.Init();
		}

		protected override void UnloadGraphicsContent(bool unloadAllContent)
		{
			// Content is released only on a full unload; the scene Uninit calls run either way.
			if (unloadAllContent)
				content.Unload();

			piikkipalloefu.Uninit();
			neuronskene.Uninit();
			zunneli.Uninit();
		}

		string cuename = "Playmoosic";
		float bpm = 143f;
		float ffw = 0f;

		float songend = 43.5f;

		static int[] efutab;
		static int[] moitab;

		protected override void Update(GameTime gameTime)
		{
			if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
				this.Exit();

			Music.Update();			

			base.Update(gameTime);
		}

		bool Yispressed = false;

		/// <summary>
		/// Draws the HUD. kooditila picks layout 1 (hud, plus the T/X/Y/Z/V/F readout) or layout 2
		/// (hud2) by time band. alpha fades in over t 2..4 and out from 42.5 to songend; for
		/// example, t=43 gives alpha 0.5, which becomes byte 96 after the 192 scaling.
		/// </summary>
		void tees_leiskat(double t)
		{
			int kooditila;

			if (t<12)
				kooditila = 1;
			else
				if (t<20)
					kooditila = 2;
				else
					if (t<24)
						kooditila = 1;
					else
						if (t<34)
							kooditila = 2;
						else
							if (t<42)
								kooditila = 1;
							else
								kooditila = 2;

			float alpha;

			if (t<2)
				alpha = 0f;
			else if (t<4)
				alpha = (float)((t - 2.0) * 0.5);
			else if (t<42.5)
				alpha = 1f;
			else
				alpha = (float)(songend - t);
			
			Color col;

			col = new Color(255, 255, 255,(byte)((alpha*192)));

			shared.neuropol.color = col;			

			if (kooditila == 1)
			{
				shared.neuropol.Print("T: " + t, new Vector2(60, 60 + 0), 0.125f, false);
				shared.neuropol.Print("X: " + Apexhelper.Campos.X, new Vector2(60, 60 + 15), 0.125f, false);
				shared.neuropol.Print("Y: " + Apexhelper.Campos.Y, new Vector2(60, 60 + 30), 0.125f, false);
				shared.neuropol.Print("Z: " + Apexhelper.Campos.Z, new Vector2(60, 60 + 45), 0.125f, false);
				shared.neuropol.Print("V: " + Apexhelper.VC, new Vector2(60, 60 + 60), 0.125f, false);
				shared.neuropol.Print("F: " + Apexhelper.FC, new Vector2(60, 60 + 75), 0.125f, false);
			}
			
			shared.neuropol.color=Color.White;
			shared.overlay.col = col;
			shared.overlay.blendmode = SpriteBlendMode.AlphaBlend;
			if (kooditila == 1) shared.overlay.Show(shared.hud); else shared.overlay.Show(shared.hud2);
		}

		/// <summary>
		/// With init true, fills efutab from a fixed Rand.seed with runs of 0 to 3 copies of a
		/// scene index 0..5, until i reaches 396; the last few entries can stay 0. moitab gets 400
		/// values 0..7. Otherwise it reads efutab at eight slots per unit (t=12.3 reads slot 98)
		/// and draws that scene.
		/// </summary>
		void randomefu(double t,bool init)
		{
			if (init)
			{

				Rand.seed = 362410218;
				int i = 0;
				int r;

				int efu;
				int moi;
				efutab = new int[400];
				moitab = new int[400];
				while (i < 400 - 4)
				{
					r = Rand.rand() & 3;
					efu = Rand.rand() % 6;
					for (int j = 0; j < r; j++)
						efutab[i + j] = efu;
					i += r;
				}
				i = 0;
				while (i < 400)
				{
					moi = Rand.rand() & 7;
					moitab[i]=(moi);
					i++;
				}
			}
			else
			{
				int efu=efutab[(int)(t*8)%400];

				// Ranges from -0.3 to 2.7 and peaks at every multiple of 0.25. It jitters efutime
				// here and adds to piikkipalloefu's brightness.
				shared.le_random = (float)(Math.Pow(Math.Cos(t*Math.PI*8.0)*0.5+0.5,2)-0.1)*3.0f;

				// Adding efu offsets each scene's start; the modulo keeps each scene's time inside
				// its own span.
				float efutime = (float)t+shared.le_random*0.2f + efu;
				if (efu == 0)
					zunneli.Draw(efutime % 2f+1, t);
				else
					if (efu == 1)
						piikkipalloefu.Draw(efutime % 6f+1, t );
					else if (efu == 2)
						neuronskene.Draw(efutime % 4f+4, t );
					else if (efu == 3)
						neuronskene.Draw2(efutime % 3f+4, t);
					else if (efu == 4)
						piikkiskene.Draw(efutime % 4f, t, false);
					else
						piikkiskene.Draw(efutime % 4f+6, t, true);
			}
		}

		protected override void Draw(GameTime gameTime)
		{
			// Ticks are 100 ns, so dividing by 10000 gives milliseconds. ffw shifts the whole
			// timeline.
			double t = Music.Play(System.DateTime.UtcNow.Ticks / 10000d) + ffw;

			// efutab is built here on the first frame rather than in LoadGraphicsContent.
			if (!once)
			{
				randomefu(0, true);
				once = true;
			}

			Apexhelper.Beginframe(gameTime);
			
			// Cleared every frame, so only frames that go through randomefu carry a nonzero
			// le_random.
			shared.le_random = 0;

			bool Rflashis = false;
			// Efekti kiintopiste-flashit
			if (t >= 7.000 && t < 7.125) Rflashis = true;
			if (t >= 8.000 && t < 8.125) Rflashis = true;
			if (t >= 9.000 && t < 9.125) Rflashis = true;
			if (t >= 11.000 && t < 11.125) Rflashis = true;
			if (t >= 13.000 && t < 13.125) Rflashis = true;
			if (t >= 15.000 && t < 15.125) Rflashis = true;
			if (t >= 15.750 && t < 15.875) Rflashis = true;
			if (t >= 17.000 && t < 17.125) Rflashis = true;
			if (t >= 19.000 && t < 19.125) Rflashis = true;
			// Between 20 and 24 the flag is on for the last 0.025 of each half unit, e.g. 20.475
			// to 20.5.
			if (t >= 20.000 && t < 24.000 && (t%0.5)>=0.475) Rflashis = true;

			if (t >= 37.75 && t < 38.000) Rflashis = true;
			if (t >= 34.000 && t < 38.000 && (t % 0.5) >= 0.475) Rflashis = true;

			// Between 38 and 42 there are two windows per quarter unit: 0.125..0.175 and
			// 0.0625..0.09375 past each quarter.
			if (t >= 38.000 && t < 42.000 && (t % 0.25) >= 0.125 && ((t % 0.25) < 0.175)) Rflashis = true;
			if (t >= 38.000 && t < 42.000 && (t % 0.25) >= 0.0625 && ((t % 0.25) < 0.09375)) Rflashis = true;
			if (t >= 41.875) Rflashis = true;
			// Efekti-järjestystaulukko

			if (t < 5)
			{
				neuronskene.Draw(t, t);
			}
			else if (t < 12.000 && Rflashis)
			{
				randomefu(t, false);
			}
			else if (t < 12.000)
			{
				neuronskene.Draw(t, t);
			}

			// Starts at 11.5, overlapping the chain above, so piikkipalloefu gets t-12 from -0.5
			// to 0 and takes its crossfade path. From 24 to 25.875 randomefu gets a warped time;
			// t=24 gives 10.525, which reads slot 84.
			if (t >= 11.500)
				if (t < 13.000)
					piikkipalloefu.Draw(t - 12.000, t);
				else if (t < 20.000 && Rflashis)
				{
					randomefu(t, false );
				}
				else if (t < 20.000)
					piikkipalloefu.Draw(t - 12.000, t);
				else if (t < 24 - 0.25 && Rflashis) // Mukana kiintopiste-beateissa
				{
					randomefu(t, false );
				}
				else if (t < 24)
					zunneli.Draw(t - 20.000, t );
				else if (t < 25.875)
					randomefu(Math.Pow((t-24f)*0.5f,7)*8 + t*0.1+8.125, false );
				else if (t >= 30.000 && t < 33.5 && (t % 0.5) >= 0.475)
				{
					// From 30 to 33.5 this branch has its own half-unit flashes, because Rflashis
					// is not set there.
					randomefu(t + 0.2, false);
				}
				else if (t < 34.000 )
					neuronskene.Draw2(t - 24.000 - 2, t );


			// Begins at 33.5, so piikkiskene overlaps Draw2 for half a unit with negative time.
			// From 34 to 42, flash frames call randomefu with four times t.
			if (t >= 33.500)
                    if (t >= 34.000 && t < 42.000 && Rflashis)
						randomefu(t*4f, false);
					else
						if (t < 38.000 )
							piikkiskene.Draw(t - 34.000, t , t < 42.000 ? false : true);
						else if (t < 42.000)
							brainskene.Draw(t - 38.000, t );
						else
							piikkiskene.Draw(t - 34.000, t , t < 42.000 ? false : true);

			// Each title lasts one unit, grows from scale 0.4 to 0.6 and is centred by half its
			// measured size.
			if (t >= 0.5 && t < 1.5)
			{
				Vector2 t1 = shared.neuropol.font.MeasureString("LUMENFOLD") / 2;
				float bt = (float)Apexhelper.clamp(Apexhelper.saw((t - 0.5) * 2) * 2, 0, 1);
				shared.neuropol.color = Color.White;
				shared.neuropol.Print(shared.skramble("LUMENFOLD", bt), Apexhelper.Middle, (float)((t - 0.5) * 0.2 + 0.4), t1);
			}

			if (t >= 1.5 && t < 2.5)
			{
				Vector2 t1 = shared.neuropol.font.MeasureString("LMF-06: Microdots") / 2;
				float bt = (float)Apexhelper.clamp(Apexhelper.saw((t - 1.5) * 2) * 2, 0, 1);
				shared.neuropol.Print(shared.skramble("LMF-06: Microdots", bt), Apexhelper.Middle, (float)((t - 1.5) * 0.2 + 0.4), t1);
			}

			if (t >= 5.5 & t < 6.25)
			{
				// The skramble amount climbs from 0 to 1 over a quarter unit, and the second line
				// starts a quarter unit later.
				shared.neuropol.Print(shared.skramble("Music", (float)Apexhelper.clamp((t - 5.500) * 4, 0, 1)), new Vector2(Apexhelper.Resolution.X * 0.075f, Apexhelper.Resolution.Y * 0.79f), 0.3f, false);
				if (t >= 5.75)
					shared.neuropol.Print(shared.skramble("Quiet Harbor & 2of7", (float)Apexhelper.clamp((t - 5.750) * 4, 0, 1)), new Vector2(Apexhelper.Resolution.X * 0.075f, Apexhelper.Resolution.Y * 0.835f), 0.4f, false);
			}

			if (t >= 8 & t < 8.75)
			{
				shared.neuropol.Print(shared.skramble("Visuals", (float)Apexhelper.clamp((t - 8.000) * 4, 0, 1)), new Vector2(Apexhelper.Resolution.X * 0.075f, Apexhelper.Resolution.Y * 0.79f), 0.3f, false);
				if (t >= 8.25)
					shared.neuropol.Print(shared.skramble("Copper Fern", (float)Apexhelper.clamp((t - 8.250) * 4, 0, 1)), new Vector2(Apexhelper.Resolution.X * 0.075f, Apexhelper.Resolution.Y * 0.835f), 0.4f, false);
			}

			Apexhelper.Endframe(gameTime, (float)t, shared.neuropol, showinfo);

			base.Draw(gameTime);

			// Exit comes after the last frame is drawn.
			if (t>=songend)
				Exit();
		}
	}
}
