/*
 * Singleton falcon animation whose entry blends the sonic-caw clip to full weight without
 * rewinding it.
 */
using UnityEngine;

public class SonicCawAnimation : FalconAnimationStrategy
{
    public static readonly SonicCawAnimation Instance = new SonicCawAnimation();

    protected SonicCawAnimation()
    {
    }

    public override void Enter(FalconCharacterControl context)
    {
        base.Enter(context);
		context.animations.BlendAnimation(AnimType.FESonicCaw, 1f, 1f);
    }
}
