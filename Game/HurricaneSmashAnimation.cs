/*
 * Singleton falcon animation that rewinds the hurricane-smash clip on entry, so each smash plays
 * from its start, then blends it to full weight.
 */
using UnityEngine;

public class HurricaneSmashAnimation : FalconAnimationStrategy
{
    public static readonly HurricaneSmashAnimation Instance = new HurricaneSmashAnimation();

    protected HurricaneSmashAnimation()
    {
    }

    public override void Enter(FalconCharacterControl context)
    {
        base.Enter(context);
        context.animations.RewindAnimation(AnimType.FEHurricaneSmash);
        context.animations.BlendAnimation(AnimType.FEHurricaneSmash, 1f, 1f);
    }
}
