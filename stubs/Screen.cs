// Stand-in for UnityEngine.Screen: 1024x768, or the size the GAMEBOOK_SCREEN setting gives (e.g. 768x1024).
namespace UnityEngine
{
	public static class Screen
	{
		static string[] size { get { return (System.Environment.GetEnvironmentVariable("GAMEBOOK_SCREEN") ?? "1024x768").Split('x'); } }
		public static int width { get { return int.Parse(size[0]); } }
		public static int height { get { return int.Parse(size[1]); } }
	}
}
