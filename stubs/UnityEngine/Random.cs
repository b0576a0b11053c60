// Stand-in for UnityEngine.Random (Unity engine): random numbers from one shared System.Random.
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random rng = new System.Random();

		public static float value { get { return (float)rng.NextDouble(); } }
		// Integer form: max is exclusive; a max at or below min gives min.
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		// Float form: both ends inclusive.
		public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }
	}
}
