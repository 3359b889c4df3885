/*
 * Holds the effects, textures, meshes and render targets shared by the program, plus
 * post-processing routines and a text helper. Load must run first, since every non-numeric field
 * stays null until it assigns them. Both postprocess methods take a scene already drawn into
 * fx_rt, copy it into the rgba chain, and let that chain build its smaller levels. They then draw
 * layers from those levels with the dof and glow effects. skramble relies on the random generator
 * that Load creates.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Apex;

namespace cyvania
{
public static class shared
{
	public static Effect wobbleeffect;
	public static Effect semeffect;
	public static Effect semrgbaeffect;
	public static Effect mineffect;
	public static Effect mageffect;
	public static Effect dofeffect;
	public static Effect semtex;
	public static Effect minsmooth;
	public static Effect glow;
	public static Effect clearv2;
	public static Effect cross;
	public static Effect noiselayer;
	public static Effect leiskafx;
	public static Texture2D biisidata;
	public static Texture2D pattern;
	public static Texture2D hud;
	public static Texture2D hud2;
	public static Texture2D addleiska1;	
	public static Texture2D addleiska2;
	public static Texture2D addleiska3;
	public static Texture2D addleiska4;
	public static Texture2D addleiska5;
	public static Texture2D addleiska6;
	public static Texture2D noise;
	public static Rendertarget rendertarget_v2;
	public static Rendertarget rendertarget_v2b;
	public static Rendertarget rendertarget_v2c;
	public static Rendertargetarray rtarr_rgba;
	public static Mesh rippleballow;
	public static Mesh rippleball;
	public static Mesh kikkare;
	
	public static float hue_yellow = 0.1f;
	public static float hue_orange = 0.15f;
	public static float hue_red = 0.22f;
	public static float hue_purple = 0.3f;
	public static float hue_blue = 0.575f;
	public static float hue_cyan = 0.675f;
	public static float hue_green = 0.85f;

	/// <summary>
	/// Read by both postprocess methods for the final glow pass, where le_random is added to
	/// glowmult.
	/// </summary>
	public static float glowminus = 0.125f;
	public static float glowmult = 1.0f;
	public static float le_random = 0.0f;

	public static Font neuropol;
	public static Random rand;
	public static Overlay overlay;
	
	public static void Load()
	{
		neuropol = new Font("neuropol");
		rand = new Random();
		overlay = new Overlay();
		// Moves the shared overlay's rectangle by the screen middle coordinates.
		overlay.rect.Offset((int)Apexhelper.Middle.X, (int)Apexhelper.Middle.Y);
		
		rippleballow = new Mesh("rippleball.bin");
		rippleball = new Mesh("rippleballzing.bin");
		kikkare = new Mesh("kikkare.bin");
		
		biisidata = Apexhelper.Content.Load<Texture2D>("biisi");
		pattern = Apexhelper.Content.Load<Texture2D>("pattern");
		
		addleiska1 = Apexhelper.Content.Load<Texture2D>("addleiska1");
		addleiska2 = Apexhelper.Content.Load<Texture2D>("addleiska2");
		addleiska3 = Apexhelper.Content.Load<Texture2D>("addleiska3");
		addleiska4 = Apexhelper.Content.Load<Texture2D>("addleiska4");
		addleiska5 = Apexhelper.Content.Load<Texture2D>("addleiska5");
		addleiska6 = Apexhelper.Content.Load<Texture2D>("addleiska6");
		
		noise = Apexhelper.Content.Load<Texture2D>("noise");
		
		// The Color chain keeps linear sampling, while the three Vector2 targets below get point
		// sampling from the Rendertarget constructor.
		rtarr_rgba = new Rendertargetarray(SurfaceFormat.Color);
		
		rendertarget_v2 = new Rendertarget(false, SurfaceFormat.Vector2);
		rendertarget_v2b = new Rendertarget(false, SurfaceFormat.Vector2);
		rendertarget_v2c = new Rendertarget(false, SurfaceFormat.Vector2);
		
		wobbleeffect = Apexhelper.Content.Load<Effect>("shaders\\wobble_z2red");
		wobbleeffect.CurrentTechnique = wobbleeffect.Techniques["plaa"];
		wobbleeffect.Parameters["biisidata"].SetValue(biisidata);
		// This texel step is fixed at 1/256 on both axes rather than read from the loaded texture.
		wobbleeffect.Parameters["biisidata_pixel"].SetValue(new Vector2(1.0f / 256.0f, 1.0f / 256.0f));
		
		semeffect = Apexhelper.Content.Load<Effect>("shaders\\sem");
		semeffect.CurrentTechnique = semeffect.Techniques["sem"];
		// One back buffer pixel in texture units, for example 1/1280 for a 1280-wide buffer.
		semeffect.Parameters["xpixel"].SetValue(1.0f / Apexhelper.GDM.PreferredBackBufferWidth);
		semeffect.Parameters["ypixel"].SetValue(1.0f / Apexhelper.GDM.PreferredBackBufferHeight);
		
		semrgbaeffect = Apexhelper.Content.Load<Effect>("shaders\\semrgba");
		semrgbaeffect.Parameters["xpixel"].SetValue(1.0f / Apexhelper.GDM.PreferredBackBufferWidth);
		semrgbaeffect.Parameters["ypixel"].SetValue(1.0f / Apexhelper.GDM.PreferredBackBufferHeight);
		
		semtex = Apexhelper.Content.Load<Effect>("shaders\\semtex");
		semtex.CurrentTechnique = semtex.Techniques["semtex"];
		semtex.Parameters["xpixel"].SetValue(1.0f / Apexhelper.GDM.PreferredBackBufferWidth);
		semtex.Parameters["ypixel"].SetValue(1.0f / Apexhelper.GDM.PreferredBackBufferHeight);
		
		mineffect = Apexhelper.Content.Load<Effect>("shaders\\min");
		mineffect.CurrentTechnique = mineffect.Techniques["avg"];
		
		minsmooth = Apexhelper.Content.Load<Effect>("shaders\\minsmooth");
		minsmooth.CurrentTechnique = minsmooth.Techniques["minsmooth"];
		
		mageffect = Apexhelper.Content.Load<Effect>("shaders\\mag");
		mageffect.CurrentTechnique = mageffect.Techniques["bilinear"];
		
		dofeffect = Apexhelper.Content.Load<Effect>("shaders\\dof");
		
		glow = Apexhelper.Content.Load<Effect>("shaders\\glow");
		glow.CurrentTechnique = glow.Techniques["glow"];
		
		clearv2 = Apexhelper.Content.Load<Effect>("shaders\\clearv2");
		clearv2.CurrentTechnique = clearv2.Techniques["clear"];
		
		cross = Apexhelper.Content.Load<Effect>("shaders\\cross");
		cross.CurrentTechnique = cross.Techniques["cross"];
		
		noiselayer = Apexhelper.Content.Load<Effect>("shaders\\noiselayer");
		noiselayer.CurrentTechnique = noiselayer.Techniques["noissi"];
		
		leiskafx = Apexhelper.Content.Load<Effect>("shaders\\leiska");
		leiskafx.CurrentTechnique = leiskafx.Techniques["alphakikka"];
	}
	
	public static void postprocess_dof(Rendertarget fx_rt, float blurrage, double t)
	{
		float[] blurvalues = {1.0f, 2.0f, 4.0f, 8.0f, 16.0f, 32.0f, 64.0f, 128.0f, 256.0f};
		
		// Get resolves fx_rt and unbinds it, so its texture can be read while drawing into level 0
		// of the chain.
		fx_rt.Get();
		
		rtarr_rgba.Set();
		semrgbaeffect.Parameters["intensity"].SetValue(2.0f);
		fx_rt.Show(semrgbaeffect);
		// This Get leaves slot 0 unbound, so every later Show in this method draws with no render
		// target set.
		rtarr_rgba.Get(minsmooth, "pixel");
		
		dofeffect.CurrentTechnique = dofeffect.Techniques["dof_far"];
		
		rtarr_rgba.leiska.col = Color.White;
		
		dofeffect.Parameters["blur"].SetValue(0.5f);
		
		for (int i = 0; i < 3; i++)
		{
			// n runs 2, 1, 0, so coarser levels go down first. The unblended first pass lays the
			// base that the alpha-blended later passes cover.
			int n = 2 - i;
			dofeffect.Parameters["xpixel"].SetValue(blurvalues[n] / Apexhelper.GDM.PreferredBackBufferWidth);
			dofeffect.Parameters["ypixel"].SetValue(blurvalues[n] / Apexhelper.GDM.PreferredBackBufferHeight);
			if (i == 0)
			{
				dofeffect.Parameters["minus"].SetValue(-1.0f);
				dofeffect.Parameters["mult"].SetValue(1.0f);
				rtarr_rgba.leiska.blendmode = SpriteBlendMode.None;
			}
			else
			{
				// For i = 1 the threshold is 2/15 + 0.3, about 0.43, and for i = 2 it is 3/15 +
				// 0.3 = 0.5, each with a multiplier of 15.
				dofeffect.Parameters["minus"].SetValue((i + 1.0f) / 15.0f + 0.3f);
				dofeffect.Parameters["mult"].SetValue(15.0f);
				rtarr_rgba.leiska.blendmode = SpriteBlendMode.AlphaBlend;
			}
			rtarr_rgba.Show(n, dofeffect);
		}
		
		dofeffect.Parameters["minus"].SetValue(0.6f);
		dofeffect.Parameters["mult"].SetValue(17.5f);
		
		// This pass samples level 0 with a single-pixel offset instead of a scaled one.
		dofeffect.Parameters["xpixel"].SetValue(Apexhelper.Pixel.X);
		dofeffect.Parameters["ypixel"].SetValue(Apexhelper.Pixel.Y);
		
		rtarr_rgba.leiska.blendmode = SpriteBlendMode.AlphaBlend;
		rtarr_rgba.Show(0, dofeffect);
		
		// depth of field
		
		dofeffect.CurrentTechnique = dofeffect.Techniques["dof_far"];
		
		rtarr_rgba.leiska.blendmode = SpriteBlendMode.AlphaBlend;
		
		for (int i = 0; i < 7; i++)
		{
			dofeffect.Parameters["xpixel"].SetValue(blurvalues[i] / Apexhelper.GDM.PreferredBackBufferWidth);
			dofeffect.Parameters["ypixel"].SetValue(blurvalues[i] / Apexhelper.GDM.PreferredBackBufferHeight);
			// The threshold rises by 1/28 per level and falls as blurrage grows. With blurrage 0
			// it goes from about 0.79 at level 0 to 1.0 at level 6, and blurrage 0.25 lowers every
			// step by 0.25.
			dofeffect.Parameters["minus"].SetValue((i + 1.0f) / 28.0f + 0.75f - blurrage);
			dofeffect.Parameters["mult"].SetValue(28.0f);
			rtarr_rgba.Show(i, dofeffect);
		}
		
		// noi shrinks the noise scale as blur grows: 1 at blurrage 0 and 0.5 at blurrage 1.
		float noi = 1.0f / (blurrage + 1.0f);
		// A new random offset on each call shifts the wrapped noise texture every frame it is
		// drawn.
		Vector2 noipos = new Vector2((float)rand.NextDouble(), (float)rand.NextDouble());
		noiselayer.Parameters["noisepos"].SetValue(noipos);
		// Scale is resolution over 1024 times noi, for example 1280/1024 = 1.25 horizontally at
		// blurrage 0.
		noiselayer.Parameters["noisescale"].SetValue(new Vector2(Apexhelper.Resolution.X / 1024.0f * noi, Apexhelper.Resolution.Y / 1024.0f * noi));
		// brz falls linearly from 1 at blurrage 0 to 0.75 at blurrage 2 and stays there for larger
		// values.
		noiselayer.Parameters["brz"].SetValue(1.0f -  Apexhelper.clamp(blurrage * 0.5f, 0.0f, 1.0f) * 0.25f);
		overlay.blendmode = SpriteBlendMode.AlphaBlend;
		overlay.col = Color.White;
		overlay.addressing = TextureAddressMode.Wrap;
		overlay.Show(noise, noiselayer);
		
		// add target
		
		int degree = 6;
		
		// The glow adds level 6 on top of the image, with its step set to blurvalues[6] = 64
		// divided by a back buffer dimension.
		rtarr_rgba.leiska.blendmode = SpriteBlendMode.Additive;
		glow.Parameters["minus"].SetValue(glowminus);
		glow.Parameters["mult"].SetValue(glowmult + le_random);
		glow.Parameters["ypixel"].SetValue(blurvalues[degree] / Apexhelper.GDM.PreferredBackBufferWidth);
		glow.Parameters["xpixel"].SetValue(blurvalues[degree] / Apexhelper.GDM.PreferredBackBufferHeight);
		glow.Parameters["blur"].SetValue(0.5f);
		rtarr_rgba.Show(degree, glow);
	}
	
	/// <summary>
	/// Runs the same chain setup, layered pass and glow as postprocess_dof, but without the
	/// per-level blur loop and the noise layer. Its layered thresholds use 10 where postprocess_dof
	/// uses 15.
	/// </summary>
	public static void postprocess_dof_far(Rendertarget fx_rt)
	{
		float[] blurvalues = {1.0f, 2.0f, 4.0f, 8.0f, 16.0f, 32.0f, 64.0f, 128.0f, 256.0f};
		
		fx_rt.Get();
		
		rtarr_rgba.Set();
		semrgbaeffect.Parameters["intensity"].SetValue(2.0f);
		fx_rt.Show(semrgbaeffect);
		rtarr_rgba.Get(minsmooth, "pixel");
		
		dofeffect.CurrentTechnique = dofeffect.Techniques["dof_far"];
		
		rtarr_rgba.leiska.col = Color.White;
		
		dofeffect.Parameters["blur"].SetValue(0.5f);
		
		for (int i = 0; i < 3; i++)
		{
			int n = 2 - i;
			dofeffect.Parameters["xpixel"].SetValue(blurvalues[n] / Apexhelper.GDM.PreferredBackBufferWidth);
			dofeffect.Parameters["ypixel"].SetValue(blurvalues[n] / Apexhelper.GDM.PreferredBackBufferHeight);
			if (i == 0)
			{
				dofeffect.Parameters["minus"].SetValue(-1.0f);
				dofeffect.Parameters["mult"].SetValue(1.0f);
				rtarr_rgba.leiska.blendmode = SpriteBlendMode.None;
			}
			else
			{
				// For i = 1 the threshold is 0.4 and for i = 2 it is 0.5, each with a multiplier
				// of 10.
				dofeffect.Parameters["minus"].SetValue((i + 1.0f) / 10.0f + 0.2f);
				dofeffect.Parameters["mult"].SetValue(10.0f);
				rtarr_rgba.leiska.blendmode = SpriteBlendMode.AlphaBlend;
			}
			rtarr_rgba.Show(n, dofeffect);
		}
		
		dofeffect.Parameters["minus"].SetValue(0.6f);
		dofeffect.Parameters["mult"].SetValue(17.5f);
		
		dofeffect.Parameters["xpixel"].SetValue(Apexhelper.Pixel.X);
		dofeffect.Parameters["ypixel"].SetValue(Apexhelper.Pixel.Y);
		
		rtarr_rgba.leiska.blendmode = SpriteBlendMode.AlphaBlend;
		rtarr_rgba.Show(0, dofeffect);
		
		// add target
		
		int degree = 6;
		
		rtarr_rgba.leiska.blendmode = SpriteBlendMode.Additive;
		glow.Parameters["minus"].SetValue(glowminus);
		glow.Parameters["mult"].SetValue(glowmult + le_random);
		glow.Parameters["ypixel"].SetValue(blurvalues[degree] / Apexhelper.GDM.PreferredBackBufferWidth);
		glow.Parameters["xpixel"].SetValue(blurvalues[degree] / Apexhelper.GDM.PreferredBackBufferHeight);
		glow.Parameters["blur"].SetValue(0.5f);
		rtarr_rgba.Show(degree, glow);
	}
	
	/// <summary>
	/// While pos is below 1, returns a shortened prefix of str with one random character appended.
	/// Once pos reaches 1, str comes back unchanged, so rising pos values reveal the text step by
	/// step.
	/// </summary>
	public static string skramble(string str, float pos)
	{
		if (pos < 1.0f)
		{
			// For example, a 5-character string at pos 0.5 gives (int)(2.5 - 1) = 1, so one
			// original character plus the random one.
			int prespos = (int)(str.Length * pos - 1.0f);
			// rand.Next() is never negative, so the character code lies between 32 and 95.
			char lisataan = (char)(rand.Next() % 64 + 32);
			// A small pos or an empty string gives a negative index, which is clamped to 0,
			// leaving only the random character.
			if (prespos < 0) prespos = 0;
			return string.Format("{0}{1}", str.Substring(0, prespos), lisataan);
		}
		else return str;
	}
}
}
