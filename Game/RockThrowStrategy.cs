/*
 * Trout's single rock throw. It binds the throw animation signals to the shared handlers and
 * counts each use. It keeps the base ShouldThrowAgain of false, so every done signal ends the
 * strategy; DidThrow and Reset have nothing to track.
 */
using UnityEngine;

public class RockThrowStrategy : TroutThrowsRock {
	protected RockThrowStrategy () {
		AddAnimationSignal(AnimationSignalNames.TROUT_THROW_GRAB, TroutGrabbedRock);
		AddAnimationSignal(AnimationSignalNames.TROUT_THROW_THROW, TroutThrewRock);
		AddAnimationSignal(AnimationSignalNames.TROUT_THROW_DONE, TroutThrowDone);
	}
	
	public static readonly RockThrowStrategy Instance = new RockThrowStrategy();

	public override void Enter (TroutCharacterControl context) {
		base.Enter (context);
		context.numTimesPerformed.throwRock++;
        context.animationStrategy = TroutThrowAnimation.Instance;
    }
	
	protected override void DidThrow(TroutCharacterControl context) {
	}

	protected override ThrowDescription GetDescription (TroutCharacterControl context) {
		return context.throwProperties;
	}
	
	protected override void Reset (TroutCharacterControl context) {
	}
}
