/*
 * Singleton trout animation that rewinds the rock-lob clip on entry, so each lob plays from its
 * start, then blends it to full weight.
 */
using UnityEngine;

public class TroutLobAnimation : TroutAnimationStrategy
{
    public static readonly TroutLobAnimation Instance = new TroutLobAnimation();

    protected TroutLobAnimation()
    {
    }

    public override void Enter(TroutCharacterControl context)
    {
        base.Enter(context);
        context.animations.RewindAnimation(AnimType.GTRockLob);
        context.animations.BlendAnimation(AnimType.GTRockLob, 1f, 1f);
    }
}
