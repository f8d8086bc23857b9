using UnityEngine;

/// <summary>
/// Maths helpers and constant vectors for the game's scripts.
/// </summary>
public static class MathLib
{
	public const float Deg2Rad = Mathf.PI / 180f;

	public static readonly Vector2 V2Zero = new Vector2(0f, 0f);
	public static readonly Vector2 V2One = new Vector2(1f, 1f);
	public static readonly Vector3 V3Zero = new Vector3(0f, 0f, 0f);
	public static readonly Vector3 V3One = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 V3Up = new Vector3(0f, 1f, 0f);
	public static readonly Vector3 V3Down = new Vector3(0f, -1f, 0f);

	private static int lastUid;

	public static float Abs(float f) { return f < 0f ? -f : f; }
	public static int Abs(int i) { return i < 0 ? -i : i; }

	/// <summary>
	/// -1, 0 or 1: zero has no sign, so callers can test for standing still.
	/// </summary>
	public static float Sign(float f) { return f > 0f ? 1f : (f < 0f ? -1f : 0f); }

	public static float Min(float a, float b) { return a < b ? a : b; }
	public static float Max(float a, float b) { return a > b ? a : b; }
	public static int Max(int a, int b) { return a > b ? a : b; }

	public static float Clamp(float value, float min, float max)
	{
		return value < min ? min : (value > max ? max : value);
	}

	public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

	public static bool Approximately(float a, float b) { return Mathf.Approximately(a, b); }

	/// <summary>
	/// Wraps an angle in degrees into [0, 360).
	/// </summary>
	public static void ClampAngle(ref float angle)
	{
		angle %= 360f;
		if (angle < 0f) angle += 360f;
	}

	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return Vector3.Lerp(a, b, t); }
	public static Color Lerp(Color a, Color b, float t) { return Color.Lerp(a, b, t); }

	public static void Lerp(ref Vector3 result, Vector3 a, Vector3 b, float t) { result = Vector3.Lerp(a, b, t); }

	public static void Set(ref Vector3 v, float value) { v.x = v.y = v.z = value; }

	public static void Mul(ref Vector3 v, Vector3 by) { v.x *= by.x; v.y *= by.y; v.z *= by.z; }

	public static void Add(ref Vector3 v, Vector3 by) { v.x += by.x; v.y += by.y; v.z += by.z; }

	/// <summary>
	/// Rects overlap when they share some area; touching edges do not count.
	/// </summary>
	public static bool RectsOverlap(Rect a, Rect b)
	{
		return a.xMin < b.xMax && b.xMin < a.xMax && a.yMin < b.yMax && b.yMin < a.yMax;
	}

	/// <summary>
	/// The launch velocity that carries a body from start to target in the given time under the
	/// physics gravity.
	/// </summary>
	public static Vector3 CalculateBallisticVelocity(Vector3 start, Vector3 target, float time)
	{
		return (target - start) / time - Physics.gravity * (0.5f * time);
	}

	/// <summary>
	/// A new id, different from every other one this session and, being seeded from the clock,
	/// unlikely to match one saved in an earlier session.
	/// </summary>
	public static int CreateUid()
	{
		if (lastUid == 0) lastUid = (int) (System.DateTime.UtcNow.Ticks / System.TimeSpan.TicksPerSecond % 1000000) * 1000;
		return ++lastUid;
	}
}
