// Stand-in for the Unity engine: Texture, Texture2D, TextureFormat, RenderTexture. No rendering: a texture holds its
// size and pixel bytes; EncodeToPNG writes a real PNG of that size and LoadImage reads one back.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		BGRA32 = 14,
	}


	public class Texture : Object
	{
		internal int m_width;
		internal int m_height;

		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
	}

	public class Texture2D : Texture
	{
		TextureFormat m_format;
		/// <summary>Rows bottom-up (as Unity), 4 bytes a pixel: r, g, b, a.</summary>
		byte[] m_pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		/// <summary>
		/// mipChain is ignored and no mip levels are kept; Unity builds a mip chain when it is
		/// true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_format = textureFormat;
			Resize(width, height);
		}

		public TextureFormat format { get { return m_format; } }

		void Resize(int w, int h)
		{
			m_width = Math.Max(0, w);
			m_height = Math.Max(0, h);
			m_pixels = new byte[m_width * m_height * 4];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
			int i = (y * m_width + x) * 4;
			m_pixels[i] = ToByte(color.r);
			m_pixels[i + 1] = ToByte(color.g);
			m_pixels[i + 2] = ToByte(color.b);
			m_pixels[i + 3] = ToByte(color.a);
		}

		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

		/// <summary>Nothing is rendered, so the read area becomes opaque black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			// source.x and source.y are ignored and RenderTexture.active is never read, so only
			// the size of source matters; Unity copies from that position of the active render
			// target.
			int w = (int)source.width, h = (int)source.height;
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					SetPixel(destX + x, destY + y, Color.black);
				}
			}
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { ReadPixels(source, destX, destY); }

		/// <summary>
		/// These do nothing because the pixels live only in m_pixels; Unity's Apply uploads changes
		/// to the GPU and, with makeNoLongerReadable true, frees the CPU copy, which always stays
		/// readable here.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public byte[] EncodeToPNG()
		{
			bool alpha = m_format != TextureFormat.RGB24 && m_format != TextureFormat.RGB565;
			int bpp = alpha ? 4 : 3;
			byte[] raw = new byte[m_height * (1 + m_width * bpp)];
			int o = 0;
			for (int row = m_height - 1; row >= 0; row--)
			{
				raw[o++] = 0;
				for (int x = 0; x < m_width; x++)
				{
					int i = (row * m_width + x) * 4;
					raw[o++] = m_pixels[i];
					raw[o++] = m_pixels[i + 1];
					raw[o++] = m_pixels[i + 2];
					if (alpha) raw[o++] = m_pixels[i + 3];
				}
			}
			return Png.Encode(m_width, m_height, alpha, raw);
		}

		/// <summary>Takes the size (and, for 8-bit RGB/RGBA images, the pixels) from PNG data; false if it is not a PNG.</summary>
		public bool LoadImage(byte[] data) { return LoadImage(data, false); }

		/// <summary>
		/// Only PNG data is accepted and markNonReadable is ignored; Unity also decodes JPG data
		/// and, with markNonReadable true, drops the CPU copy. A PNG that DecodePixels rejects,
		/// such as a palette or grayscale one, keeps its size with every pixel zero, where Unity
		/// decodes its pixels.
		/// </summary>
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			int w, h;
			if (!Png.ReadSize(data, out w, out h)) return false;
			// As Unity: an image with alpha loads as RGBA32, one without as RGB24.
			m_format = data.Length > 25 && (data[25] == 6 || data[25] == 4) ? TextureFormat.RGBA32 : TextureFormat.RGB24;
			Resize(w, h);
			byte[] pixels = Png.DecodePixels(data, w, h);
			if (pixels != null) m_pixels = pixels;
			return true;
		}
	}

	/// <summary>PNG writing and (for the stand-in's own output) reading.</summary>
	internal static class Png
	{
		static readonly byte[] s_signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		static uint[] s_crcTable;

		internal static byte[] Encode(int width, int height, bool alpha, byte[] filteredRows)
		{
			MemoryStream ms = new MemoryStream();
			ms.Write(s_signature, 0, s_signature.Length);

			byte[] ihdr = new byte[13];
			WriteBE(ihdr, 0, (uint)width);
			WriteBE(ihdr, 4, (uint)height);
			ihdr[8] = 8;
			ihdr[9] = (byte)(alpha ? 6 : 2);
			ihdr[10] = 0;
			ihdr[11] = 0;
			ihdr[12] = 0;
			WriteChunk(ms, "IHDR", ihdr);

			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
			{
				zs.Write(filteredRows, 0, filteredRows.Length);
			}
			WriteChunk(ms, "IDAT", z.ToArray());
			WriteChunk(ms, "IEND", new byte[0]);
			return ms.ToArray();
		}

		internal static bool ReadSize(byte[] data, out int width, out int height)
		{
			width = 0;
			height = 0;
			if (data == null || data.Length < 24) return false;
			for (int i = 0; i < 8; i++) if (data[i] != s_signature[i]) return false;
			if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R') return false;
			width = (int)ReadBE(data, 16);
			height = (int)ReadBE(data, 20);
			return width > 0 && height > 0;
		}

		/// <summary>Pixels (rows bottom-up, RGBA) of an 8-bit, non-interlaced RGB or RGBA PNG; null for any other kind.</summary>
		internal static byte[] DecodePixels(byte[] data, int width, int height)
		{
			if (data.Length < 33) return null;
			int depth = data[24], colorType = data[25], interlace = data[28];
			if (depth != 8 || interlace != 0 || (colorType != 2 && colorType != 6)) return null;
			int bpp = colorType == 6 ? 4 : 3;
			MemoryStream idat = new MemoryStream();
			int pos = 8;
			while (pos + 8 <= data.Length)
			{
				int len = (int)ReadBE(data, pos);
				string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				if (pos + 12 + len > data.Length) return null;
				if (type == "IDAT") idat.Write(data, pos + 8, len);
				if (type == "IEND") break;
				pos += 12 + len;
			}
			byte[] raw;
			try
			{
				idat.Position = 0;
				MemoryStream outMs = new MemoryStream();
				using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(outMs);
				raw = outMs.ToArray();
			}
			catch (InvalidDataException)
			{
				return null;
			}
			int stride = width * bpp;
			if (raw.Length < height * (stride + 1)) return null;
			byte[] rows = new byte[height * stride];
			for (int y = 0; y < height; y++)
			{
				int f = raw[y * (stride + 1)];
				int src = y * (stride + 1) + 1;
				int dst = y * stride;
				for (int i = 0; i < stride; i++)
				{
					int a = i >= bpp ? rows[dst + i - bpp] : 0;
					int b = y > 0 ? rows[dst - stride + i] : 0;
					int c = (i >= bpp && y > 0) ? rows[dst - stride + i - bpp] : 0;
					int v = raw[src + i];
					switch (f)
					{
						case 1: v += a; break;
						case 2: v += b; break;
						case 3: v += (a + b) / 2; break;
						case 4: v += Paeth(a, b, c); break;
					}
					rows[dst + i] = (byte)v;
				}
			}
			byte[] pixels = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
			{
				int row = height - 1 - y;
				for (int x = 0; x < width; x++)
				{
					int s = y * stride + x * bpp;
					int d = (row * width + x) * 4;
					pixels[d] = rows[s];
					pixels[d + 1] = rows[s + 1];
					pixels[d + 2] = rows[s + 2];
					pixels[d + 3] = bpp == 4 ? rows[s + 3] : (byte)255;
				}
			}
			return pixels;
		}

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c;
			int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			if (pa <= pb && pa <= pc) return a;
			return pb <= pc ? b : c;
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4];
			WriteBE(len, 0, (uint)data.Length);
			s.Write(len, 0, 4);
			byte[] typeAndData = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) typeAndData[i] = (byte)type[i];
			Buffer.BlockCopy(data, 0, typeAndData, 4, data.Length);
			s.Write(typeAndData, 0, typeAndData.Length);
			byte[] crc = new byte[4];
			WriteBE(crc, 0, Crc32(typeAndData));
			s.Write(crc, 0, 4);
		}

		static uint Crc32(byte[] bytes)
		{
			if (s_crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				s_crcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in bytes) crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}

		static void WriteBE(byte[] b, int o, uint v)
		{
			b[o] = (byte)(v >> 24);
			b[o + 1] = (byte)(v >> 16);
			b[o + 2] = (byte)(v >> 8);
			b[o + 3] = (byte)v;
		}

		static uint ReadBE(byte[] b, int o)
		{
			return ((uint)b[o] << 24) | ((uint)b[o + 1] << 16) | ((uint)b[o + 2] << 8) | b[o + 3];
		}
	}

	public class RenderTexture : Texture
	{
		/// <summary>The render target ReadPixels reads from (nothing is drawn into it here).</summary>
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth)
		{
			m_width = width;
			m_height = height;
			this.depth = depth;
		}

		public int depth { get; set; }

		/// <summary>
		/// Always true with nothing allocated; Unity creates the GPU resource here.
		/// </summary>
		public bool Create() { return true; }
		public void Release() { }

		/// <summary>Called by the engine stand-in on reset.</summary>
		internal static void ResetActive() { active = null; }
	}
}
