// Stand-in for the Unity engine: UnityEngine.Random, seeded so that every run repeats (InitState reseeds).
using System;

namespace UnityEngine
{
	public static class Random
	{
		public const int DefaultSeed = 12345;

		static System.Random s_random = new System.Random(DefaultSeed);

		/// <summary>Reseeds the generator (the engine stand-in calls it with DefaultSeed on reset).</summary>
		public static void InitState(int seed) { s_random = new System.Random(seed); }

		/// <summary>A number in [0, 1], both ends included.</summary>
		public static float value { get { return (float)(s_random.Next(0, 16777217) / 16777216.0); } }

		/// <summary>A float in [min, max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>An int in [min, max), max excluded; min when max equals min.</summary>
		public static int Range(int min, int max)
		{
			if (max > min) return min + (int)(s_random.NextInt64((long)max - min));
			if (max < min) return max + 1 + (int)(s_random.NextInt64((long)min - max));
			return min;
		}

	}
}
