/* Stand-in for the game engine: asset types as plain holders (Texture, Texture2D, TextAsset, AudioClip, Font, Shader).
   Art is not written: loads answer blank placeholders. */
using System.Collections.Generic;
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

	public enum TextureFormat
	{
		Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5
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

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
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

		public Color GetPixel(int x, int y) { return mPixels[Mathf.Clamp(y, 0, mHeight - 1) * mWidth + Mathf.Clamp(x, 0, mWidth - 1)]; }
		public void SetPixel(int x, int y, Color color) { mPixels[y * mWidth + x] = color; }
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

		// Takes the size of a PNG image; its pixels are not decoded (left blank).
		public bool LoadImage(byte[] data)
		{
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
		public byte[] bytes { get { return mBytes; } }
	}

	public sealed class AudioClip : Object
	{
		internal float mLength = 1f;

		public float length { get { return mLength; } }
	}

	public sealed class Font : Object
	{
	}

	public sealed class Shader : Object
	{
		private static Dictionary<string, int> sIds = new Dictionary<string, int>();
		internal static List<string> sNames = new List<string>();

		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!sIds.TryGetValue(name, out id))
			{
				id = sNames.Count;
				sIds[name] = id;
				sNames.Add(name);
			}
			return id;
		}
	}
}
