/*
 * Reads a triangle mesh from a binary file of big-endian 32-bit values, or takes it from ready
 * arrays, and turns it into GPU vertex and index buffers on Apexhelper.Graphics. Both constructors
 * hand their arrays to buildmesh, which also derives smoothed per-vertex normals from the faces.
 * To draw, Preparedraw binds the declaration, vertex stream 0 and index buffer, and then
 * Drawprimitives issues one indexed triangle-list call. Drawprimitives relies on that binding, so
 * it must follow Preparedraw. Draw(Effect) binds once and draws once per effect pass.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Apex
{
	public class Mesh
	{
		VertexBuffer Vertexbuffer;
		public VertexPositionNormalTexture[] Vertices;
		public IndexBuffer Indices;
		
		public int vc, fc, ic;
		VertexDeclaration Declaration;
		
		/// <summary>
		/// Reverses the four bytes before BitConverter, so the file is read as big-endian on a
		/// little-endian host: bytes 00 00 00 05 give 5.
		/// </summary>
		public static int readInt(FileStream f)
		{
			byte[] b = new byte[4];
			f.Read(b, 0, 4);
			
			return BitConverter.ToInt32(new byte[] { b[3], b[2], b[1], b[0] }, 0);
		}
		
		public static float readFloat(FileStream f)
		{
			byte[] b = new byte[4];
			f.Read(b, 0, 4);
			
			return BitConverter.ToSingle(new byte[] { b[3], b[2], b[1], b[0] }, 0);
		}
		
		/// <summary>
		/// The file holds the vertex count, the face count, all positions (three floats each), all
		/// texture coordinates (two floats each), then face indices (three ints each). For example,
		/// 4 vertices and 2 faces take 8+48+32+24 = 112 bytes.
		/// </summary>
		public Mesh(String filename)
		{
			
			FileStream f = File.OpenRead(filename);
			
			int verts = readInt(f);
			int faces = readInt(f);
			
			float[] vertices = new float[verts*3];
			float[] texcoords = new float[verts*2];
			int[] indices = new int[faces*3];
			
			int i;
			
			for (i = 0; i < verts; i++)
			{
				vertices[i*3] = readFloat(f);
				vertices[i*3+1] = readFloat(f);
				vertices[i*3+2] = readFloat(f);
			}

			for (i = 0; i < verts; i++)
			{
				texcoords[i*2] = readFloat(f);
				texcoords[i*2+1] = readFloat(f);
			}

			for (i = 0; i < faces; i++)
			{
				indices[i*3] = readInt(f);
				indices[i*3+1] = readInt(f);
				indices[i*3+2] = readInt(f);
			}
			
			f.Close();
			
			buildmesh(vertices, texcoords, indices);
				

		}
		
		/// <summary>
		/// The arrays must follow the file's layout: three floats per position, two per texture
		/// coordinate, and index triples naming vertex numbers.
		/// </summary>
		public Mesh(float[] vertices, float[] texcoords, int[] indices)
		{
			buildmesh(vertices, texcoords, indices);
		}

		private void buildmesh(float[] vertices, float[] texcoords, int[] indices)
		{
			int i;

			// Counts come from array lengths by integer division, so trailing elements that don't
			// fill a triple are left out of vc and fc.
			ic = indices.Length;
			fc = ic/3;
			vc = vertices.Length/3;
			
			// The byte size is 4 per index because the buffer uses 32-bit indices.
			Indices = new IndexBuffer(Apexhelper.Graphics, 4*ic, ResourceUsage.None, ResourceManagementMode.Automatic, IndexElementSize.ThirtyTwoBits);
			Indices.SetData(indices);
			
			
			Vertices = new VertexPositionNormalTexture[vc];
			
			for (i = 0; i < vc; i++)
			{
				Vertices[i] = new VertexPositionNormalTexture(
					new Vector3(vertices[i*3+0], vertices[i*3+1], vertices[i*3+2]),
					Vector3.Zero,
					new Vector2(texcoords[i*2+0], texcoords[i*2+1]));
			}
			
			for (i = 0; i < fc; i++)
			{
				// The face normal is the cross product of (a−c) and (b−c), normalised so every
				// face adds equal weight whatever its area. Its direction follows the triangle's
				// winding.
				Vector3 n = Vector3.Zero;

				int ia = indices[i*3+0];
				int ib = indices[i*3+1];
				// This local ic hides the field ic, so the field keeps the index count.
				int ic = indices[i*3+2];

				Vector3 v1 = Vector3.Subtract(new Vector3(vertices[ia*3], vertices[ia*3+1], vertices[ia*3+2]), new Vector3(vertices[ic*3], vertices[ic*3+1], vertices[ic*3+2]));
				Vector3 v2 = Vector3.Subtract(new Vector3(vertices[ib*3], vertices[ib*3+1], vertices[ib*3+2]), new Vector3(vertices[ic*3], vertices[ic*3+1], vertices[ic*3+2]));

				// crossproduct of taken vectors
				n.X = v1.Y * v2.Z - v1.Z * v2.Y;
				n.Y = v1.Z * v2.X - v1.X * v2.Z;
				n.Z = v1.X * v2.Y - v1.Y * v2.X;
				n.Normalize();

				Vertices[ia].Normal.X += n.X;
				Vertices[ia].Normal.Y += n.Y;
				Vertices[ia].Normal.Z += n.Z;

				Vertices[ib].Normal.X += n.X;
				Vertices[ib].Normal.Y += n.Y;
				Vertices[ib].Normal.Z += n.Z;

				Vertices[ic].Normal.X += n.X;
				Vertices[ic].Normal.Y += n.Y;
				Vertices[ic].Normal.Z += n.Z;
			}
			
			// Normalising the summed face normals gives each vertex the averaged direction of the
			// faces that share it.
			for (i = 0; i < vc; i++)
			{
				Vertices[i].Normal.Normalize();
			}

			// The buffer size in bytes is the vertex stride times vc.
			Vertexbuffer = new VertexBuffer(Apexhelper.Graphics, VertexPositionNormalTexture.SizeInBytes*vc, ResourceUsage.None, ResourceManagementMode.Automatic);
			Vertexbuffer.SetData(Vertices);
			
			Declaration = new VertexDeclaration(Apexhelper.Graphics, VertexPositionNormalTexture.VertexElements);
		}
		
		public void Draw()
		{
			Preparedraw();
			Drawprimitives();
		}

		public void Draw(Effect effect)
		{
			Preparedraw();
			
			effect.Begin();
			foreach (EffectPass pass in effect.CurrentTechnique.Passes)
			{
				pass.Begin();
				Drawprimitives();
				pass.End();
			}
			
			effect.End();
			
			
		}
		
		public void Preparedraw()
		{
			Apexhelper.Graphics.VertexDeclaration = Declaration;
			Apexhelper.Graphics.Vertices[0].SetSource(Vertexbuffer, 0, VertexPositionNormalTexture.SizeInBytes);
			Apexhelper.Graphics.Indices = Indices;
		}
		
		/// <summary>
		/// VC and FC grow on every call, so Draw(Effect) with two passes adds the counts twice.
		/// </summary>
		public void Drawprimitives()
		{
			Apexhelper.VC += vc;
			Apexhelper.FC += fc;
			
			Apexhelper.Graphics.DrawIndexedPrimitives(PrimitiveType.TriangleList,
				0,
				0,
				vc,
				0,
				fc);
		}
	}
}
