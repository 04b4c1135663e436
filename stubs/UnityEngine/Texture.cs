// Stand-in for the Unity engine: textures. A Texture2D keeps its pixels in memory as Color32, row
// by row from the bottom row up; PNG and JPEG are decoded and PNG encoded for real (StbImageSharp,
// StbImageWriteSharp). There is no graphics card: Apply only marks the pixels as uploaded.
using System;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public class Texture : Object
	{
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

		public virtual int width {
			get { return 0; }
		}

		public virtual int height {
			get { return 0; }
		}
	}

	public class Texture2D : Texture
	{
		private int texWidth;
		private int texHeight;
		private TextureFormat textureFormat = TextureFormat.ARGB32;
		// Row-major from the bottom row up: pixel (x, y) is pixels[y * width + x].
		private Color32[] pixels = new Color32[0];

		private Texture2D() {}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) {}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			if (width < 0 || height < 0) {
				throw new ArgumentException("texture size must not be negative");
			}
			texWidth = width;
			texHeight = height;
			textureFormat = format;
			pixels = blank(width, height);
		}

		public override int width {
			get { return texWidth; }
		}

		public override int height {
			get { return texHeight; }
		}

		public TextureFormat format {
			get { return textureFormat; }
		}

		/// <summary>
		/// Replaces size and pixels with the PNG or JPEG image in data. Returns false, and leaves
		/// the texture as it was, when data holds neither or does not decode.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 4) {
				return false;
			}
			bool png = data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			bool jpeg = data[0] == 0xFF && data[1] == 0xD8;
			if (!png && !jpeg) {
				return false;
			}
			StbImageSharp.ImageResult image;
			try {
				image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			} catch (Exception) {
				return false;
			}
			if (image == null || image.Data == null || image.Width <= 0 || image.Height <= 0) {
				return false;
			}
			int w = image.Width;
			int h = image.Height;
			Color32[] loaded = new Color32[w * h];
			byte[] rgba = image.Data;
			for (int row = 0; row < h; row++) {
				// The image's rows run from the top; ours from the bottom.
				int src = row * w * 4;
				int dst = (h - 1 - row) * w;
				for (int x = 0; x < w; x++, src += 4) {
					loaded[dst + x] = new Color32(rgba[src], rgba[src + 1], rgba[src + 2], rgba[src + 3]);
				}
			}
			texWidth = w;
			texHeight = h;
			textureFormat = png ? TextureFormat.ARGB32 : TextureFormat.RGB24;
			pixels = loaded;
			return true;
		}

		/// <summary>
		/// The pixels as a PNG file: RGB for an RGB24 texture, else RGBA. An empty texture gives an
		/// empty array.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			if (texWidth == 0 || texHeight == 0) {
				return new byte[0];
			}
			bool alpha = textureFormat != TextureFormat.RGB24;
			int channels = alpha ? 4 : 3;
			byte[] data = new byte[texWidth * texHeight * channels];
			int dst = 0;
			for (int row = 0; row < texHeight; row++) {
				int src = (texHeight - 1 - row) * texWidth;
				for (int x = 0; x < texWidth; x++) {
					Color32 c = pixels[src + x];
					data[dst++] = c.r;
					data[dst++] = c.g;
					data[dst++] = c.b;
					if (alpha) {
						data[dst++] = c.a;
					}
				}
			}
			using (MemoryStream stream = new MemoryStream()) {
				StbImageWriteSharp.ImageWriter writer = new StbImageWriteSharp.ImageWriter();
				writer.WritePng(data, texWidth, texHeight,
					alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue,
					stream);
				return stream.ToArray();
			}
		}

		public Color[] GetPixels()
		{
			Color[] result = new Color[pixels.Length];
			for (int i = 0; i < pixels.Length; i++) {
				result[i] = pixels[i];
			}
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length < pixels.Length) {
				throw new ArgumentException("SetPixels: the array holds fewer than width * height colours");
			}
			for (int i = 0; i < pixels.Length; i++) {
				pixels[i] = stored(colors[i]);
			}
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])pixels.Clone();
		}

		public void SetPixels32(Color32[] colors)
		{
			if (colors == null || colors.Length < pixels.Length) {
				throw new ArgumentException("SetPixels32: the array holds fewer than width * height colours");
			}
			for (int i = 0; i < pixels.Length; i++) {
				pixels[i] = stored(colors[i]);
			}
		}

		/// <summary>
		/// The pixel at (x, y), y = 0 being the bottom row; coordinates outside are clamped or
		/// wrapped after wrapMode. An empty texture gives clear black.
		/// </summary>
		public Color GetPixel(int x, int y)
		{
			if (texWidth == 0 || texHeight == 0) {
				return Color.clear;
			}
			return pixels[place(y, texHeight) * texWidth + place(x, texWidth)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= texWidth || y >= texHeight) {
				return;
			}
			pixels[y * texWidth + x] = stored(color);
		}

		/// <summary>
		/// There is no graphics card to upload to: the pixels are already where they are read.
		/// </summary>
		public void Apply() {}

		/// <summary>
		/// Copies the source rectangle of the screen to (destX, destY). There is no frame buffer, so
		/// the pixels read are blank: that area becomes opaque black.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = (int)source.width;
			int h = (int)source.height;
			Color32 black = new Color32(0, 0, 0, 255);
			for (int y = Math.Max(destY, 0); y < Math.Min(destY + h, texHeight); y++) {
				for (int x = Math.Max(destX, 0); x < Math.Min(destX + w, texWidth); x++) {
					pixels[y * texWidth + x] = black;
				}
			}
		}

		protected internal override void OnObjectDestroyed()
		{
			pixels = new Color32[0];
			texWidth = 0;
			texHeight = 0;
		}

		private int place(int v, int size)
		{
			if (wrapMode == TextureWrapMode.Repeat) {
				v %= size;
				return v < 0 ? v + size : v;
			}
			return v < 0 ? 0 : (v >= size ? size - 1 : v);
		}

		/// <summary>
		/// An RGB24 texture has no alpha channel: its pixels are always opaque.
		/// </summary>
		private Color32 stored(Color32 c)
		{
			if (textureFormat == TextureFormat.RGB24) {
				c.a = 255;
			}
			return c;
		}

		private Color32[] blank(int width, int height)
		{
			Color32[] result = new Color32[width * height];
			if (textureFormat == TextureFormat.RGB24) {
				for (int i = 0; i < result.Length; i++) {
					result[i].a = 255;
				}
			}
			return result;
		}
	}
}
