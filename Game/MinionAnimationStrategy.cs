/*
 * Singleton falcon animation whose entry blends the summoning clip to full weight; the protected
 * constructor leaves Instance as the shared object.
 */
using UnityEngine;

public class MinionAnimationStrategy : FalconAnimationStrategy
{
    public static readonly MinionAnimationStrategy Instance = new MinionAnimationStrategy();

    protected MinionAnimationStrategy()
    {
    }

    public override void Enter(FalconCharacterControl context)
    {
        base.Enter(context);
		context.animations.BlendAnimation(AnimType.FESummoning, 1f, 1f);
    }
}
