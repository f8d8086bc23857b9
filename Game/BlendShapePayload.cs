/// <summary>
/// Blends a BlendTargetAnimator from its current shape to the shape TargetIndex names.
/// </summary>
public class BlendShapePayload : TweenPayload
{
	public int TargetIndex;

	private readonly BlendTargetAnimator animator;

	public BlendShapePayload(BlendTargetAnimator animator, float duration) : base(duration)
	{
		this.animator = animator;
	}

	public override void Start(Tween t)
	{
		animator.TargetIndex = TargetIndex;
	}

	public override void Do(Tween t, float curve)
	{
		animator.SetAlpha(curve);
	}
}
