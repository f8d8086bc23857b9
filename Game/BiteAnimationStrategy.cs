/*
 * Plays the bite-grab animation on top of the fall animation strategy, shared through one
 * instance. On entry it plays the grab. While active it blends the hang in once the bite-grab
 * timer has under 0.1 seconds left. On exit it blends the hang out and plays the jump only if the
 * character is moving sideways.
 */
using UnityEngine;
public class BiteAnimationStrategy : FallAnimationStrategy<BiteyCharacterControl>
{
	public static readonly BiteAnimationStrategy Instance = new BiteAnimationStrategy();
	protected BiteAnimationStrategy()
	{
	}

	public override void Enter(BiteyCharacterControl context)
	{
		base.Enter(context);
		context.animations.PlayAnimation(AnimType.BiteGrab);
	}

	public override void Exit(BiteyCharacterControl context)
	{
		base.Exit(context);
		context.animations.BlendAnimation(AnimType.BiteHang, 0f, 4f);
		if (context.absoluteHorizontalVelocity > 0f)
		{
			context.animations.PlayAnimation(AnimType.BiteJump);
		}
	}

	public override void DoAnimation(BiteyCharacterControl context)
	{
		base.DoAnimation(context);
		if (context.timers[BiteLogicStrategy.BITE_GRAB_TIMER].Remaining < 0.1f)
		{
			context.animations.BlendAnimation(AnimType.BiteHang, 1f, 4f);
		}
	}
}
