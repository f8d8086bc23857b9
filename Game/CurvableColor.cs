using UnityEngine;

/// <summary>
/// A pair of colours and the colour at any point of the way from one to the other.
/// </summary>
public class CurvableColor
{
	private readonly Color initial;
	private readonly Color target;

	public CurvableColor(Color initial, Color target)
	{
		this.initial = initial;
		this.target = target;
	}

	public Color Initial
	{
		get { return initial; }
	}

	public Color Target
	{
		get { return target; }
	}

	/// <summary>
	/// The colour at progress 0 (Initial) to 1 (Target).
	/// </summary>
	public Color Curve(float progress)
	{
		return Color.Lerp(initial, target, progress);
	}
}
