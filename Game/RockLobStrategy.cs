/*
 * Trout's repeated lob. It binds the lob animation signals to the shared throw handlers and counts
 * each throw in currentRockLobCount. It keeps throwing until the count reaches rockLobCount, and
 * clears the count on exit and on reset.
 */
using UnityEngine;

public class RockLobStrategy : TroutThrowsRock {
	protected RockLobStrategy () {
		AddAnimationSignal(AnimationSignalNames.TROUT_LOB_GRAB, TroutGrabbedRock);
		AddAnimationSignal(AnimationSignalNames.TROUT_LOB_THROW, TroutThrewRock);
		AddAnimationSignal(AnimationSignalNames.TROUT_LOB_DONE, TroutThrowDone);
	}
	
	public static readonly RockLobStrategy Instance = new RockLobStrategy();

	public override void Enter (TroutCharacterControl context) {
		base.Enter (context);
		context.numTimesPerformed.lobRock++;
        context.animationStrategy = TroutLobAnimation.Instance;
    }
	public override void Exit (TroutCharacterControl context) {
		base.Exit (context);
        context.currentRockLobCount = 0;
	}
	
	protected override ThrowDescription GetDescription (TroutCharacterControl context) {
		return context.lobProperties;
	}

    protected override void DidThrow(TroutCharacterControl context) {
        context.currentRockLobCount++;
    }

	/// <summary>
	/// With rockLobCount 3, the first two throws leave the count at 1 and then 2, so TroutThrowDone
	/// keeps this strategy. After the third throw the count equals 3, so it resets and picks the
	/// next action.
	/// </summary>
	protected override bool ShouldThrowAgain (TroutCharacterControl context) {
        return context.currentRockLobCount < context.rockLobCount;
	}
	
	protected override void Reset (TroutCharacterControl context) {
        context.currentRockLobCount = 0;
	}
}
