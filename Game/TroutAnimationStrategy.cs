/*
 * Base type for animation strategies whose context is the trout boss.
 */
using UnityEngine;

public abstract class TroutAnimationStrategy : AnimationStrategy<TroutCharacterControl>
{
	
}
