/*
 * Base type for animation strategies whose context is the falcon boss controller.
 */
using UnityEngine;

public abstract class FalconAnimationStrategy : AnimationStrategy<FalconCharacterControl>
{
}
