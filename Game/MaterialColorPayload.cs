using UnityEngine;

/// <summary>
/// Tweens one colour property of a material from its value at the start to targetColor.
/// </summary>
public class MaterialColorPayload : TweenPayload
{
	private readonly Material material;
	private readonly string property;
	public Color targetColor;

	private Color startColor;

	public MaterialColorPayload(Material material, string property, float duration) : base(duration)
	{
		this.material = material;
		this.property = property;
	}

	public override void Start(Tween t)
	{
		startColor = material.GetColor(property);
	}

	public override void Do(Tween t, float curve)
	{
		material.SetColor(property, Color.Lerp(startColor, targetColor, curve));
	}
}
