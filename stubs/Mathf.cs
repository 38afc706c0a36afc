// Stand-in for UnityEngine.Mathf.
namespace UnityEngine
{
	/// <summary>
	/// Only a few of Unity's Mathf members exist in this stub.
	/// </summary>
	public struct Mathf
	{
		public const float Infinity = float.PositiveInfinity;

		public static float Sin(float f) { return (float)System.Math.Sin(f); }
		public static float Abs(float f) { return System.Math.Abs(f); }
		public static int Abs(int i) { return System.Math.Abs(i); }
		public static float Round(float f) { return (float)System.Math.Round(f); }
		public static int RoundToInt(float f) { return (int)System.Math.Round(f); }
		public static int FloorToInt(float f) { return (int)System.Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)System.Math.Ceiling(f); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
		public static int Clamp(int v, int min, int max) { return v < min ? min : (v > max ? max : v); }
		/// <summary>
		/// This is private here, while Unity exposes Mathf.Clamp01 publicly.
		/// </summary>
		static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float InverseLerp(float a, float b, float v) { return a != b ? Clamp01((v - a) / (b - a)) : 0f; }
	}
}
