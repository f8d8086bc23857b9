/*
 * Singleton falcon animation whose entry blends the lightning-missile clip to full weight; unlike
 * hurricane smash, it does not rewind the clip first.
 */
using UnityEngine;

public class LightningStrikeAnimation : FalconAnimationStrategy
{
	public static readonly LightningStrikeAnimation Instance = new LightningStrikeAnimation();

    protected LightningStrikeAnimation()
    {
    }

    public override void Enter(FalconCharacterControl context)
    {
        base.Enter(context);
		context.animations.BlendAnimation(AnimType.FELightningMissile, 1f, 1f);
    }
}
