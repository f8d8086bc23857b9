/*
 * Attaches the player to a vine manager and drives climbing, swinging and jumping off.
 * CanTransition finds a vine through ActOn and checks it with VineIsValid. It then stores the
 * manager and the attach context returned by SignalAttach, which every later step reads. Enter
 * converts horizontal speed into swing power and starts the grab timer. Each frame, UpdateGraphics
 * moves the player along the vine, aligns the graphics to the segment and places the controller at
 * the attach locator. ParseInput swings or releases. Exit detaches, starts the release timer and
 * remembers the vine in lastVine.
 */
using UnityEngine;

public class VineLogicStrategy<ContextT> : PlayerLogicStrategy<ContextT> where ContextT: PlayerCharacterControl {
	public const string VINE_RELEASE_TIMER = "vineRelease";
	public const string VINE_GRAB_TIMER = "vineGrab";
	
	public static readonly VineLogicStrategy<ContextT> Instance = new VineLogicStrategy<ContextT>();
	protected VineLogicStrategy() { }

	public override void Enter (ContextT context)
	{
		base.Enter (context);
		context.verticalForce = 0;
		// The power is read before horizontal velocity is zeroed. For example, a velocity of 2
		// becomes a power of 10.
		context.activeVine.SetPower(context.horizontalVelocity * 5);
		context.horizontalVelocity = 0;

		context._cameraTarget.CenterView = true;
		// ParseInput ignores jump until this grab timer finishes.
		context.timers[VINE_GRAB_TIMER].Start(context.universalData.vineGrabTime);
		context.worldMomentum = Vector3.zero;
		context.animationStrategy = VineAnimationStrategy<PlayerCharacterControl>.Instance;
		context.soundManager.Play(SoundType.Grab);
	}

	public override void Exit (ContextT context)
	{
		base.Exit (context);
		context._cameraTarget.CenterView = false;
		// VineIsValid reads this timer to block regrabbing lastVine too soon.
		context.timers[VINE_RELEASE_TIMER].Start(context.universalData.vineReleaseTime);
		context.vineSwingPower = 0;
		context.vineClimbSpeed = 0;
		// Detach is signalled while activeVine and activeVineContext are still set; both are
		// cleared right after.
		context.activeVine.SignalDetach(context.activeVineContext);
		context.activeVineContext = null;
		context.lastVine = context.activeVine;
		context.activeVine = null;

		// The pitch tilt taken from the vine is removed, and the yaw is set to the turn target.
		Vector3 eulers = context.graphicsObject.eulerAngles;
		eulers.x = 0;
		eulers.y = context.turnTarget;
		context.graphicsObject.eulerAngles = eulers;
	}

	public override MState stateFlags {
		get {
			return MState.Vine;
		}
	}

	public override bool CanTransition (ContextT context)
	{
		bool outcome = false;
		// Comparing against vineStrategy stops a player already on a vine from re-attaching.
		if (context.logicStrategy != context.vineStrategy && context.states.currentState.inVineZone && context.states.currentState.canClimb) {
			
			InterVine vine = context.playerObject.ActOn<InterVine>();
			if (VineIsValid(context, vine)) {
				context.activeVine = vine.manager;
				context.activeVineContext = context.activeVine.SignalAttach(vine.segmentID, context);
				outcome = true;
			}
		}
		return outcome;
	}

	public override void UpdateGraphics (ContextT context, bool interpolate)
	{
		Transform graphicsTransform = context.graphicsObject.cachedTransform;
		// While a turn is in progress, the current yaw is kept. Otherwise the turn target is used.
		float zRotation = context.turning ? graphicsTransform.eulerAngles.y : context.turnTarget;
		
		// Climbing is skipped on the frame the jump button goes down.
		if(!context.inputDriver.GetButtonDown(GameInput.Action.Jump)) {
			context.vineClimbSpeed = 0;
			if(context.inputDriver.DirUp) {
				context.vineClimbSpeed = context.typeData.vineClimbUpSpeed;
				context.activeVine.MovePlayer(context.vineClimbSpeed * Time.deltaTime, context.activeVineContext);
			} else if(context.inputDriver.DirDown) {
				context.vineClimbSpeed = context.typeData.vineClimbDownSpeed;
				context.activeVine.MovePlayer(context.vineClimbSpeed * Time.deltaTime, context.activeVineContext);
			}
		}
		
		// The vine's axis picks which axis of the segment's box collider becomes the graphics up
		// vector.
		switch(context.activeVine.VineAxis) {
		case VineAxis.X:
			graphicsTransform.up = context.activeVine.Vines[context.activeVineContext.controlPoint].boxCollider.transform.up;
			break;
		case VineAxis.Y:
			graphicsTransform.up = context.activeVine.Vines[context.activeVineContext.controlPoint].boxCollider.transform.forward;
			break;
		case VineAxis.Z:
			graphicsTransform.up = context.activeVine.Vines[context.activeVineContext.controlPoint].boxCollider.transform.right;
			break;
		}
		
		graphicsTransform.Rotate(new Vector3(0, zRotation, 0));
		// The controller is placed 1.2 units down the graphics up vector from the locator and
		// vineOffset units back along its forward vector.
		Vector3 offset = graphicsTransform.up * 1.2f + graphicsTransform.forward * context.typeData.vineOffset;
		context.MoveControllerTo(context.activeVineContext.locator.position - offset);
		// Passing false takes the base's non-interpolating branch, which snaps the graphics and
		// resets the interpolation state.
		base.UpdateGraphics(context, false);
	}
	
