// Stand-in for the Unity engine (UnityEngine): textures; Texture2D holds blank pixels and encodes them as a real PNG.
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object {
		internal int w, h;
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public sealed class Texture2D : Texture {
		readonly TextureFormat format;
		readonly Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// mipmap is ignored and no mip levels are kept, whereas Unity builds a mip chain when it
		/// is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			w = width;
			h = height;
			this.format = format;
			pixels = new Color[width * height];
		}

		// Nothing is rendered: the region read from the screen is black.
		public void ReadPixels(Rect source, int destX, int destY) {
			// Only the size of source is used; source.x and source.y are ignored, whereas Unity
			// copies from that position of the render target.
			for (int y = destY; y < destY + (int)source.height && y < h; y++)
				for (int x = destX; x < destX + (int)source.width && x < w; x++)
					if (x >= 0 && y >= 0)
						pixels[y * w + x] = Color.black;
		}
		/// <summary>
		/// Empty here; Unity uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }

		public byte[] EncodeToPNG() {
			bool alpha = format != TextureFormat.RGB24;
			int channels = alpha ? 4 : 3;
			var raw = new MemoryStream();
			for (int y = h - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < w; x++) {
					Color c = pixels[y * w + x];
					raw.WriteByte(Byte(c.r));
					raw.WriteByte(Byte(c.g));
					raw.WriteByte(Byte(c.b));
					if (channels == 4)
						raw.WriteByte(Byte(c.a));
				}
			}
			var idat = new MemoryStream();
			using (var z = new ZLibStream(idat, CompressionLevel.Optimal, true))
				raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new MemoryStream();
			WriteInt(ihdr, w);
			WriteInt(ihdr, h);
			ihdr.Write(new byte[] { 8, (byte)(alpha ? 6 : 2), 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", idat.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte Byte(float f) { return (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255f); }
		static void WriteInt(Stream s, int v) {
			s.WriteByte((byte)(v >> 24));
			s.WriteByte((byte)(v >> 16));
			s.WriteByte((byte)(v >> 8));
			s.WriteByte((byte)v);
		}
		static void Chunk(Stream s, string type, byte[] data) {
			byte[] body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++)
				body[i] = (byte)type[i];
			data.CopyTo(body, 4);
			WriteInt(s, data.Length);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) {
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteInt(s, (int)~crc);
		}
	}

	public sealed class RenderTexture : Texture {
		public RenderTexture(int width, int height, int depth) {
			w = width;
			h = height;
		}
		public static RenderTexture active { get; set; }
		public bool Create() { return true; }
	}
}
