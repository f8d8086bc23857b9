/*
 * Singleton trout animation whose entry blends the generic idle clip to full weight.
 */
using UnityEngine;

public class TroutIdleAnimation : TroutAnimationStrategy
{
	public static readonly TroutIdleAnimation Instance = new TroutIdleAnimation();

	protected TroutIdleAnimation()
	{
	}

	public override void Enter (TroutCharacterControl context)
    {
		base.Enter (context);
        context.animations.BlendAnimation(AnimType.Idle, 1f, 1f);
	}
}
