/* Stand-in for the game engine: seedable deterministic random numbers (Random), an xorshift128 generator. */
namespace UnityEngine
{
	public static class Random
	{
		private static int sSeed;
		private static uint s0, s1, s2, s3;

		static Random()
		{
			InitState(0);
		}

		public static int seed { get { return sSeed; } set { InitState(value); } }

		public static void InitState(int seed)
		{
			sSeed = seed;
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
		}

		private static uint next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// In [0, 1], both ends included.
		public static float value { get { return (next() & 0x7FFFFFu) / 8388607f; } }

		// Float range: min and max included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// Int range: max excluded (returns min when max <= min).
		public static int Range(int min, int max)
		{
			return max > min ? min + (int)(next() % (uint)(max - min)) : min;
		}
	}
}
