/*
 * Wraps one render target sized to the preferred back buffer. Call Set, then draw, then Get, which
 * resolves the target into a texture and unbinds slot 0. Show then draws that texture through the
 * overlay.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Apex
{
public class Rendertarget
{
	public RenderTarget2D rt;
	public Texture2D rttex;
	public Overlay leiska;
	
	public Rendertarget(bool mipmaps, SurfaceFormat surfaceformat)
	{
		// A mip count of 0 asks for a full chain when mipmaps is true. rttex only holds a blank
		// texture until Get replaces it with the resolved one.
		rttex = new Texture2D(Apexhelper.Graphics, Apexhelper.GDM.PreferredBackBufferWidth,
		                                Apexhelper.GDM.PreferredBackBufferHeight, mipmaps ? 0 : 1,
		                                mipmaps ? ResourceUsage.AutoGenerateMipMap : ResourceUsage.None, surfaceformat, ResourceManagementMode.Automatic);
		leiska = new Overlay();
		// Formats other than Color are drawn with point sampling.
		if (surfaceformat != SurfaceFormat.Color) leiska.pointsampling = true;
		rt = new RenderTarget2D(Apexhelper.Graphics, Apexhelper.GDM.PreferredBackBufferWidth,
		                                Apexhelper.GDM.PreferredBackBufferHeight, mipmaps ? 0 : 1, surfaceformat);
	}
	
	public void Set()
	{
		Apexhelper.Graphics.SetRenderTarget(0, rt);
	}
	
	public void Get()
	{
		Apexhelper.Graphics.ResolveRenderTarget(0);
		rttex = rt.GetTexture();
		
		Apexhelper.Graphics.SetRenderTarget(0, null);
	}
	
	public void Show()
	{
		leiska.Show(rttex);
	}
	
	public void Show(Effect fx)
	{
		leiska.Show(rttex, fx);
	}
}
}
