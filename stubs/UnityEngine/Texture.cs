// Stand-in for the Unity engine: textures. A Texture2D keeps its pixels in memory as Color32, row
// by row from the bottom row up; PNG and JPEG are decoded and PNG encoded for real (StbImageSharp,
// StbImageWriteSharp). There is no graphics card: Apply does nothing.
using System;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24,
		ARGB32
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
		private bool opaque;
		// Row-major from the bottom row up: pixel (x, y) is pixels[y * width + x].
		private Color32[] pixels = new Color32[0];

		private Texture2D() {}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) {}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			texWidth = width;
			texHeight = height;
			opaque = format == TextureFormat.RGB24;
			pixels = new Color32[width * height];
			SetPixels32(pixels);
		}

		public override int width {
			get { return texWidth; }
		}

		public override int height {
			get { return texHeight; }
		}

		/// <summary>
		/// Replaces size and pixels with the PNG or JPEG image in data; false when it does not
		/// decode.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult image;
			try {
				image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			} catch (Exception) {
				return false;
			}
			texWidth = image.Width;
			texHeight = image.Height;
			pixels = new Color32[texWidth * texHeight];
			for (int i = 0; i < pixels.Length; i++) {
				// The image's rows run from the top; ours from the bottom.
				int src = ((texHeight - 1 - i / texWidth) * texWidth + i % texWidth) * 4;
				pixels[i] = new Color32(image.Data[src], image.Data[src + 1], image.Data[src + 2], image.Data[src + 3]);
			}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			byte[] data = new byte[pixels.Length * 4];
			for (int i = 0; i < pixels.Length; i++) {
				Color32 c = pixels[(texHeight - 1 - i / texWidth) * texWidth + i % texWidth];
				data[i * 4] = c.r;
				data[i * 4 + 1] = c.g;
				data[i * 4 + 2] = c.b;
				data[i * 4 + 3] = c.a;
			}
			using (MemoryStream stream = new MemoryStream()) {
				new StbImageWriteSharp.ImageWriter().WritePng(data, texWidth, texHeight, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}

		public Color[] GetPixels()
		{
			return Array.ConvertAll(pixels, c => (Color)c);
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels32(Array.ConvertAll(colors, c => (Color32)c));
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])pixels.Clone();
		}

		/// <summary>
		/// An RGB24 texture has no alpha channel: its pixels are always opaque.
		/// </summary>
		public void SetPixels32(Color32[] colors)
		{
			for (int i = 0; i < pixels.Length; i++) {
				pixels[i] = colors[i];
				if (opaque) {
					pixels[i].a = 255;
				}
			}
		}

		/// <summary>
		/// The pixel at (x, y), y = 0 being the bottom row.
		/// </summary>
		public Color GetPixel(int x, int y)
		{
			return pixels[y * texWidth + x];
		}

		/// <summary>
		/// There is no graphics card to upload to: the pixels are already where they are read.
		/// </summary>
		public void Apply() {}

		/// <summary>
		/// There is no frame buffer, so the pixels read are blank: that area becomes opaque black.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = destY; y < Math.Min(destY + (int)source.height, texHeight); y++) {
				for (int x = destX; x < Math.Min(destX + (int)source.width, texWidth); x++) {
					pixels[y * texWidth + x] = new Color32(0, 0, 0, 255);
				}
			}
		}

		protected internal override void OnObjectDestroyed()
		{
			pixels = new Color32[0];
			texWidth = 0;
			texHeight = 0;
		}
	}
}
