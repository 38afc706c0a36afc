// Stand-in for UnityEngine.Random: seeded from the clock at start, as the engine does; reproducible from a seed set.
namespace UnityEngine
{
	public static class Random
	{
		static int _seed = System.Environment.TickCount;
		static System.Random rng = new System.Random(_seed);

		public static int seed { get { return _seed; } set { _seed = value; rng = new System.Random(value); } }
		public static float value { get { return (float)rng.NextDouble(); } }
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}
}
