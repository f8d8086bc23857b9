/*
 * Singleton falcon animation whose entry blends the sweep clip to full weight without rewinding
 * it.
 */
using UnityEngine;

public class WingSweepAnimation : FalconAnimationStrategy
{
    public static readonly WingSweepAnimation Instance = new WingSweepAnimation();

    protected WingSweepAnimation()
    {
    }

    public override void Enter(FalconCharacterControl context)
    {
        base.Enter(context);
        context.animations.BlendAnimation(AnimType.FESweep, 1f, 1f);
    }
}