	/// <summary>
	/// Skipped because ClampRotation would zero the tilt set from the vine.
	/// </summary>
	public override void ClampTransformProperties (ContextT context) {
		// Do nothing, the up vector will rarely be an acceptable match for ClampRotation(), which just sets to 0'
	}

	public override void ParseInput (ContextT context)
	{
		// Check for jump
		if (context.inputDriver.GetButtonDownFixed (GameInput.Action.Jump)) {
			if (context.timers [VINE_GRAB_TIMER].Finished) {
				// Launch speed comes from the segment's z velocity. For example, an amplification
				// of 2 and a z velocity of 3 give a horizontal velocity of 6 before any kick.
				context.horizontalVelocity = context.activeVine.jumpAmplification * context.activeVineContext.velocity.z;
				if (context.inputDriver.DirRight) {
					context.horizontalVelocity += context.universalData.vineKickPower;
					// With the same numbers, the vertical force is 0.75 × 6 = 4.5 plus the scaled
					// jump velocity.
					context.verticalForce = 0.75f * context.activeVine.jumpAmplification * context.activeVineContext.velocity.z + context.typeData.initialJumpVelocity * context.states.currentState.jumpHeight;
					ReleaseFromVine (context);
				} else if (context.inputDriver.DirLeft) {
					context.horizontalVelocity -= context.universalData.vineKickPower;
					context.verticalForce = 0.75f * context.activeVine.jumpAmplification * context.activeVineContext.velocity.z + context.typeData.initialJumpVelocity * context.states.currentState.jumpHeight;
					ReleaseFromVine(context);
				} else {
					// With no direction held, the player releases with only the vine-derived
					// horizontal velocity, without kick or vertical boost.
					ReleaseFromVine(context);
				}
			}
		} else {
			// check for inputs and apply proper forces to the vine
			context.vineSwingPower = 0;

			// A double tap on a direction turns the player around instead of swinging. The turn
			// checks come before the held-direction swing checks, so they take priority.
			if(context.inputDriver.GetDoubleClickFixed(GameInput.Action.Right) && context.facingForward) {
				context.Turn(180f, true);
			} else if(context.inputDriver.GetDoubleClickFixed(GameInput.Action.Left) && !context.facingForward) {
				context.Turn(0, true);
			} else if(context.inputDriver.DirRight) {
				context.vineSwingPower = context.typeData.swingPower;
				context.activeVine.Swing(context.vineSwingPower * Time.deltaTime, context.activeVineContext, false);
			} else if (context.inputDriver.DirLeft) {
				context.vineSwingPower = - context.typeData.swingPower;
				context.activeVine.Swing(context.vineSwingPower * Time.deltaTime, context.activeVineContext, false);
			} 
		}
	}

	/// <summary>
	/// An empty override, so no listed transition can pull the player off the vine.
	/// </summary>
	public override void EvaluateTransitions (ContextT context)
	{
		// Ignore, allows player to not get a state they're no longer in in case a parent
		// swicths it back on them, say.
	}

	public override bool CanAttack (ContextT context)
	{
		return context.typeData.canAttack.onVine;
	}

	protected virtual bool VineIsValid(ContextT context, InterVine vine) {
		// A null vine is rejected. The vine just released is only accepted again once its release
		// timer has finished.
		return vine != null && (context.lastVine != vine.manager || context.timers [VINE_RELEASE_TIMER].Finished);
	}


	/// <summary>
	/// Any lateral collision drops the player off the vine into the fall strategy, with interrupt
	/// set.
	/// </summary>
	public override void LateralCollision (ContextT context)
	{
		context.SetLogicStrategy(context.fallStrategy, true);
	}
	
	private void ReleaseFromVine (ContextT context)
	{
		context.SetLogicStrategy(context.fallStrategy, true);
	}
}
