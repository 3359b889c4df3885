/*
 * Keeps the shared graphics device, content manager and screen measures as static state set by
 * Init, which reads the device from the manager, so Init must run after the device exists.
 * Beginframe clears the screen to black and zeroes the VC and FC counters, and Endframe can print
 * them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Apex
{
    public static class Apexhelper
    {
        public static GraphicsDeviceManager GDM;
        public static GraphicsDevice Graphics;
        public static ContentManager Content;

        public static Vector2 Resolution;
        public static Vector2 Middle;
        public static Vector2 Pixel;

        public static Vector3 Campos;

        public static int VC = 0;
        public static int FC = 0;

        public static void Init(GraphicsDeviceManager gdm, ContentManager content)
        {
            GDM = gdm;
            Graphics = gdm.GraphicsDevice;
            Content = content;

            Resolution = new Vector2(gdm.PreferredBackBufferWidth, gdm.PreferredBackBufferHeight);
            Middle = Resolution / 2;
            // For an 800 by 600 back buffer, Middle is (400, 300) and Pixel is (0.00125, about
            // 0.00167), the size of one pixel when the screen spans 0 to 1.
            Pixel = new Vector2(1.0f / Resolution.X, 1.0f / Resolution.Y);
        }

        public static void Beginframe(GameTime gameTime)
        {
            Graphics.Clear(Color.Black);
            VC = 0;
            FC = 0;
        }

        public static void Endframe(GameTime gameTime, float t, Font font, bool showinfo)
        {
            if (showinfo)
                font.Print("T: " + t + " V: " + VC + " F: " + FC, new Vector2(10, 10), 0.125f, false);
        }

        public static double clamp(double x, double min, double max)
        {
            if (x < min) return min;
            if (x > max) return max;
            return x;
        }

        public static float clamp(float x, float min, float max)
        {
            if (x < min) return min;
            if (x > max) return max;
            return x;
        }

        public static double saw(double x)
        {
            // Keeps the fractional part by way of Floor, so -0.25 gives 0.75.
            return x - Math.Floor(x);
        }

        public static double smth(double x)
        {
            x = clamp(x, 0.0, 1.0);
            // Smoothstep curve 3x² − 2x³ on the clamped input: 0.25 gives 0.15625.
            return x * x * (3.0 - 2.0 * x);
        }
    }
}
