// Stand-in for UnityEngine.Resources: reads files under EngineHost.ResourcesPath.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] extensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".png", ".jpg", ".jpeg", ".wav", ".ogg", ".mp3" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (string ext in extensions) {
				string file = Path.Combine(EngineHost.ResourcesPath, path + ext);
				if (!File.Exists(file)) continue;
				Object asset;
				if (!cache.TryGetValue(file, out asset) || asset == null) cache[file] = asset = load(file, ext);
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		static Object load(string file, string ext)
		{
			Object asset;
			if (ext == ".png" || ext == ".jpg" || ext == ".jpeg") {
				int w, h;
				imageSize(File.ReadAllBytes(file), out w, out h);
				// Only the header's width and height are kept; Unity's Texture2D holds the decoded
				// pixels.
				asset = new Texture2D(w, h);
			}
			else if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") asset = new AudioClip();
			else asset = new TextAsset(File.ReadAllBytes(file));
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}

		// Width and height from a PNG header or a JPEG frame marker; 2x2 otherwise.
		internal static void imageSize(byte[] b, out int w, out int h)
		{
			w = h = 2;
			if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P') {
				w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
				h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
				return;
			}
			for (int i = 2; b.Length > 1 && b[0] == 0xFF && b[1] == 0xD8 && i + 8 < b.Length; ) {
				if (b[i] != 0xFF) return;
				int marker = b[i + 1], len = b[i + 2] << 8 | b[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
					h = b[i + 5] << 8 | b[i + 6];
					w = b[i + 7] << 8 | b[i + 8];
					return;
				}
				i += 2 + len;
			}
		}

		/// <summary>
		/// Does nothing and returns nothing here; Unity frees unreferenced assets and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public class TextAsset : Object
	{
		byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return new StreamReader(new MemoryStream(data), true).ReadToEnd(); } }
	}
}
