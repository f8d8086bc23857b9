using UnityEngine;
using System;
using System.Collections.Generic; // For collection data structures
using System.Linq;

/// <summary>
/// A strategy insofar as it encompasses all of the behaviour that an entity
/// should exhibit when in a certain set of states.E.g., entities behave very differently when
/// flying or grounded, but that behaviour should be common between *all* entities that are grounded.
/// This allows us to define LogicStrategies which basically serve as data + function bundles.
/// 
/// Now, there must still be *some* running Update function (though various strategies can be assigned
/// and it will run the ones that get designated at a given time), that everything can be wired through.
/// To this end, each LogicStrategy exposes the following things:
///		1) Enter(): An initialization stage the LogicStrategy performs the first time it's called (or any time it's called for the
///			first time after a new LogicStrategy is assigned (not re-assigned).
///		2) Exit(): Equivalents to the CleanUp step the Strategy defines. After exit is called, the current
///			LogicStrategy is deemed no longer 'live', and Enter() can be called again without issue.
///		3) FixedUpdate(): Runs code for the current frame. Anything logic-dependant happens here. Equivalent
///			to a MonoBehaviour FixedUpdate().
///		4) OnControllerColliderHit(): Native unity callback function used when the entity's CharacterController hits
///			some collider.
/// 
/// </summary>
/// <typeparam name="ContextT">Indicates the state that the LogicStrategy is functioning to 
/// execute upon. Necessary to make this information available so that clients (the strategies) do not
/// have to handle casting themselves  </typeparam>
public abstract class PlayerLogicStrategy<ContextT> : LogicStrategy<ContextT>, IPlayerLogicStrategy where ContextT : PlayerCharacterControl
{
	/// <summary>
	/// This is the composition of MStates (effectively serves as an enum of Booleans).
	/// </summary>
	/// <value>The state flags.</value>
	public abstract MState stateFlags { get; }
	

	public abstract bool CanTransition(ContextT context);
	public override void Exit(ContextT context) {
		base.Exit (context);
		if (context.attacking) {
			context.StopAttack();
		}
	}


