// Stand-in for UnityEngine.Texture, Texture2D and TextureWrapMode: size only; a blank PNG out.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public int width, height;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// Stores only the size; Unity's constructor also allocates the pixel data.
		/// </summary>
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// A blank (transparent) RGBA image of this size.
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[(width * 4 + 1) * height];
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			putInt(ihdr, 0, width);
			putInt(ihdr, 4, height);
			ihdr[8] = 8;
			ihdr[9] = 6;
			chunk(png, "IHDR", ihdr);
			chunk(png, "IDAT", z.ToArray());
			chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void putInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void chunk(MemoryStream png, string type, byte[] data)
		{
			byte[] head = new byte[8];
			putInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			png.Write(head, 0, 8);
			png.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] tail = new byte[4];
			putInt(tail, 0, (int)~crc);
			png.Write(tail, 0, 4);
		}
	}
}
