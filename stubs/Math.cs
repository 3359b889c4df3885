// Stand-in for the XNA Framework 1.0 (Microsoft.Xna.Framework): its maths types, computing for
// real; System.Numerics does the matrix work.
using System;
using Num = System.Numerics;

namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public static float ToRadians(float degrees)
        {
            return degrees * (float)Math.PI / 180f;
        }
    }

    public struct Vector2
    {
        public float X, Y;

        public static Vector2 Zero => new Vector2(0, 0);

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 operator /(Vector2 v, float d) => new Vector2(v.X / d, v.Y / d);
    }

    public struct Vector3
    {
        public float X, Y, Z;

        public static Vector3 Zero => new Vector3(0, 0, 0);
        public static Vector3 Up => new Vector3(0, 1, 0);

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        internal Num.Vector3 N => new Num.Vector3(X, Y, Z);

        public float Length() => N.Length();

        public void Normalize()
        {
            float l = Length();
            X /= l;
            Y /= l;
            Z /= l;
        }

        public static float Distance(Vector3 a, Vector3 b) => Subtract(a, b).Length();
        public static Vector3 Subtract(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3 operator *(float s, Vector3 v) => new Vector3(s * v.X, s * v.Y, s * v.Z);
    }

    public struct Matrix
    {
        /// <summary>
        /// The elements stay private here, unlike XNA, whose Matrix exposes M11 to M44 as public
        /// fields.
        /// </summary>
        Num.Matrix4x4 m;

        Matrix(Num.Matrix4x4 m)
        {
            this.m = m;
        }

        public static Matrix CreateScale(Vector3 s) => new Matrix(Num.Matrix4x4.CreateScale(s.N));
        public static Matrix CreateRotationX(float r) => new Matrix(Num.Matrix4x4.CreateRotationX(r));
        public static Matrix CreateRotationY(float r) => new Matrix(Num.Matrix4x4.CreateRotationY(r));
        public static Matrix CreateRotationZ(float r) => new Matrix(Num.Matrix4x4.CreateRotationZ(r));
        public static Matrix CreateTranslation(Vector3 p) => new Matrix(Num.Matrix4x4.CreateTranslation(p.N));
        public static Matrix CreateTranslation(float x, float y, float z) => new Matrix(Num.Matrix4x4.CreateTranslation(x, y, z));

        public static Matrix CreateLookAt(Vector3 position, Vector3 target, Vector3 up)
            => new Matrix(Num.Matrix4x4.CreateLookAt(position.N, target.N, up.N));

        public static Matrix CreatePerspectiveFieldOfView(float fov, float aspect, float near, float far)
            => new Matrix(Num.Matrix4x4.CreatePerspectiveFieldOfView(fov, aspect, near, far));

        public static Matrix operator *(Matrix a, Matrix b) => new Matrix(a.m * b.m);
    }

    public struct Color
    {
        byte r, g, b, a;

        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }

        public Color(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color White => new Color(255, 255, 255);
        public static Color Black => new Color(0, 0, 0);
        public static Color Red => new Color(255, 0, 0);
        public static Color TransparentWhite => new Color(255, 255, 255, 0);
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public void Offset(int x, int y)
        {
            X += x;
            Y += y;
        }
    }
}
