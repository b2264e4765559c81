/*
 * Penner easing curves. Each takes the time elapsed t, the start value b, the change c and the
 * duration d, and returns the eased value: b at t = 0 and b + c at t = d. Time is not clamped, so
 * a caller that lets t run past d gets the curve's continuation (EaseInOutSine then pulses back
 * and forth between b and b + c).
 */
namespace SBS.Math
{
	public static class SBSEasing
	{
		public static float EaseInCubic(float t, float b, float c, float d)
		{
			t /= d;
			return c * t * t * t + b;
		}

		public static float EaseInOutQuad(float t, float b, float c, float d)
		{
			t /= d / 2f;
			if (t < 1f)
			{
				return c / 2f * t * t + b;
			}
			t -= 1f;
			return -c / 2f * (t * (t - 2f) - 1f) + b;
		}

		public static float EaseInOutCirc(float t, float b, float c, float d)
		{
			t /= d / 2f;
			if (t < 1f)
			{
				return -c / 2f * ((float)System.Math.Sqrt(1f - t * t) - 1f) + b;
			}
			t -= 2f;
			return c / 2f * ((float)System.Math.Sqrt(1f - t * t) + 1f) + b;
		}

		public static float EaseInOutSine(float t, float b, float c, float d)
		{
			return -c / 2f * ((float)System.Math.Cos(System.Math.PI * t / d) - 1f) + b;
		}
	}
}
