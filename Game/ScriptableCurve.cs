using UnityEngine;

/// <summary>
/// A curve kept as an asset, so several characters can share it.
/// </summary>
public class ScriptableCurve : ScriptableObject
{
	public AnimationCurve animationCurve = new AnimationCurve();
}