	// Pass physics simulation. This is where all of the large code blocks are.
	// This is a bit pornographic and long.
	public override void FixedUpdate (ContextT context)
	{
		if (ShouldSwitchPlayer(context) ){
			LevelManager.Instance.SwitchPlayer();
		}

		if (context.inputDriver.GetButtonDownFixed(GameInput.Action.FlagIssue)) {
			VisualizationLog.Record("UserFlags", new VisualizerSample3D(context.graphicsObject.position));
		}

		// Captured before any movement so this tick's displacement can be measured against it.
		context.lastPosition = context.characterController.transform.position;
		context.targetVelocity = CalculateTargetVelocity (context);
		context.backsliding = false;
		context.movementInput = Vector3.zero;
		// Runs before the jump check, so a strategy switch made here is already in place when
		// EvaluateJump and the later steps run on this same context.
		EvaluateTransitions (context);

		// Now, if it's not an animation, properly evaluate the physics through the usual methods.
		IPlayerLogicStrategy evalResult = EvaluateJump (context);
		// A started jump replaces crouch, substitution, input parsing and gravity for this tick;
		// horizontal movement and external force still run.
		if (evalResult != null)
			context.logicStrategy = evalResult;
		else
		{
			EvaluateCrouch(context);
			EvaluateSubstitution (context);
			ParseInput (context);
			ApplyGravity (context);
		}
		CalculateHorizontalMovement (context);
		ApplyExternalForce (context);

		// After finishing up all logic control things like gravity, input, etc
		// finish off by attacking, and then finally, checking for collisions to verify
		// that the simulated move is valid.

		// Evaluate attacks
		if (context.attacking) {
			if (context.timers["attackStartTimer"].FinishedThisFixedUpdate) {
				context.DoAttack();
			}
			if (context.timers["attackEndTimer"].FinishedThisFixedUpdate) {
				context.StopAttack();
			}
		} else if (CanAttack(context)) {
			if (context.inputDriver.GetButtonDownFixed(GameInput.Action.Special)) {
				context.StartAttack();
			}
		}

		/*******************************************************
		 * Do physical simulation
		 * *****************************************************/
		context.wasGrounded = context.stillGrounded;

		// We pass memory of whether the last frame was grounded, and we've been
		// using the memory of the previous hit, so set it up to record the next
		// frame's collisions.
		context.stillGrounded = false;

		// Reveal the boundary flag, just to be clean and make sure it's not played 
		// with otherwise.
		context.boundaryFlag = false;

		// Indicate whether we've collided or not. Really, this works as a vector
		// of information between this code and the RigidbodyBehaviour/PlayerLogicStrategy
		// pair.
		context.isCollide = false;

		// Returning to ground or not, the player is no longer in contact with any
		// rigidbody, so erase that memory (CC collisions are passed off in boundary flag)...
		context.contactingRigidbody = null;

		// Make a move if the movement input is non-zero (Character Controller Move())
		if (!MuseExtensions.HardEq(context.movementInput, Vector3.zero)) {
			context.Move(context.movementInput);
		}

		// Do sitation / collision handling (direction detection, about to land state, etc)
		if (context.collidedLaterally) {
			LateralCollision(context);
        }
		if (context.collidedAbove) {
			TopCollision(context);
		}

		// Update the rigid body, if present (kinematic, moves it along concurrently)
		UpdateRigidbody (context);

		// Find transitions from which to do bootstrap-y things, e.g. set animation
		// strategies, etc...
		IPlayerLogicStrategy transition = FinishEvaluation (context);
		if (transition != null)
		{
			context.logicStrategy = transition;
		}
		// Velocity in units per second between the controller and the cached transform, for
		// example a 0.2 unit gap at a 0.02 s step gives 10.
		context.interpNextPosition = (context.characterController.transform.position - context.cachedTransform.position) / Time.fixedDeltaTime;
	}

	public override void LateUpdate(ContextT context) {
		UpdateGraphics(context);
        // Clamping runs after the graphics update so the graphics follow the controller position
        // before x is zeroed.
        ClampTransformProperties(context);
	}

	public virtual bool ShouldSwitchPlayer(ContextT context) {
		return context.nonBlockingInputDriver.GetButtonDownFixed(GameInput.Action.Switch);
	}

	public void TransitionIfAble(NuevoCharacterControl context) {
		TransitionIfAble(context as ContextT);
	}

	public void TransitionIfAble(ContextT context) {
		TransitionIfAble(context, false);
	}

	public void TransitionIfAble(NuevoCharacterControl context, bool interrupt) {
		TransitionIfAble(context as ContextT, interrupt);
	}

	/// <summary>
	/// The interrupt flag is passed through to SetLogicStrategy unchanged; the overloads without it
	/// pass false.
	/// </summary>
	public void TransitionIfAble(ContextT context, bool interrupt) {
		if(CanTransition(context)) {
			context.SetLogicStrategy(this, interrupt);
		}
	}

