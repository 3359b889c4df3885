/*
 * Keeps a chain of ten render targets, each half the size of the one before. After Set and drawing
 * into the full-size level, Get resolves level 0 and then draws each level into the next smaller
 * one, optionally through an effect. Show draws any level, and both Get overloads leave slot 0
 * unbound when done.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Apex
{
public class Rendertargetarray
{
	public RenderTarget2D[] rt_array;
	public Texture2D[] rttex_array;
	public Overlay leiska;
	/// <summary>
	/// Must stay at most 10, since the constructor indexes a ten-entry divisor table by level.
	/// </summary>
	public int Levels = 10;
	
	public Rendertargetarray(SurfaceFormat surfaceformat)
	{
		int[] reducer = {1, 2, 4, 8, 16, 32, 64, 128, 256, 512};
		
		rt_array = new RenderTarget2D[Levels];
		rttex_array = new Texture2D[Levels];
		leiska = new Overlay();
		if (surfaceformat != SurfaceFormat.Color) leiska.pointsampling = true;
		
		for (int i = 0; i < Levels; i++)
		{
			// Level i is the back buffer size divided by 2^i with integer division. For example,
			// 1280x720 gives 640x360 at level 1 and 2x1 at level 9.
			rt_array[i] = new RenderTarget2D(Apexhelper.Graphics, Apexhelper.GDM.PreferredBackBufferWidth / reducer[i],
			                                 Apexhelper.GDM.PreferredBackBufferHeight / reducer[i], 1, surfaceformat);
			rttex_array[i] = new Texture2D(Apexhelper.Graphics, Apexhelper.GDM.PreferredBackBufferWidth / reducer[i],
			                               Apexhelper.GDM.PreferredBackBufferHeight / reducer[i], 1, ResourceUsage.None, surfaceformat, ResourceManagementMode.Automatic);
		}
	}
	
	public void Set()
	{
		Apexhelper.Graphics.SetRenderTarget(0, rt_array[0]);
	}
	
	public void Get()
	{
		Apexhelper.Graphics.ResolveRenderTarget(0);
		rttex_array[0] = rt_array[0].GetTexture();
		
		leiska.fullscreen = 0;
		leiska.blendmode = SpriteBlendMode.None;
		for (int i = 1; i < Levels; i++)
		{
			// Each pass reads the texture just resolved from level i-1, so levels must be filled
			// in ascending order.
			Apexhelper.Graphics.SetRenderTarget(0, rt_array[i]);
			leiska.Show(rttex_array[i - 1]);
			Apexhelper.Graphics.ResolveRenderTarget(0);
			rttex_array[i] = rt_array[i].GetTexture();
		}
		Apexhelper.Graphics.SetRenderTarget(0, null);
	}
	
	public void Get(Effect effect, string pixelparamname)
	{
		Apexhelper.Graphics.ResolveRenderTarget(0);
		rttex_array[0] = rt_array[0].GetTexture();
		
		leiska.fullscreen = 0;
		leiska.blendmode = SpriteBlendMode.None;
		leiska.col = Color.White;
		for (int i = 1; i < Levels; i++)
		{
			// The effect gets one source texel in texture units, for example 1/1280 by 1/720 when
			// reading a 1280x720 level 0.
			effect.Parameters[pixelparamname].SetValue(new Vector2(1.0f / rttex_array[i-1].Width, 1.0f / rttex_array[i-1].Height));
			Apexhelper.Graphics.SetRenderTarget(0, rt_array[i]);
			leiska.Show(rttex_array[i - 1], effect);
			Apexhelper.Graphics.ResolveRenderTarget(0);
			rttex_array[i] = rt_array[i].GetTexture();
		}
		Apexhelper.Graphics.SetRenderTarget(0, null);
	}
	
	public void Show(int num)
	{
		leiska.Show(rttex_array[num]);
	}
	
	public void Show(int num, Effect effect)
	{
		leiska.Show(rttex_array[num], effect);
	}
}
}
