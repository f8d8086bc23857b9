/*
 * Keeps the player hanging from a bite point. CanTransition claims the point found by ActOn and
 * stores it in activeBite. Enter stops all motion, snaps the controller under the bite locator and
 * starts the grab timer. ParseInput waits for that timer to finish, then activates the tail vine.
 * While no tail parts are attached, jump or down hands control to the fall strategy and starts the
 * release timer. CanTransition checks that release timer before the same point can be bitten
 * again.
 */
using UnityEngine;

public class BiteLogicStrategy : PlayerLogicStrategy<BiteyCharacterControl> {
	public const string BITE_GRAB_TIMER = "biteyBiteGrab";
	public const float BITE_GRAB_TIME = 0.1f;
	public const string BITE_RELEASE_TIMER = "biteyBiteReleaseTimer";
	public const float BITE_RELEASE_TIME_JUMP = 1f;
	public const float BITE_RELEASE_TIME_FALL = 0.3f;
	public const float BITE_KICK_GRACE_TIME = 0.1f;

	public static readonly BiteLogicStrategy Instance = new BiteLogicStrategy();
	protected BiteLogicStrategy () { }

	public override MState stateFlags {
		get {
			return MState.Bite;
		}
	}

	public override void Enter (BiteyCharacterControl context)
	{
		base.Enter (context);
		KillMomentum(context);
		context.biteKickApplied = false;
		context.timers[BITE_GRAB_TIMER].Start(BITE_GRAB_TIME);
		context.skinnedMesh.updateWhenOffscreen = true;
		// The controller sits one full height below the locator. For example, with the locator at
		// y=5 and a height of 2, the controller lands at y=3.
		context.characterController.transform.position = context.biteLocator.position + new Vector3(0, -context.characterController.height, 0);
		context.animationStrategy = BiteAnimationStrategy.Instance;
		context.soundManager.Play (SoundType.BiteFruit);
	}

	public override void Exit (BiteyCharacterControl context)
	{
		base.Exit (context);
		// BiteDone may already have started the timer with the 1s jump time, so it is only
		// restarted with the shorter fall time when nothing is running.
		if (!context.timers [BITE_RELEASE_TIMER].Running) {
			context.timers [BITE_RELEASE_TIMER].Start (BITE_RELEASE_TIME_FALL);
		}
		context.skinnedMesh.updateWhenOffscreen = false;
		context.tailVineManager.Deactivate();
	}

	public override bool CanTransition (BiteyCharacterControl context)
	{
		if (context.states.currentState.canBite && context.states.currentState.inBiteZone) {
			InterBitePoint bitePt = context.playerObject.ActOn<InterBitePoint> ();
			if (bitePt != null) {
				// A different point can be bitten at once; the same point only after the release
				// timer has finished.
				if (bitePt != context.activeBite || context.timers[BITE_RELEASE_TIMER].Finished) {
					context.activeBite = bitePt;
					return true;
				}
			}
		}
		return false;
	}

	public override void ParseInput (BiteyCharacterControl context)
	{
		if (context.states.currentState.canBite) {
			if (context.timers [BITE_GRAB_TIMER].Finished) {
				// vineManager will prevent self-eat if too few parts remain.
				context.tailVineManager.Activate(true);

				// BaseVineManager.AttachedCount indicates a consumption.
				if (context.tailVineManager.AttachedCount == 0) {
					if (context.inputDriver.GetButtonDownFixed (GameInput.Action.Jump)) {
						ApplyBiteKick(context);
						// The jump velocity is initialJumpVelocity scaled by the current state's
						// jumpHeight. It is set after the kick, which only touches horizontal
						// velocity.
						context.verticalForce = context.typeData.initialJumpVelocity * context.states.currentState.jumpHeight;
						BiteDone (context, BITE_RELEASE_TIME_JUMP);
					} else if (context.inputDriver.DirDown) {
						BiteDone (context, BITE_RELEASE_TIME_FALL);
					}
				}
			}
		} else {
			// Losing canBite mid-bite releases with the short fall time.
			KnockedOffBite(context);
		}
	}

	private void ApplyBiteKick(BiteyCharacterControl context) {
		// biteKickApplied is reset in Enter, so the kick is added at most once per bite.
		if(!context.biteKickApplied) {
			// Right wins over left. With no direction held, dir is 0 and the velocity is
			// unchanged.
			float dir = context.inputDriver.DirRight? 1 : context.inputDriver.DirLeft? -1 : 0; 
			context.horizontalVelocity += context.vineKickPower * dir;
			context.biteKickApplied = true;
		}
	}

	private void BiteDone (BiteyCharacterControl context, float releaseTime)
	{
		context.logicStrategy = context.fallStrategy;
		context.timers [BITE_RELEASE_TIMER].Start (releaseTime);
	}

	private void KnockedOffBite (BiteyCharacterControl context)
	{
		BiteDone (context, BITE_RELEASE_TIME_FALL);
	}
	
}
