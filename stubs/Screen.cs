// Stand-in for UnityEngine.Screen: 1024x768 unless the host sets a resolution.
namespace UnityEngine
{
	public static class Screen
	{
		static int _width = 1024, _height = 768;

		public static int width { get { return _width; } }
		public static int height { get { return _height; } }
		public static bool fullScreen;

		public static void SetResolution(int width, int height, bool fullscreen) { _width = width; _height = height; fullScreen = fullscreen; }
	}
}
