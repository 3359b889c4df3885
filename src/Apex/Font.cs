/*
 * Wraps a SpriteFont loaded through Apexhelper.Content together with its own SpriteBatch, and
 * draws one string per call. Colour, rotation and blend mode are public fields that each Print
 * reads, so callers set them beforehand, and they stay set for later calls. Each Print opens and
 * closes its own batch and sets linear filtering for the scaled text.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Apex
{
    public class Font
    {
        public SpriteFont font;
        public SpriteBatch fontbatch;
        public Color color;
        public float rotation;
        public SpriteBlendMode blend;

        public Font(string name)
        {
            font = Apexhelper.Content.Load<SpriteFont>(name);
            fontbatch = new SpriteBatch(Apexhelper.Graphics);
            color = Color.White;
            rotation = 0;
            blend = SpriteBlendMode.AlphaBlend;
        }

        public void Print(string str, Vector2 position, float scale, bool center)
        {
            // Half the measured size, in unscaled font pixels. When center is true this becomes
            // the origin, so position marks the string's centre; a 200x40 string gets origin
            // (100,20). Otherwise position marks the top-left corner.
            Vector2 stringcenter = font.MeasureString(str)/2;

            // SaveState asks End to restore the device state that was saved at Begin.
            fontbatch.Begin(blend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            fontbatch.GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.Linear;
            fontbatch.GraphicsDevice.SamplerStates[0].MinFilter = TextureFilter.Linear;
            fontbatch.DrawString(font, str, position, color, rotation,
                center ? stringcenter : Vector2.Zero, scale, SpriteEffects.None, 0f);
            fontbatch.End();
        }

        /// <summary>
        /// Takes the origin directly, in unscaled string pixels, for text anchored at a point other
        /// than the top-left corner or the centre.
        /// </summary>
        public void Print(string str, Vector2 position, float scale, Vector2 center)
        {
            fontbatch.Begin(blend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            fontbatch.GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.Linear;
            fontbatch.GraphicsDevice.SamplerStates[0].MinFilter = TextureFilter.Linear;
            fontbatch.DrawString(font, str, position, color, rotation,
                center, scale, SpriteEffects.None, 0f);
            fontbatch.End();
        }



    }
}
