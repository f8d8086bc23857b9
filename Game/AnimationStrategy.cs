/*
 * Pairs an animation hook with the strategy base as one shared instance per context type. The
 * untyped DoAnimation casts the controller to ContextT and forwards it to an overridable typed
 * hook.
 */
using UnityEngine;

public class AnimationStrategy<ContextT> : Strategy<ContextT>, IAnimationStrategy<ContextT> where ContextT : NuevoCharacterControl{
	protected AnimationStrategy(){}
	
	public static readonly AnimationStrategy<ContextT> Instance = new AnimationStrategy<ContextT>();

	public void DoAnimation (NuevoCharacterControl context) {
		this.DoAnimation(context as ContextT);
	}

	public virtual void DoAnimation (ContextT context) {}
}
