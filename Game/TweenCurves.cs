/*
 * Turns a CurveName into an easing function from linear progress to curve value, as
 * SwitchResponder does for its tween's Ease. GetFunction builds the power curves from the private
 * EaseIn, EaseOut and EaseInOut factories with exponents 2 to 5, and falls back to linear for any
 * name it does not list. Bounce and elastic curves are written as their ease-out shape, with
 * ease-in as its mirror 1 - f(1 - t).
 */
using System;
using UnityEngine;

/// <summary>
/// Easing curves: each maps progress 0..1 to a curve value that starts at 0 and ends at 1.
/// </summary>
public static class TweenCurves
{
	public static class Bounce
	{
		public static float EaseOut(float t)
		{
			// Four parabolic arcs, each settling on a higher floor; t = 0.5 falls in the second:
			// 0.5 - 0.5455 = -0.0455, and 7.5625 × 0.00207 + 0.75 ≈ 0.766.
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}

		public static float EaseIn(float t) { return 1f - EaseOut(1f - t); }

		public static float EaseInOut(float t) { return t < 0.5f ? EaseIn(t * 2f) * 0.5f : EaseOut(t * 2f - 1f) * 0.5f + 0.5f; }
	}

	public static Func<float, float> GetFunction(CurveName name)
	{
		switch (name)
		{
			case CurveName.Step: return t => t < 1f ? 0f : 1f;
			case CurveName.Linear: return t => t;
			case CurveName.SineEaseIn: return t => 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case CurveName.SineEaseOut: return t => Mathf.Sin(t * Mathf.PI * 0.5f);
			case CurveName.SineEaseInOut: return t => 0.5f - 0.5f * Mathf.Cos(t * Mathf.PI);
			case CurveName.QuadraticEaseIn: return EaseIn(2);
			case CurveName.QuadraticEaseOut: return EaseOut(2);
			case CurveName.QuadraticEaseInOut: return EaseInOut(2);
			case CurveName.CubicEaseIn: return EaseIn(3);
			case CurveName.CubicEaseOut: return EaseOut(3);
			case CurveName.CubicEaseInOut: return EaseInOut(3);
			case CurveName.QuatricEaseIn: return EaseIn(4);
			case CurveName.QuatricEaseOut: return EaseOut(4);
			case CurveName.QuatricEaseInOut: return EaseInOut(4);
			case CurveName.QuinticEaseIn: return EaseIn(5);
			case CurveName.QuinticEaseOut: return EaseOut(5);
			case CurveName.QuinticEaseInOut: return EaseInOut(5);
			case CurveName.BounceEaseIn: return Bounce.EaseIn;
			case CurveName.BounceEaseOut: return Bounce.EaseOut;
			case CurveName.BounceEaseInOut: return Bounce.EaseInOut;
			case CurveName.ElasticEaseIn: return t => 1f - ElasticOut(1f - t);
			case CurveName.ElasticEaseOut: return ElasticOut;
			case CurveName.ElasticEaseInOut: return t => t < 0.5f ? (1f - ElasticOut(1f - t * 2f)) * 0.5f : ElasticOut(t * 2f - 1f) * 0.5f + 0.5f;
			default: return t => t;
		}
	}

	// Power curves: t^p, its mirror, and the two joined at the middle.
	private static Func<float, float> EaseIn(float p) { return t => Mathf.Pow(t, p); }
	private static Func<float, float> EaseOut(float p) { return t => 1f - Mathf.Pow(1f - t, p); }
	/// <summary>
	/// Each half is the power curve squeezed into half the range; with p = 2, t = 0.25 gives 0.5² ×
	/// 0.5 = 0.125 and t = 0.75 gives 1 - 0.5² × 0.5 = 0.875.
	/// </summary>
	private static Func<float, float> EaseInOut(float p) { return t => t < 0.5f ? Mathf.Pow(t * 2f, p) * 0.5f : 1f - Mathf.Pow(2f - t * 2f, p) * 0.5f; }

	private static float ElasticOut(float t)
	{
		// Pinned to 0 and 1 at and beyond the ends; inside, a decaying sine with period 0.3
		// overshoots 1, reaching about 1.354 at t = 0.15, before settling.
		if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
		return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
	}
}
