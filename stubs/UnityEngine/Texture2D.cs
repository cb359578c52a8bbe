// Stand-in for UnityEngine.Texture2D: an image kept as a real array of colours (bottom row first),
// read from the blank virtual screen by ReadPixels and written out as a real PNG by EncodeToPNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color[] _pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			_pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
			: this(width, height)
		{
		}

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return _pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && x < width && y >= 0 && y < height)
				_pixels[y * width + x] = color;
		}

		public Color[] GetPixels() { return (Color[])_pixels.Clone(); }

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != _pixels.Length)
				throw new ArgumentException("SetPixels: the array must hold width * height colours.");
			Array.Copy(colors, _pixels, colors.Length);
		}

		/// <summary>Uploads the pixels to the graphics card; there is none, so nothing to do.</summary>
		public void Apply()
		{
		}

		/// <summary>
		/// Copies the source rectangle of the active render target into the texture at (destX, destY).
		/// Nothing is rendered, so the screen (or a RenderTexture) reads as opaque black.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, Color.black);
		}

		/// <summary>The pixels as a PNG file (8-bit RGBA).</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = _pixels[y * width + x];
					raw.WriteByte(c.r);
					raw.WriteByte(c.g);
					raw.WriteByte(c.b);
					raw.WriteByte(c.a);
				}
			}
			var compressed = new MemoryStream();
			using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
				raw.WriteTo(z);

			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			WriteBigEndian(header, 0, (uint)width);
			WriteBigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			var chunk = new byte[data.Length + 12];
			WriteBigEndian(chunk, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++)
				chunk[4 + i] = (byte)type[i];
			Array.Copy(data, 0, chunk, 8, data.Length);
			WriteBigEndian(chunk, 8 + data.Length, Crc32(chunk, 4, data.Length + 4));
			s.Write(chunk, 0, chunk.Length);
		}

		static void WriteBigEndian(byte[] b, int offset, uint v)
		{
			b[offset] = (byte)(v >> 24);
			b[offset + 1] = (byte)(v >> 16);
			b[offset + 2] = (byte)(v >> 8);
			b[offset + 3] = (byte)v;
		}

		static uint Crc32(byte[] b, int offset, int count)
		{
			uint crc = 0xFFFFFFFF;
			for (int i = offset; i < offset + count; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			return ~crc;
		}
	}
}
