// Stand-in for the JPGEncoder plug-in: writes a texture to a real JPEG file (through StbImageWriteSharp).
using System.IO;
using StbImageWriteSharp;
using UnityEngine;

public class JPGEncoder
{
	public bool isDone;

	/// <summary>Encodes at once; the threaded flag of the original only changes when the file is ready, and here it is ready on return.</summary>
	public JPGEncoder(Texture2D texture, float quality, string path, bool asynchronous)
	{
		int width = texture.width;
		int height = texture.height;
		Color[] pixels = texture.GetPixels();
		byte[] rgb = new byte[width * height * 3];
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				// Texture rows run bottom-up, image rows top-down.
				Color c = pixels[(height - 1 - y) * width + x];
				int o = (y * width + x) * 3;
				rgb[o] = (byte)(Mathf.Clamp01(c.r) * 255f);
				rgb[o + 1] = (byte)(Mathf.Clamp01(c.g) * 255f);
				rgb[o + 2] = (byte)(Mathf.Clamp01(c.b) * 255f);
			}
		}
		using (FileStream stream = File.Create(path))
		{
			new ImageWriter().WriteJpg(rgb, width, height, ColorComponents.RedGreenBlue, stream, (int)quality);
		}
		isDone = true;
	}
}
