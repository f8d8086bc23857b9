/*
 * Singleton falcon animation whose entry blends the left-peck clip to full weight without
 * rewinding it.
 */
using UnityEngine;

public class VulturePeckAnimation : FalconAnimationStrategy
{
    public static readonly VulturePeckAnimation Instance = new VulturePeckAnimation();

    protected VulturePeckAnimation()
    {
    }

    public override void Enter(FalconCharacterControl context)
    {
        base.Enter(context);
		context.animations.BlendAnimation(AnimType.FEPeckLeft, 1f, 1f);
    }
}
