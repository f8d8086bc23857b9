using UnityEngine;

/// <summary>
/// Extension methods on engine types.
/// </summary>
public static class MuseExtensions
{
	/// <summary>
	/// Exact equality of every component, unlike the vectors' own == which allows a small error.
	/// </summary>
	public static bool HardEq(this Vector2 a, Vector2 b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool HardEq(this Vector3 a, Vector3 b)
	{
		return a.x == b.x && a.y == b.y && a.z == b.z;
	}

	/// <summary>
	/// The value (brightness) of the colour in HSV terms: its largest RGB component.
	/// </summary>
	public static float GetHSVValueComponent(this Color c)
	{
		return Mathf.Max(c.r, Mathf.Max(c.g, c.b));
	}
}
