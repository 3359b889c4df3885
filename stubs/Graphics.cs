// Stand-in for the XNA Framework 1.0 (Microsoft.Xna.Framework.Graphics): the renderer. It draws
// nothing and keeps only the state that the demo reads back: the render target that is set,
// texture, render target and viewport sizes.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat { Color, Vector2 }
    public enum ResourceUsage { None, AutoGenerateMipMap }
    public enum ResourceManagementMode { Automatic }
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate }
    public enum SaveStateMode { SaveState }
    public enum SpriteEffects { None }
    public enum TextureFilter { Point, Linear }
    public enum TextureAddressMode { Wrap, Clamp }
    public enum CullMode { CullClockwiseFace, CullCounterClockwiseFace }
    public enum IndexElementSize { ThirtyTwoBits }
    public enum PrimitiveType { TriangleList }

    public class GraphicsDevice
    {
        int width, height;
        RenderTarget2D target;

        public RenderState RenderState = new RenderState();
        public SamplerState[] SamplerStates = { new SamplerState() };
        public VertexStream[] Vertices = { new VertexStream() };
        public VertexDeclaration VertexDeclaration;
        public IndexBuffer Indices;

        internal GraphicsDevice(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Viewport Viewport => target == null ? new Viewport(width, height) : new Viewport(target.Width, target.Height);

        /// <summary>
        /// Clears nothing here; XNA fills the bound render target with the color.
        /// </summary>
        public void Clear(Color color) { }

        /// <summary>
        /// The index is ignored and only one target is kept, where XNA keeps one per index.
        /// </summary>
        public void SetRenderTarget(int index, RenderTarget2D renderTarget)
        {
            target = renderTarget;
        }

        public RenderTarget GetRenderTarget(int index) => target;

        public void ResolveRenderTarget(int index) { }

        /// <summary>
        /// Draws nothing, unlike XNA.
        /// </summary>
        public void DrawIndexedPrimitives(PrimitiveType type, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount) { }
    }

    public struct Viewport
    {
        public int Width, Height;

        internal Viewport(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public class RenderState
    {
        public CullMode CullMode;
        public bool AlphaBlendEnable, DepthBufferEnable, MultiSampleAntiAlias;
    }

    public class SamplerState
    {
        public TextureFilter MagFilter, MinFilter;
        public TextureAddressMode AddressU, AddressV;
    }

    public class VertexStream
    {
        public void SetSource(VertexBuffer buffer, int offset, int stride) { }
    }

    public abstract class Texture
    {
    }

    public class Texture2D : Texture
    {
        public int Width { get; }
        public int Height { get; }

        // the content placeholder
        internal Texture2D() : this(null, 1, 1, 1, ResourceUsage.None, SurfaceFormat.Color, ResourceManagementMode.Automatic) { }

        public Texture2D(GraphicsDevice device, int width, int height, int numberLevels, ResourceUsage usage, SurfaceFormat format, ResourceManagementMode mode)
        {
            Width = width;
            Height = height;
        }
    }

    public abstract class RenderTarget
    {
    }

    public class RenderTarget2D : RenderTarget
    {
        public int Width { get; }
        public int Height { get; }

        public RenderTarget2D(GraphicsDevice device, int width, int height, int numberLevels, SurfaceFormat format)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Each call makes a new blank texture of the target's size; in XNA it returns the texture
        /// holding what was drawn.
        /// </summary>
        public Texture2D GetTexture() => new Texture2D(null, Width, Height, 1, ResourceUsage.None, SurfaceFormat.Color, ResourceManagementMode.Automatic);
    }

    // the content placeholder: every technique and parameter name answers
    public class Effect
    {
        public EffectTechnique CurrentTechnique = new EffectTechnique();
        public EffectTechniqueCollection Techniques = new EffectTechniqueCollection();
        public EffectParameterCollection Parameters = new EffectParameterCollection();

        internal Effect() { }

        public void Begin() { }
        public void End() { }
    }

    public class EffectTechniqueCollection
    {
        /// <summary>
        /// Any name yields a new technique here; XNA yields null for a technique the effect lacks.
        /// </summary>
        public EffectTechnique this[string name] => new EffectTechnique();
    }

    public class EffectTechnique
    {
        public EffectPass[] Passes = { new EffectPass() };
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectParameterCollection
    {
        /// <summary>
        /// Any name yields a new parameter whose SetValue stores nothing; XNA yields null for a
        /// parameter the effect lacks.
        /// </summary>
        public EffectParameter this[string name] => new EffectParameter();
    }

    public class EffectParameter
    {
        public void SetValue(float value) { }
        public void SetValue(int value) { }
        public void SetValue(Vector2 value) { }
        public void SetValue(Matrix value) { }
        public void SetValue(Texture value) { }
    }

    // the content placeholder: every glyph has one size
    public class SpriteFont
    {
        internal SpriteFont() { }

        /// <summary>
        /// Every character counts as 32 by 64, with no line breaks; XNA measures the font's own
        /// glyphs and lines.
        /// </summary>
        public Vector2 MeasureString(string text) => new Vector2(text.Length * 32, 64);
    }

    public class SpriteBatch
    {
        public GraphicsDevice GraphicsDevice { get; }

        public SpriteBatch(GraphicsDevice device)
        {
            GraphicsDevice = device;
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode) { }
        public void Draw(Texture2D texture, Rectangle destination, Color color) { }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? source, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { }
        public void DrawString(SpriteFont font, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { }
        public void End() { }
    }

    public class VertexBuffer
    {
        public VertexBuffer(GraphicsDevice device, int sizeInBytes, ResourceUsage usage, ResourceManagementMode mode) { }
        public void SetData<T>(T[] data) where T : struct { }
    }

    public class IndexBuffer
    {
        public IndexBuffer(GraphicsDevice device, int sizeInBytes, ResourceUsage usage, ResourceManagementMode mode, IndexElementSize elementSize) { }
        public void SetData<T>(T[] data) where T : struct { }
    }

    public struct VertexElement
    {
    }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice device, VertexElement[] elements) { }
    }

    public struct VertexPositionNormalTexture
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;

        public const int SizeInBytes = 32;
        /// <summary>
        /// Three default elements that describe nothing; XNA's array gives position, normal and
        /// texture coordinate formats and offsets.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[3];

        public VertexPositionNormalTexture(Vector3 position, Vector3 normal, Vector2 textureCoordinate)
        {
            Position = position;
            Normal = normal;
            TextureCoordinate = textureCoordinate;
        }
    }
}
