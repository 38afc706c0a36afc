// Stand-in for UnityEngine.Debug: one line a message through EngineHost.log.
namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message) { EngineHost.log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Log("Warning: " + message); }
		public static void LogError(object message) { Log("Error: " + message); }
		/// <summary>
		/// Empty here; Unity draws these in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
