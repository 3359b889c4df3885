/*
 * Draws a texture either stretched over a rectangle or rotated and scaled about Apexhelper.Middle,
 * optionally once per pass of a shader effect. Each Show overload first calls Showprep, which
 * sizes the rectangle to the bound render target or the back buffer and opens the SpriteBatch with
 * the chosen blending and sampling; the overload then draws and ends the batch. Callers change the
 * public fields between calls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Apex {
    public class Overlay {
        public SpriteBlendMode blendmode;
        public SpriteBatch sb;
        public Rectangle rect;
        public Color col;
        public int fullscreen;
        public int xpos;
        public int ypos;
        public bool pointsampling;
        public TextureAddressMode addressing;
        /// <summary>
        /// Needs Apexhelper.Graphics and Apexhelper.GDM ready, since it creates the SpriteBatch and
        /// reads the preferred back buffer size.
        /// </summary>
        public Overlay() {
            blendmode = SpriteBlendMode.None;
            sb = new SpriteBatch(Apexhelper.Graphics);
            rect = new Rectangle(0, 0, Apexhelper.GDM.PreferredBackBufferWidth, Apexhelper.GDM.PreferredBackBufferHeight);
            col = Color.TransparentWhite;
            fullscreen = 1;
            xpos = 0;
            ypos = 0;
            pointsampling = false;
            addressing = TextureAddressMode.Clamp;
        }

        private void Showprep() {
            // Width and height are refreshed on every call, so the rectangle follows whichever
            // target is bound at draw time; xpos and ypos only shift it.
            RenderTarget2D temp = (RenderTarget2D)Apexhelper.Graphics.GetRenderTarget(0);
            if (temp == null) {
                rect.Height = Apexhelper.GDM.PreferredBackBufferHeight;
                rect.Width = Apexhelper.GDM.PreferredBackBufferWidth;
            }
            else {
                rect.Height = temp.Height;
                rect.Width = temp.Width;
            }
            rect.X = xpos;
            rect.Y = ypos;
            // Immediate sorting lets the sampler states set just after Begin apply to the draw,
            // and SaveState puts the previous device state back at End.
            sb.Begin(blendmode, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            if (pointsampling) {
                sb.GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.Point;
                sb.GraphicsDevice.SamplerStates[0].MinFilter = TextureFilter.Point;
            }
            else {
                sb.GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.Linear;
                sb.GraphicsDevice.SamplerStates[0].MinFilter = TextureFilter.Linear;
            }
            sb.GraphicsDevice.SamplerStates[0].AddressU = addressing;
            sb.GraphicsDevice.SamplerStates[0].AddressV = addressing;
        }

        public void Show(Texture2D tex) {
            Showprep();
            sb.Draw(tex, rect, col);
            sb.End();
        }
        public void Show(Texture2D tex, float rotation, float scale) {
            Showprep();
            // Here rect is ignored: the origin is the texture centre, so a 256x128 texture uses
            // (128,64) and rotates and scales about the screen middle.
            sb.Draw(tex, Apexhelper.Middle, null, col, rotation, new Vector2(tex.Width / 2f, tex.Height / 2f), scale, SpriteEffects.None, 0f);
            sb.End();
        }

        public void Show(Texture2D tex, Effect effect) {
            Showprep();
            // The sprite is drawn once per pass, between that pass's Begin and End, and the effect
            // ends before the batch does.
            effect.Begin();
            foreach (EffectPass p in effect.CurrentTechnique.Passes) {
                p.Begin();
                sb.Draw(tex, rect, col);
                p.End();
            }
            effect.End();
            sb.End();
        }
        public void Show(Texture2D tex, Effect effect, float rotation, float scale) {
            Showprep();
            effect.Begin();
            foreach (EffectPass p in effect.CurrentTechnique.Passes) {
                p.Begin();
                sb.Draw(tex, Apexhelper.Middle, null, col, rotation, new Vector2(tex.Width / 2f, tex.Height / 2f), scale, SpriteEffects.None, 0f);
                p.End();
            }
            effect.End();
            sb.End();
        }
    }
}