	/// <summary>
	/// Called when the CharacterController collides with a collider. Defines the
	/// basic state set-up functionality required by the simulator to make state
	/// decisions about
	/// </summary>
	/// <param name="hit">Packet of data representing the hit.</param>
	public sealed override void OnControllerColliderHit(ContextT context, ControllerColliderHit hit)
	{
		context.isCollide = true;
		context.collisionPoint = hit.point;
		context.groundedOn = hit.gameObject;
		// 0 degrees is flat ground and 90 degrees is a wall; only contacts under 89 degrees are
		// treated as floor or slope below.
		context.groundAngle = Vector3.Angle(hit.normal, Vector3.up);
		context.inContactWith = hit.gameObject;
		if (hit.rigidbody != null)
		{
			context.contactingRigidbody = hit.rigidbody;
		}
		context.groundNormal = hit.normal;
		// Crossing the normal with left gives the slope direction along the z-y play plane; for
		// flat ground it is horizontal.
		context.groundForwardVector = Vector3.Cross(context.groundNormal, Vector3.left);
		if (context.groundAngle < 89)
		{
			// Flips the vector where needed so that groundDownhillVector always points down the
			// slope.
			if (context.groundForwardVector.y < 0)
			{
				context.groundDownhillVector = context.groundForwardVector;
			}
			else
			{
				context.groundDownhillVector = -context.groundForwardVector;
			}
			
			// Contacts on layer 23 only set the boundary flag and never count as ground.
			if (context.groundedOn.layer == 23)
			{
				context.boundaryFlag = true;
			}
			else if (context.groundAngle < context.characterController.slopeLimit)
			{
				HitGround(context, hit);

				// Layer 10 contacts record a platform to ride; a see-saw log replaces it only the
				// first time it is touched, because later hits find it equal to currentSeeSaw.
				if (context.groundedOn.layer == 10)
				{
					context.nextPlatform = context.groundedOn;
					context.nextPlatformPoint = hit.point;
					if (context.contactingRigidbody != null)
					{
						SeeSawLogBehaviour log = context.contactingRigidbody.GetComponent<SeeSawLogBehaviour>();
						if (log != null && context.currentSeeSaw != log)
						{
							context.nextPlatform = log.gameObject;
							context.currentSeeSaw = log;
						}
					}
				}
			}
			else if (!context.InState(MState.Grounded))
			{
				context.boundaryFlag = true;
			}
			else
			{
				HitGround(context, hit);
			}
		}
		// Stamped for every hit, including walls at 89 degrees or more.
		context.lastColliderHitFixedTime = Time.fixedTime;
	}

	public bool IsState(MState state) {
		return (stateFlags & state) != 0;
	}

	public void RigidBodyDidCollide(NuevoCharacterControl context, Collision col) {
		RigidBodyDidCollide(context as ContextT, col);
	}

	public virtual void RigidBodyDidCollide(ContextT context, Collision col) {}

	public bool CanTransition (NuevoCharacterControl context)
	{
		return CanTransition(context as ContextT);
	}

	public virtual void ParseInput (ContextT context) { /* No default behaviour */ }

	public void ApplyGravity (ContextT context)
	{
		// Scaled by the frame's deltaTime, so with gravity 1 and a 0.02 s step each call adds
		// -0.56.
		ApplyGravity (context, context.typeData.gravity * -28 * Time.deltaTime);
	}
	
	public virtual void ApplyGravity (ContextT context, float amount) { /* No default behaviour */ }

	public virtual void Land (ContextT context) { /* No default behaviour */ }

	public virtual float CalculateAccelerationLimit(ContextT context) {
		return 0;
	}

	public virtual float GetMovementSpeedFactor(ContextT context) {
		return 0;
	}

	public virtual void StandStill (ContextT context) {/* No default behaviour */}

	/// <summary>
	/// Evaluate the ability to jump, and if the conditions are met, use the context's
	/// jump data to start jumping. 
	/// </summary>
	/// <returns>The strategy to switch to if a jump was started, null otherwise.</returns>
	public virtual IPlayerLogicStrategy EvaluateJump (ContextT context)
	{
		return null;
	}

	public virtual void TryToJumpAndFail (ContextT context)
	{
		
	}

	/// <summary>
	/// Determines whether current logic strategy can transition to another, appropriate strategy
	/// based on the context's InputDriver.
	/// </summary>
	/// <returns><c>true</c>, a substitution was made, <c>false</c> otherwise.</returns>
	/// <param name="context">Context.</param>
	public virtual bool EvaluateSubstitution (ContextT context)
	{
		return false;
	}

	public bool EvaluateCrouch (ContextT context)
	{
		if (context.crouching) {
			return EvaluateCrouchToStand (context);
		} else {
			return EvaluateStandToCrouch(context);
		}
	}

