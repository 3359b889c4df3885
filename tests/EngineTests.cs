/*
 * Checks two engine pieces without drawing a scene. Music.Play turns milliseconds into show time,
 * one unit per sixteen beats at 143 beats a minute, unless Music.pausetime holds it. A Mesh is
 * built once from a temporary big-endian file and once from the same arrays. Both must agree on
 * counts, positions, texture coordinates and normals summed over the faces sharing each vertex,
 * and each must add to Apexhelper's VC and FC when drawn.
 */
using System;
using System.IO;
using System.Linq;
using Apex;
using Microsoft.Xna.Framework;
using Xunit;

namespace cyvania.Tests
{
    public class EngineTests
    {
        [Fact]
        public void Music_turns_milliseconds_into_show_time_and_holds_at_pausetime()
        {
            Show.Started();
            // 16 × 60000 / 143 ≈ 6713.29 ms; the asserts expect that span to move show time by
            // exactly 1.0, and 43.5 such spans by 43.5.
            double sixteenbeats = 16 * 60000.0 / 143;

            Music.pausetime = 0;
            // Results are compared as differences from t0, so any fixed offset Play applies
            // cancels out.
            double t0 = Music.Play(5000);
            Assert.Equal(1.0, Music.Play(5000 + sixteenbeats) - t0, 4);
            Assert.Equal(43.5, Music.Play(5000 + 43.5 * sixteenbeats) - t0, 4);

            // With pausetime 7.0 Play returns 7.0 whatever milliseconds it is given.
            Music.pausetime = 7.0;
            Assert.Equal(7.0, Music.Play(123456));
        }

        /// <summary>
        /// BitConverter uses the machine's byte order, so on a little-endian machine reversing each
        /// value's four bytes gives the big-endian form the file needs.
        /// </summary>
        static byte[] Big(params float[] values) => values.SelectMany(v => BitConverter.GetBytes(v).Reverse()).ToArray();
        static byte[] Big(params int[] values) => values.SelectMany(v => BitConverter.GetBytes(v).Reverse()).ToArray();

        [Fact]
        public void A_mesh_reads_its_big_endian_file_and_averages_normals_over_faces()
        {
            Show.Started();
            float[] vertices = { 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0, 1 };
            float[] texcoords = { 0, 0, 1, 0, 0, 1, 1, 1 };
            int[] indices = { 0, 1, 2, 0, 3, 2 };
            string file = Path.GetTempFileName();
            // Layout: the ints 4 and 2, then 12 position floats (four xyz), 8 texture coordinate
            // floats (four uv), then 6 int indices for the two triangles.
            File.WriteAllBytes(file, Big(4, 2).Concat(Big(vertices)).Concat(Big(texcoords)).Concat(Big(indices)).ToArray());

            Mesh read = new Mesh(file);
            File.Delete(file);
            Mesh built = new Mesh(vertices, texcoords, indices);

            foreach (Mesh mesh in new[] { read, built })
            {
                Assert.Equal((4, 2, 6), (mesh.vc, mesh.fc, mesh.ic));
                Assert.Equal(new Vector3(0, 0, 1), mesh.Vertices[3].Position);
                Assert.Equal(new Vector2(1, 1), mesh.Vertices[3].TextureCoordinate);
                // face 0 faces +z, face 1 faces -x: the shared edge 0-2 gets both, normalized
                float h = (float)Math.Sqrt(0.5);
                Assert.Equal(new Vector3(-h, 0, h), mesh.Vertices[0].Normal);
                Assert.Equal(new Vector3(0, 0, 1), mesh.Vertices[1].Normal);
                Assert.Equal(new Vector3(-h, 0, h), mesh.Vertices[2].Normal);
                Assert.Equal(new Vector3(-1, 0, 0), mesh.Vertices[3].Normal);

                // Both Draw overloads add the mesh's 4 and 2, so two draws from zero give 8 and 4.
                Apexhelper.VC = Apexhelper.FC = 0;
                mesh.Draw(shared.wobbleeffect);
                mesh.Draw();
                Assert.Equal((8, 4), (Apexhelper.VC, Apexhelper.FC));
            }
        }
    }
}
