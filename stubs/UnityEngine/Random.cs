/* Stand-in for the engine's Random: one shared xorshift128 generator. Range(int, int) never
   returns the maximum; Range(float, float) may return either end. Setting seed restarts the
   sequence. */
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed;
		static uint s_X, s_Y, s_Z, s_W;

		static Random()
		{
			seed = Environment.TickCount;
		}

		public static int seed
		{
			get
			{
				return s_Seed;
			}
			set
			{
				s_Seed = value;
				s_X = (uint)value;
				s_Y = s_X * 1812433253u + 1u;
				s_Z = s_Y * 1812433253u + 1u;
				s_W = s_Z * 1812433253u + 1u;
			}
		}

		static uint Next()
		{
			uint t = s_X ^ (s_X << 11);
			s_X = s_Y;
			s_Y = s_Z;
			s_Z = s_W;
			s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
			return s_W;
		}

		public static float Range(float min, float max)
		{
			float t = (Next() & 0x7FFFFF) / 8388607f;
			return min + (max - min) * t;
		}

		// min inclusive, max exclusive; with max below min the result lies in (max, min].
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return (int)(min + (long)(Next() % (uint)((long)max - min)));
			}
			if (min > max)
			{
				return (int)(min - (long)(Next() % (uint)((long)min - max)));
			}
			return min;
		}
	}
}
