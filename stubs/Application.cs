// Stand-in for UnityEngine.Application: data folder, platform, language, levels, URLs, quit.
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		public static int targetFrameRate = -1;
		/// <summary>
		/// Fixed here; Unity reports the actual play state, platform and system language.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static string persistentDataPath { get { Directory.CreateDirectory(EngineHost.DataPath); return EngineHost.DataPath; } }
		public static int loadedLevel { get { return EngineHost.loadedLevel; } }
		public static string loadedLevelName { get { return EngineHost.loadedLevelName; } }

		// The level is loaded at the end of the frame.
		public static void LoadLevel(string name) { EngineHost.pendingLevel = name; }
		public static void LoadLevel(int index) { EngineHost.pendingLevel = index; }

		public static void OpenURL(string url) { EngineHost.log("OpenURL: " + url); }
		public static void Quit() { EngineHost.quitRequested = true; EngineHost.everyBehaviour("OnApplicationQuit"); }
	}
}
