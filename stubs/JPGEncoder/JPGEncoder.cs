// Stand-in for the JPGEncoder script used with Unity: encodes a Texture2D's pixels as a baseline JPEG through the
// JpegLibrary package (YCbCr, no subsampling). Encodes on doEncoding (or the first GetBytes), not on a thread.
using System;
using System.Buffers;
using JpegLibrary;
using UnityEngine;

public class JPGEncoder
{
	readonly byte[,] ycc; // [component, y * width + x], top row first
	readonly int width, height, quality;
	byte[] bytes;

	public bool isDone { get { return bytes != null; } }

	public JPGEncoder(Texture2D texture, float quality)
	{
		width = Math.Max(1, texture.width);
		height = Math.Max(1, texture.height);
		this.quality = Mathf.Clamp((int)quality, 1, 100);
		Color[] pixels = texture.GetPixels();
		ycc = new byte[3, width * height];
		for (int y = 0; y < height; y++)
			for (int x = 0; x < width; x++)
			{
				int src = (height - 1 - y) * width + x; // Unity keeps the bottom row first
				Color c = src < pixels.Length ? pixels[src] : Color.black;
				float r = Mathf.Clamp01(c.r) * 255f, g = Mathf.Clamp01(c.g) * 255f, b = Mathf.Clamp01(c.b) * 255f;
				int i = y * width + x;
				ycc[0, i] = ToByte(0.299f * r + 0.587f * g + 0.114f * b);
				ycc[1, i] = ToByte(128f - 0.168736f * r - 0.331264f * g + 0.5f * b);
				ycc[2, i] = ToByte(128f + 0.5f * r - 0.418688f * g - 0.081312f * b);
			}
	}

	public void doEncoding()
	{
		if (isDone) return;
		JpegEncoder encoder = new JpegEncoder();
		encoder.SetQuantizationTable(JpegStandardQuantizationTable.ScaleByQuality(
			JpegStandardQuantizationTable.GetLuminanceTable(JpegElementPrecision.Precision8Bit, 0), quality));
		encoder.SetQuantizationTable(JpegStandardQuantizationTable.ScaleByQuality(
			JpegStandardQuantizationTable.GetChrominanceTable(JpegElementPrecision.Precision8Bit, 1), quality));
		encoder.SetHuffmanTable(true, 0, JpegStandardHuffmanEncodingTable.GetLuminanceDCTable());
		encoder.SetHuffmanTable(false, 0, JpegStandardHuffmanEncodingTable.GetLuminanceACTable());
		encoder.SetHuffmanTable(true, 1, JpegStandardHuffmanEncodingTable.GetChrominanceDCTable());
		encoder.SetHuffmanTable(false, 1, JpegStandardHuffmanEncodingTable.GetChrominanceACTable());
		encoder.AddComponent(1, 0, 0, 0, 1, 1);
		encoder.AddComponent(2, 1, 1, 1, 1, 1);
		encoder.AddComponent(3, 1, 1, 1, 1, 1);
		encoder.SetInputReader(new Reader(this));
		ArrayBufferWriter<byte> output = new ArrayBufferWriter<byte>();
		encoder.SetOutput(output);
		encoder.Encode();
		bytes = output.WrittenSpan.ToArray();
	}

	public byte[] GetBytes()
	{
		doEncoding();
		return bytes;
	}

	static byte ToByte(float v)
	{
		return (byte)Mathf.Clamp(Mathf.RoundToInt(v), 0, 255);
	}

	// Hands JpegLibrary 8x8 blocks of one component, repeating the edge pixels past the image's border.
	class Reader : JpegBlockInputReader
	{
		readonly JPGEncoder e;

		public Reader(JPGEncoder encoder) { e = encoder; }

		public override int Width { get { return e.width; } }
		public override int Height { get { return e.height; } }

		public override void ReadBlock(ref short blockRef, int componentIndex, int x, int y)
		{
			Span<short> block = System.Runtime.InteropServices.MemoryMarshal.CreateSpan(ref blockRef, 64);
			for (int j = 0; j < 8; j++)
				for (int i = 0; i < 8; i++)
				{
					int px = Math.Min(x + i, e.width - 1), py = Math.Min(y + j, e.height - 1);
					block[j * 8 + i] = e.ycc[componentIndex, py * e.width + px];
				}
		}
	}
}