	public bool EvaluateCrouchToStand (ContextT context)
	{
		bool blocked = false;
		// Standing up is tried only with no attack and Down released, and succeeds only if no
		// non-trigger collider lies within 1.5 units above.
		if (!context.attacking && !context.inputDriver.DirDown) {
			Vector3 origin = context.characterController.transform.position;
			RaycastHit[] hits = Physics.RaycastAll(origin, Vector3.up, 1.5f, MusePhysicsManager.Instance.GetLayerCollisionMask(context.gameObject.layer));
			// Trigger colliders are ignored; the loop stops at the first solid hit.
			for( int i = 0, n = hits.Length; i < n && !blocked; i++ ) {
				blocked = !hits[i].collider.isTrigger;
			}
			if( !blocked ) {
				EndCrouch(context);
			} 
		}
		// Returns true when not blocked, even if standing up was not attempted because of an
		// attack or Down still held.
		return !blocked;
	}

	public bool EvaluateStandToCrouch (ContextT context)
	{
		bool crouching = false;
		if (context.inputDriver.DirDown) {
			StartCrouch(context);
			crouching = true;
		}
		return crouching;
	}

	public virtual void StartCrouch(ContextT context) {/* No default behaviour */}
	public virtual void EndCrouch(ContextT context) {/* No default behaviour */}

	public virtual bool CanAttack(ContextT context) {
		return false;
	}

	public virtual float CalculateTargetVelocity(ContextT context) {
		return 0;
	}
	
	public virtual void ClampTransformProperties(ContextT context) {
		ClampPosition(context);
		ClampRotation(context);
		ClampScale(context);
	}
	
	public void ClampPosition(ContextT context)
	{
		var pos = context.characterController.transform.position;
		// The game is played in the y-z plane, so x is always forced back to 0.
		if (pos.x != 0f) {
			pos.x = 0f;
			context.characterController.transform.position = pos;
		}
	}

	public void ClampRotation(ContextT context)
	{
		context.characterController.transform.eulerAngles = Vector3.zero;
	}

	public void ClampScale(ContextT context)
	{
		context.characterController.transform.localScale = Vector3.one;
	}

	public virtual void CalculateVerticalForce (ContextT context) {/* No default behaviour */}
	public virtual void CalculateHorizontalMovement (ContextT context) {/* No default behaviour */}
	public virtual void ApplyExternalForce (ContextT context) {/* No default behaviour */}
	
	protected void UpdateGraphics (ContextT context)
	{
		UpdateGraphics(context, true);
	}

	public virtual void UpdateGraphics (ContextT context, bool interpolate)
	{
		Vector3 newPosition = context.characterController.transform.position + context.graphicsOffset;
		// Graphics ease toward the controller at a rate of 10 per second with carried velocity;
		// while paused or on a ledge they snap to the player and reset.
		if (Time.timeScale > 0 && interpolate && !context.InState(MState.Ledge)) {
			// The blend factor is clamped, so a 0.2 s frame moves the full remaining distance
			// instead of overshooting.
			context.graphicsObject.position += Mathf.Clamp01(Time.deltaTime * 10) * (newPosition - context.graphicsObject.position) + 0.5f * context.interpLastVelocity;
			
			if( context.ResetInterpolation == true ) {
				context.ResetInterpolation = false;
				
				context.interpLastPosition = context.graphicsObject.position;
				context.interpLastVelocity = Vector3.zero;
			}
			
			if( context.interpLastPosition != context.graphicsObject.position ) {
				context.interpLastVelocity += (Mathf.Clamp01(Time.deltaTime * 10) * (newPosition - context.graphicsObject.position - context.interpLastVelocity));
				context.interpLastPosition = context.graphicsObject.position;
			}
		} else { 
			context.interpLastVelocity = Vector3.zero;
			context.interpLastPosition = context.graphicsObject.position = context.playerObject.position;
			// Makes the next interpolated frame start from the snapped position with zero
			// velocity.
			context.ResetInterpolation = true; // Will set last position to be current position.
		}

		context.EmissionIntensity = context.playerObject.HealthDisplay;		
	}
	
