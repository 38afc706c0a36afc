// Stand-in for UnityEngine.PlayerPrefs: kept in <data folder>/PlayerPrefs.txt, one "type<TAB>key<TAB>value" line a key, written on each change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// This stub has no DeleteKey or DeleteAll, both of which Unity's PlayerPrefs offers.
	/// </summary>
	public sealed class PlayerPrefs
	{
		internal static Dictionary<string, object> loaded;
		static string loadedFrom;

		static string file { get { return Path.Combine(EngineHost.DataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> prefs {
			get {
				if (loaded != null && loadedFrom == file) return loaded;
				loaded = new Dictionary<string, object>();
				loadedFrom = file;
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file)) {
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = unescape(p[1]), value = unescape(p[2]);
						if (p[0] == "i") loaded[key] = int.Parse(value, CultureInfo.InvariantCulture);
						else if (p[0] == "f") loaded[key] = float.Parse(value, CultureInfo.InvariantCulture);
						else loaded[key] = value;
					}
				return loaded;
			}
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> e in prefs) {
				string type = e.Value is int ? "i" : e.Value is float ? "f" : "s";
				string value = e.Value is float ? ((float)e.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(e.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(escape(e.Key)).Append('\t').Append(escape(value)).Append('\n');
			}
			Directory.CreateDirectory(EngineHost.DataPath);
			File.WriteAllText(file, sb.ToString());
		}

		static string escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Each set rewrites the whole file at once here, while Unity keeps changes in memory until
		/// Save or a normal quit writes them to disk.
		/// </summary>
		static void set(string key, object value) { prefs[key] = value; Save(); }
		static T get<T>(string key, T defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }

		public static void SetInt(string key, int value) { set(key, value); }
		public static void SetFloat(string key, float value) { set(key, value); }
		public static void SetString(string key, string value) { set(key, value); }
		public static int GetInt(string key) { return get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return get(key, defaultValue); }
		public static float GetFloat(string key) { return get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return get(key, defaultValue); }
		public static string GetString(string key) { return get(key, ""); }
		public static string GetString(string key, string defaultValue) { return get(key, defaultValue); }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
	}
}
