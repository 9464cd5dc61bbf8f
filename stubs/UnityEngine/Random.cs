// Stand-in for Unity's Random, drawn from a System.Random.
namespace UnityEngine
{
	public static class Random
	{
		internal static System.Random s_Random = new System.Random();

		// Min inclusive, max exclusive (min when max <= min).
		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }

		// Both ends inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static float value { get { return (float)(s_Random.Next(0, 16777217) / 16777216.0); } }
	}
}