	public virtual void UpdateRigidbody (ContextT context)
	{
		if (context.kinematicRigidbody != null) {
			context.kinematicRigidbody.position = context.characterController.transform.position;
		}
	}
	
	public virtual void EvaluateTransitions (ContextT context)
	{
		// Once interrupted, no automatic transition is tried; each valid transition is called with
		// interrupt true.
		if (!context.interrupted) {
			IList <IPlayerLogicStrategy> transitions = context.validTransitions;
			for (int i = 0, n = transitions.Count; i < n; ++i) {
				transitions [i].TransitionIfAble (context, true);
			}
		}
	}
	
	public virtual void HitGround (ContextT context, ControllerColliderHit hit)
	{
		context.stillGrounded = true;
	}
	
	public virtual void LateralCollision (ContextT context)
	{
		// On a side hit, speed keeps only its sign at a per-frame scale, e.g. 5 becomes 0.02 at a
		// 0.02 s step.
		context.horizontalVelocity = Time.deltaTime * MathLib.Sign (context.horizontalVelocity);
	}
	
	public virtual void TopCollision (ContextT context)
	{
		// Only upward force is cancelled, so falling speed is kept after hitting a ceiling.
		if (context.verticalForce > 0) {
			context.verticalForce = 0;
		}
		context.animations.PlayAnimation (AnimType.Blink);
	}

	public virtual IPlayerLogicStrategy FinishEvaluation (ContextT context) {
		return null;
	}
	
	// Physics functions, for base implementation (Decelerate is usually overriden)
	protected void Slow (ContextT context, float val)
	{
		Decelerate (context, val);
	}
	
	protected void Accelerate (ContextT context, float val)
	{
		context.horizontalVelocity += val;
		CheckGraphicsOritentation(context);
	}
	
	protected void Decelerate (ContextT context, float val)
	{
		// Adds the value, so callers pass a value with the opposite sign to slow down.
		context.horizontalVelocity += val;
		CheckGraphicsOritentation(context);
	}
	
	protected void CheckGraphicsOritentation (ContextT context)
	{
		// The 0.15 dead band keeps tiny speeds from starting a turn; no new turn starts while one
		// is running.
		if (!context.turning) {
			if (context.facingForward && context.horizontalVelocity < -0.15f) {
				TurnToBackward(context);
			} else if (context.facingBackward && context.horizontalVelocity > 0.15f) {
				TurnToForward(context);
			}
		}
	}

	protected void TurnToForward (ContextT context)
	{
		Turn (context, context.typeData.normalTurnSpeed, 0f);
	}
	
	protected void TurnToBackward (ContextT context)
	{
		Turn (context, context.typeData.normalTurnSpeed, 180f);
	}

	protected void SnapForward (ContextT context)
	{
		Turn (context, context.typeData.fastTurnSpeed, 0f);
	}
	
	protected void SnapBackward (ContextT context)
	{
		Turn (context, context.typeData.fastTurnSpeed, 180f);
	}
	
	protected void KillMomentum (ContextT context)
	{
		context.verticalForce = 0;
		context.horizontalVelocity = 0;
		context.worldMomentum = Vector3.zero;
	}

	public void Turn (NuevoCharacterControl context, float speed, float target) {
		Turn (context as ContextT, speed, target);
	}
	
	protected void Turn (ContextT context, float speed, float target)
	{
		// Only records the target angle and speed; the rotation itself is applied elsewhere.
		context.turning = true;
		context.turnTarget = target;
		context.turnSpeed = speed;
	}
	
	protected void ApplyWorldMomentum (ContextT context)
	{
		// Momentum is applied once and cleared: y goes to vertical force and z to horizontal
		// speed.
		context.verticalForce += context.worldMomentum.y;
		context.horizontalVelocity += context.worldMomentum.z;
		context.worldMomentum = Vector3.zero;
	}
}
