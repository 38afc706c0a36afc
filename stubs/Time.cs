// Stand-in for UnityEngine.Time on the simulated clock (a fixed step a frame).
namespace UnityEngine
{
	public sealed class Time
	{
		public static float time { get { return (float)EngineHost.clock; } }
		public static float realtimeSinceStartup { get { return (float)EngineHost.clock; } }
		public static float timeSinceLevelLoad { get { return (float)(EngineHost.clock - EngineHost.levelLoadTime); } }
	}
}
