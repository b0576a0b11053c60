// Stand-in for UnityEngine.Texture, Texture2D and TextureFormat (Unity engine): a texture is a
// width x height array of Color pixels, row 0 at the bottom; nothing is drawn.
namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		// A blank asset (Resources.Load of an image file): no pixels.
		public Texture2D() : this(0, 0) { }
		public Texture2D(int width, int height)
		{
			pixels = new Color[width * height];
			this.width = width;
			this.height = height;
		}
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }

		// Copies the given screen area to (destX, destY). The screen stand-in draws nothing, so it is black.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			for (int y = 0; y < (int)source.height && destY + y < height; y++)
				for (int x = 0; x < (int)source.width && destX + x < width; x++)
					pixels[(destY + y) * width + destX + x] = Color.black;
		}
	}
}
