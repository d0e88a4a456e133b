// Stand-in for Unity's textures and sprites (UnityEngine): Texture2D keeps real pixels and writes real PNG files through StbImageWriteSharp.
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }

	public class Texture : Object
	{
		[SerializeField] private int m_Width;
		[SerializeField] private int m_Height;

		internal Texture() { }

		public int width { get { return m_Width; } internal set { m_Width = value; } }
		public int height { get { return m_Height; } internal set { m_Height = value; } }
	}

	public class Texture2D : Texture
	{
		private static Texture2D white;
		private Color[] pixels;
		public TextureFormat format;
		public int mipmapCount;

		internal Texture2D() : this(0, 0) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			mipmapCount = mipmap ? 1 + (int)Math.Log2(Math.Max(1, Math.Max(width, height))) : 1;
			pixels = new Color[width * height];
		}

		public static Texture2D whiteTexture { get { return white ?? (white = Filled("White", Color.white)); } }

		private static Texture2D Filled(string name, Color c)
		{
			Texture2D t = new Texture2D(4, 4);
			t.name = name;
			for (int i = 0; i < t.pixels.Length; i++)
				t.pixels[i] = c;
			return t;
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }

		public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					if (x + i < width && y + j < height)
						pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
		}

		/// <summary>
		/// Does nothing here because the pixels live only in the array, while Unity uploads them to
		/// the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		// The screen is blank: what is read is opaque black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color[] block = new Color[Math.Max(0, (int)source.width) * Math.Max(0, (int)source.height)];
			for (int i = 0; i < block.Length; i++)
				block[i] = Color.black;
			SetPixels(destX, destY, (int)source.width, (int)source.height, block);
		}

		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24 && format != TextureFormat.RGB565 && format != TextureFormat.DXT1;
			int n = alpha ? 4 : 3;
			byte[] data = new byte[width * height * n];
			for (int y = 0; y < height; y++)
			{
				// Unity's rows run bottom-up, PNG rows top-down.
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[(height - 1 - y) * width + x];
					int o = (y * width + x) * n;
					data[o] = ToByte(c.r);
					data[o + 1] = ToByte(c.g);
					data[o + 2] = ToByte(c.b);
					if (alpha)
						data[o + 3] = ToByte(c.a);
				}
			}
			using (MemoryStream stream = new MemoryStream())
			{
				new ImageWriter().WritePng(data, width, height, alpha ? ColorComponents.RedGreenBlueAlpha : ColorComponents.RedGreenBlue, stream);
				return stream.ToArray();
			}
		}

		private static byte ToByte(float v) { return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f); }
	}

	public class RenderTexture : Texture
	{
		public int depth;

		internal RenderTexture() { }

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		/// <summary>
		/// Allocates nothing and always reports success, unlike Unity, which creates the render
		/// texture on the GPU.
		/// </summary>
		public bool Create() { return true; }
	}

	public class Sprite : Object
	{
		[SerializeField] private Rect m_Rect;

		internal Sprite() { }

		public Rect rect { get { return m_Rect; } }
	}
}
