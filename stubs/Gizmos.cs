// Stand-in for UnityEngine.Gizmos: editor drawing, nothing to do here.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
