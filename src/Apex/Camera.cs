/*
 * Holds a look-at camera's settings as public fields and turns them into view and projection
 * matrices on demand. Callers set Position, Target, Fov and the clip planes, then call a getter,
 * which rebuilds both matrices from the current fields.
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
    public class Camera
    {
        public Vector3 Position, Target, Yvector;
        public float Fov, Znear, Zfar;
        public Matrix Viewmatrix, Projectionmatrix;

        /// <summary>
        /// touched is never cleared in this class, so every getter rebuilds the matrices and picks
        /// up any field changes made since the last call.
        /// </summary>
        bool touched = true;

        public Camera(Vector3 pos)
        {
            Position = pos;
            Target = Vector3.Zero;
            Yvector = Vector3.Up;
            Fov = 60;
            Znear = 0.1f;
            Zfar = 1000;
        }

        public void Calcmatrices()
        {
            // As a side effect, this publishes the eye position through Apexhelper.Campos; zunneli
            // reads its on-screen readouts from there.
            Apexhelper.Campos = Position;
            Viewmatrix = Matrix.CreateLookAt(Position, Target, Yvector);
            // Fov is in degrees. The float cast keeps the aspect ratio out of integer division, so
            // 1280/720 gives 1.777 rather than 1.
            Projectionmatrix = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.ToRadians(Fov),
                (float)Apexhelper.Graphics.Viewport.Width /
                Apexhelper.Graphics.Viewport.Height,
                Znear, Zfar);
        }

        public Matrix Getviewprojmatrix()
        {
            if(touched) Calcmatrices();
            return Viewmatrix*Projectionmatrix;
        }

        public Matrix Getviewmatrix()
        {
            if (touched) Calcmatrices();
            return Viewmatrix;
        }

        public Matrix Getprojectionmatrix()
        {
            if (touched) Calcmatrices();
            return Projectionmatrix;
        }
    }
}
