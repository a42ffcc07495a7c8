/* Stand-in for the game engine: asset types as plain holders (Texture, Texture2D, TextAsset, AudioClip, Shader).
   Art is not written: loads answer blank placeholders. Texture2D really encodes PNG (saved screenshots) and reads its size back. */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int mWidth;
		internal int mHeight;

		public int width { get { return mWidth; } }
		public int height { get { return mHeight; } }
	}

	public sealed class Texture2D : Texture
	{
		private Color[] mPixels;

		public Texture2D(int width, int height)
		{
			mWidth = width;
			mHeight = height;
			mPixels = new Color[width * height];
		}

		private static Texture2D sWhite;

		public static Texture2D whiteTexture
		{
			get
			{
				if (sWhite == null)
				{
					sWhite = new Texture2D(4, 4);
					sWhite.name = "whiteTexture";
					sWhite.SetPixels(new Color[] { Color.white, Color.white, Color.white, Color.white, Color.white, Color.white, Color.white, Color.white,
						Color.white, Color.white, Color.white, Color.white, Color.white, Color.white, Color.white, Color.white });
				}
				return sWhite;
			}
		}

		/// <summary>
		/// Out-of-range coordinates always clamp to the edge, whatever the wrap mode; Unity clamps
		/// or repeats them according to the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return mPixels[Mathf.Clamp(y, 0, mHeight - 1) * mWidth + Mathf.Clamp(x, 0, mWidth - 1)]; }
		public Color[] GetPixels() { return (Color[])mPixels.Clone(); }
		public void SetPixels(Color[] colors) { mPixels = (Color[])colors.Clone(); }

		// Bilinear sample at normalized coordinates, clamped at the edges.
		public Color GetPixelBilinear(float u, float v)
		{
			float x = Mathf.Clamp(u * mWidth - 0.5f, 0f, mWidth - 1), y = Mathf.Clamp(v * mHeight - 0.5f, 0f, mHeight - 1);
			int x0 = (int)x, y0 = (int)y;
			float fx = x - x0, fy = y - y0;
			Color c0 = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			Color c1 = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.Lerp(c0, c1, fy);
		}

		public void Apply()
		{
		}

		// Reads the frame into the texture: the stand-in renders nothing, so the frame is black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					mPixels[Mathf.Clamp(destY + y, 0, mHeight - 1) * mWidth + Mathf.Clamp(destX + x, 0, mWidth - 1)] = Color.black;
				}
			}
		}

		// A real PNG (8-bit RGBA, rows bottom-up as stored), which LoadImage reads back.
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + mWidth * 4];
				for (int y = mHeight - 1; y >= 0; y--)
				{
					for (int x = 0; x < mWidth; x++)
					{
						Color32 c = mPixels[y * mWidth + x];
						row[1 + x * 4] = c.r;
						row[2 + x * 4] = c.g;
						row[3 + x * 4] = c.b;
						row[4 + x * 4] = c.a;
					}
					zlib.Write(row, 0, row.Length);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			writeChunk(png, "IHDR", new byte[] { (byte)(mWidth >> 24), (byte)(mWidth >> 16), (byte)(mWidth >> 8), (byte)mWidth,
				(byte)(mHeight >> 24), (byte)(mHeight >> 16), (byte)(mHeight >> 8), (byte)mHeight, 8, 6, 0, 0, 0 });
			writeChunk(png, "IDAT", raw.ToArray());
			writeChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void writeChunk(Stream stream, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
			data.CopyTo(body, 4);
			uint crc = 0xffffffff;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			crc = ~crc;
			stream.Write(new byte[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length }, 0, 4);
			stream.Write(body, 0, body.Length);
			stream.Write(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
		}

		// Takes the size of a PNG image; its pixels are not decoded (left blank).
		public bool LoadImage(byte[] data)
		{
			// Only PNG data is accepted, and only its size is read; Unity's LoadImage also takes
			// JPG and decodes the pixels.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
			{
				return false;
			}
			mWidth = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			mHeight = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			mPixels = new Color[mWidth * mHeight];
			return true;
		}

		internal override Object cloneAsset()
		{
			Texture2D t = (Texture2D)base.cloneAsset();
			t.mPixels = (Color[])mPixels.Clone();
			return t;
		}
	}

	public class TextAsset : Object
	{
		private byte[] mBytes;

		internal TextAsset(byte[] bytes)
		{
			mBytes = bytes;
		}

		public string text { get { return Encoding.UTF8.GetString(mBytes); } }
	}

	public sealed class AudioClip : Object
	{
		/// <summary>
		/// Every clip lasts 1 s here; Unity reports the length of the loaded audio.
		/// </summary>
		internal float mLength = 1f;

		public float length { get { return mLength; } }
	}

	public sealed class Shader : Object
	{
	}
}
