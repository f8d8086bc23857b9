/*
 * Implements the player character's movement states (falling, grabbed, grounded, jumping, ledge
 * hanging, riding a platform) as strategy objects that keep no per-character data. Every method
 * reads and writes fields on the ContextT it is given, so one shared Instance per ContextT can
 * serve any number of characters. Grounded and Jump build on Fall, and Platform builds on
 * Grounded, so their overrides layer onto the inherited behaviour. Each tick the strategies turn
 * horizontalVelocity and verticalForce into movementInput, using y as vertical and z as
 * horizontal, and then add external forces to it. A state change happens in one of two ways: a
 * method returns the next strategy, as FinishEvaluation and EvaluateJump do, or it assigns
 * context.logicStrategy directly.
 */
using System;
using UnityEngine;

public class FallLogicStrategy<ContextT>     : PlayerLogicStrategy<ContextT> where ContextT : PlayerCharacterControl {
	
	protected FallLogicStrategy() : base() {}
	/// <summary>
	/// The constructor is protected, so this field is the only instance for each closed ContextT
	/// type. The later classes repeat the same pattern.
	/// </summary>
	public static readonly FallLogicStrategy<ContextT> Instance = new FallLogicStrategy<ContextT>();
	
    public override MState stateFlags { get { return MState.Fall; } }

    /// <summary>
    /// Returning true unconditionally means any strategy can fall back to falling, whatever state
    /// it is in.
    /// </summary>
    public override bool CanTransition(ContextT context) {
        return true;
    }

    public override void Enter(ContextT context) {
        base.Enter(context);

        context.animationStrategy = FallAnimationStrategy<PlayerCharacterControl>.Instance;
        // The Jump and Grounded Enter overrides call this first and then replace the animation
        // strategy, so only the last assignment takes effect.
        context.fallingWithoutJumping = false;
    }

    public override void Exit(ContextT context) {
        base.Exit(context);
        context.boundaryFlag = false;
    }

    public override void ApplyGravity(ContextT context, float amount) {
        // When boundaryFlag is set, horizontal speed comes from the slope rather than from input.
        // For example, a downhill vector with z 0.8 after normalizing, verticalForce -10 and
        // groundAngleCos 0.8 give 0.8 * 10 * 0.2 * 2 = 3.2.
        if(context.boundaryFlag)
        {
            Vector3 v1 = (context.groundDownhillVector.normalized * -context.verticalForce * (1-context.groundAngleCos)) * 2;
            context.horizontalVelocity = v1.z;
        }

        context.verticalForce = context.verticalForce + amount;

        // Falling speed is negative, so terminalVelocity acts as a lower bound. For example, -18
        // plus an amount of -4 gives -22, which is clamped to a terminalVelocity of -20.
        if (context.verticalForce < context.typeData.terminalVelocity) {
            context.verticalForce = context.typeData.terminalVelocity;
        }
    }

    public override void CalculateHorizontalMovement(ContextT context) {
                                                                            
        // Target velocity in aerial movement is a fixed percentage
        float targetAerialVelocity          = context.maxAerialVelocity * context.inputDriver.Horizontal * context.states.currentState.drag;
        float differential                  = targetAerialVelocity - context.horizontalVelocity;
        float accelerationLimit             = context.typeData.airAcceleration * Time.deltaTime;

        // With no input, horizontalVelocity is left unchanged, so the character keeps drifting at
        // its current speed.
        if(targetAerialVelocity == 0f) {
            if(context.horizontalVelocity != 0f) { AerialTrimStatic(context); } 
        } else if(differential > accelerationLimit) {
            // This branch runs when the target is above the current speed by more than one step.
            // For example, maxAerialVelocity 10, input 1 and drag 1 give a target of 10. With a
            // current speed of 2, airAcceleration 30 and deltaTime 0.02, the limit is 0.6, and the
            // differential of 8 calls Accelerate with 0.6. When canAirMove is false, the speed
            // stays where it is.
            if(context.horizontalVelocity > 0) {
                if(context.states.currentState.canAirMove) { Accelerate(context, accelerationLimit); }
            }  else {
                if(context.states.currentState.canAirMove) { Decelerate(context, accelerationLimit); }
            }
        } else if(differential < -accelerationLimit) {
            if(context.horizontalVelocity < 0) {
                if(context.states.currentState.canAirMove) { Accelerate(context, -accelerationLimit); }
            }  else {
                if(context.states.currentState.canAirMove) { Decelerate(context, -accelerationLimit); }
            }
        } else // within acceleration limits already
        {
            // The gap is no larger than one frame's acceleration, so the speed snaps straight to
            // the target.
            AerialTrimFull(context, targetAerialVelocity);
        }
        
        float tempRun = context.horizontalVelocity * Time.deltaTime;
        // This replaces movementInput rather than adding to it. ApplyExternalForce adds to
        // whatever this leaves, so it has to run after this method for both parts to count.
        context.movementInput = new Vector3(0f, 0f, tempRun);
    }

    public override void ApplyExternalForce(ContextT context) { // applies gravity
        context.movementInput = context.movementInput + new Vector3(0.0f, context.verticalForce * Time.deltaTime, 0.0f);
        // EnvironmentForce.x is added on the z axis, which is the horizontal axis here, and
        // EnvironmentForce.y is added on y.
        context.movementInput = context.movementInput + Time.deltaTime * new Vector3(0, context.playerObject.EnvironmentForce.y, context.playerObject.EnvironmentForce.x);
    }

    /// <summary>
    /// Returning null keeps the current strategy. The platform strategy is checked before the
    /// grounded one, so landing on a platform takes priority.
    /// </summary>
    public override IPlayerLogicStrategy FinishEvaluation(ContextT context) {
        IPlayerLogicStrategy returnState = null;

        if(context.stillGrounded) {
            if(context.platformStrategy.CanTransition(context)) {
                returnState = context.platformStrategy;
            } else if(context.groundedStrategy.CanTransition(context)) {
                returnState = context.groundedStrategy;
            }
        }
        
        if(!context.isCollide) {
            context.contactingRigidbody = null;
        }
        
        return returnState;
    }

    public override bool CanAttack(ContextT context) {
        return context.typeData.canAttack.inAir;
    }
    
    void AerialTrimStatic(ContextT context) {
        CheckGraphicsOritentation(context);
    }
    
    void AerialTrimFull(ContextT context, float targetAerialVelocity) {
        context.horizontalVelocity = targetAerialVelocity;
        CheckGraphicsOritentation(context);
    }
}

public class GrabbedLogicStrategy<ContextT>     : PlayerLogicStrategy<ContextT> where ContextT : PlayerCharacterControl {
	
	protected GrabbedLogicStrategy() : base() {}
	public static readonly GrabbedLogicStrategy<ContextT> Instance = new GrabbedLogicStrategy<ContextT>();
	
    public override MState stateFlags { get { return MState.Grabbed; } }

    public override void Enter(ContextT context) {
        base.Enter(context);

        // Damage handling applies to any creavure other than Rolly. Rolly uses it only when
        // ShouldTakeDamage is set. KillMomentum runs in every case.
        bool takeDamageState = context.playerObject.CurrentCreavure != Creavure.Rolly;
        if (!takeDamageState) takeDamageState = context.ShouldTakeDamage;
        if (takeDamageState) {
            context.animationStrategy = PanicAnimationStrategy<PlayerCharacterControl>.Instance;
            var tf = context.characterController.transform;
            var degreesZero = Vector3.zero;
            context.graphicsObject.localEulerAngles = degreesZero;
            tf.localEulerAngles = degreesZero;
        }
        KillMomentum(context);
    }

    public override void Exit(ContextT context) {
        context.graphicsObject.eulerAngles = Vector3.zero;
        context.turnTarget = 0;
        base.Exit(context);
    }

    public override bool CanTransition(ContextT context) {
        return true;
    }

    public override bool CanAttack(ContextT context) {
        return false;
    }
    
    /// <summary>
    /// The interpolate argument is ignored and base.UpdateGraphics is not called. The controller is
    /// reset to its parent's origin, and the graphics are placed relative to it: by the current
    /// carry-point offset when taking damage, otherwise a fixed 0.75 below.
    /// </summary>
    public override void UpdateGraphics(ContextT context, bool interpolate) { // interpolates to child character control position
        if (context.ShouldTakeDamage) {
            var prevOffset = context.grabCarryPoint.position - context.graphicsObject.position;
            context.characterController.transform.localPosition = Vector3.zero;
            context.graphicsObject.position = context.characterController.transform.position - prevOffset;
        } else {
            var offset = new Vector3(0f, 0.75f, 0f);
            context.characterController.transform.localPosition = Vector3.zero;
            context.graphicsObject.position = context.characterController.transform.position - offset;
        }
    }
}

public class GroundedLogicStrategy<ContextT>     : FallLogicStrategy<ContextT> where ContextT : PlayerCharacterControl {
	
	protected GroundedLogicStrategy() : base() {}
	public static readonly GroundedLogicStrategy<ContextT> Instance = new GroundedLogicStrategy<ContextT>();
	
    public override MState stateFlags { get { return (MState.Grounded); } }

    public override bool CanTransition(ContextT context) {
        // A transition is refused whenever the current strategy reports Grounded.
        // PlatformLogicStrategy includes Grounded in its flags, so this check does not move a
        // character from a platform into this state.
        return !(context.logicStrategy as IPlayerLogicStrategy).IsState(MState.Grounded);
    }
    
    public override void Enter(ContextT context) {
        base.Enter(context);
        context.animationStrategy = GroundAnimationStrategy<PlayerCharacterControl>.Instance;
        
        // play land animation if we jumped or fell
        if(context.LastStrategy == context.fallStrategy || context.LastStrategy == context.jumpStrategy) Land(context);        
    }

    public override void Exit(ContextT context) {
        // EndCrouch runs before base.Exit so that the controller size and animation are restored
        // before the boundary flag is cleared.
        EndCrouch(context);
        base.Exit(context);
    }

    public override float CalculateAccelerationLimit(ContextT context) {
        // For example, maxAcceleration 40, groundAFriction 1, a crawl factor of 0.5 while
        // crouching and deltaTime 0.02 give a per-frame limit of 0.4.
        return context.typeData.maxAcceleration * context.states.currentState.groundAFriction * (context.crouching? context.typeData.crawlSpeedDampeningFactor : 1f) * Time.deltaTime;
    }
    
    public override void StandStill(ContextT context) {
        // force horizontal velocity
        context.horizontalVelocity = context.targetVelocity;
        
        // Random.value falls in the range 0 to 1, so the chance of a blink on each call is about
        // deltaTime. At deltaTime 0.02 that is a 2% chance per frame.
        if(UnityEngine.Random.value > 1f - Time.deltaTime) context.animations.PlayAnimation(AnimType.Blink);
    }
    
    private const int NO_CHAR_MASK = -9;
    public const float AUTOJUMP_WINDOW_TIME = 0.25f;

    public override IPlayerLogicStrategy EvaluateJump(ContextT context)
    {
        IPlayerLogicStrategy returnState = null;
        
        // A jump starts only if the button is held and has been down for less than 0.25 seconds.
        // Holding the button down therefore does not trigger a jump on landing later, and
        // crouching blocks jumping entirely.
        if (!context.crouching && context.inputDriver.GetButton(GameInput.Action.Jump) && context.inputDriver.GetButtonDownLength(GameInput.Action.Jump) < AUTOJUMP_WINDOW_TIME) {
            //switch to jump state, if allowed
            if (context.jumpStrategy.CanTransition(context)) {
                returnState = context.jumpStrategy;
            }
            else {
                    TryToJumpAndFail(context);
                }
        }
        
        return returnState;
    }

    public override void TryToJumpAndFail(ContextT context) {

    }
    
    public override bool EvaluateSubstitution(ContextT context)
    {
        // GetInteractingWith is called twice. The && operator short-circuits, so the Complete
        // check is reached only when the first call returned non-null.
        bool doSubstitute =
                (context.states.currentState.inCheckpointZone 
                 && context.playerObject.GetInteractingWith<Checkpoint>() != null 
                 && context.playerObject.GetInteractingWith<Checkpoint>().Complete
                 && context.inputDriver.GetButtonDownFixed(GameInput.Action.Substitute)
                    && context.playerObject.CanSubstitute());
        
        // The switch to falling is written directly to logicStrategy with an upward force taken
        // from jumpHeight, and the creavure is then swapped. The method returns false on both
        // paths.
        if(doSubstitute) {
            context.horizontalVelocity = 0f;
            context.verticalForce = context.states.currentState.jumpHeight;
            context.logicStrategy = context.fallStrategy;
            context.playerObject.SubstituteForNextCreavure();
        }
        return false;
    }

    public override void StartCrouch(ContextT context)
    {
        context.crouching = true;
        context.ResizeCharacterController(true);
        context.animationStrategy = CrouchAnimationStrategy<ContextT>.Instance;
    }

    public override void EndCrouch(ContextT context)
    {
        // The guard makes repeated calls harmless, so Exit can call this method whether or not the
        // character is crouching.
        if(context.crouching) {
            context.crouching = false;
            context.ResizeCharacterController(false);
            context.animationStrategy = GroundAnimationStrategy<ContextT>.Instance;
        }
    }
    
    public override void CalculateHorizontalMovement(ContextT context) {
        float deltaTime = Time.deltaTime;
        float differential = context.targetVelocity - context.horizontalVelocity;
        
        float accelerationLimit = CalculateAccelerationLimit(context);
        
        float decelerationLimit = context.typeData.maxDeceleration  * deltaTime * context.states.currentState.groundDFriction;
        
        float offAccelerationLimit = accelerationLimit;
        float offDecelerationLimit = decelerationLimit;
        // For example, maxDeceleration 50, deltaTime 0.02 and groundDFriction 1 give a
        // deceleration limit of 1. A slowFactor of 0.5 then gives a slow limit of 0.5.
        float offSlowLimit = decelerationLimit * context.typeData.slowFactor;
        
        
        // With no target, a speed of 5 gives a differential of -5, which calls Slow with -0.5.
        // Once the speed is within 0.5 of zero, StandStill snaps it to the target of zero.
        if(context.targetVelocity == 0f) {
            if(differential > offSlowLimit) {
                Slow(context, offSlowLimit);
            } else if(differential < -offSlowLimit) {
                Slow(context, -offSlowLimit);
            } else {
                StandStill(context);
            }
        }  else if(context.horizontalVelocity >= 0) {
            if(context.states.currentState.canRun) {
                // For example, with a speed of 5: a target of 8 accelerates by the limit; a target
                // of 5.5 snaps through RunFullSpeed; a target of 3 slows by the slow limit; a
                // target of -4 decelerates. When canRun is false, the character always slows
                // toward zero.
                if(differential > offAccelerationLimit && context.targetVelocity > 0) { // target is greater and we're not at it
                    Accelerate(context, offAccelerationLimit);
                } else if(differential < -offDecelerationLimit && context.targetVelocity < 0) {
                    Decelerate(context, -offDecelerationLimit);
                } else if(context.targetVelocity > 0 && context.targetVelocity >= context.horizontalVelocity) {
                    RunFullSpeed(context);
                }
                else if(differential < -offSlowLimit) {
                    Slow(context, -offSlowLimit);
                } else {
                    RunFullSpeed(context);
                }
            } else {
                Slow(context, -offSlowLimit);
            }
            
        }  else if(context.horizontalVelocity <= 0) {
            if(context.states.currentState.canRun) {
                if(differential < -offAccelerationLimit && context.targetVelocity < 0) {
                    Accelerate(context, -offAccelerationLimit);
                } else if(differential > offDecelerationLimit && context.targetVelocity > 0) {
                    Decelerate(context, offDecelerationLimit);
                } else if(context.targetVelocity < 0 && context.targetVelocity <= context.horizontalVelocity) {
                    RunFullSpeed(context);
                } else if(differential > offSlowLimit) {
                    Slow(context, offSlowLimit);
                } else {
                    RunFullSpeed(context);
                }
            } else {
                Slow(context, offSlowLimit); 
            }
        }
        
        float tempRun = context.horizontalVelocity * deltaTime;
        Vector3 tempV3 = context.groundForwardVector * tempRun;
        float dot = Vector3.Dot(tempV3, MathLib.V3Up);

        // Uphill or flat movement stays purely on z but is scaled by groundAngleCos squared. For
        // example, a step of 0.1 with a cosine of 0.9 gives 0.081. Downhill movement follows the
        // slope vector instead.
        if(dot >= 0f) {
            context.movementInput = new Vector3(0.0f, 0.0f,  tempRun * context.groundAngleCos * context.groundAngleCos);
        } else {
            context.movementInput = tempV3;
        }
    }

    public override void ParseInput(ContextT context) {
        // The idle timer starts with a random 20 to 40 seconds, but only while the character is
        // essentially stopped and the timer is not already running. Any positive speed resets it.
        if (MathLib.Approximately(context.absoluteHorizontalVelocity, 0f) && !context.timers["idleStartTimer"].Running)
        {
            context.timers["idleStartTimer"].Start(UnityEngine.Random.Range(20f, 40f));
        }
        else if (context.absoluteHorizontalVelocity > 0f)
        {
            context.timers["idleStartTimer"].Reset();
        }
        base.ParseInput(context);
    }

    public override void ApplyGravity (ContextT context, float amount)
    {
        // While grounded and moving down, verticalForce is replaced with a fixed downward amount
        // each frame instead of accumulating, so it never builds toward terminal velocity.
        if(context.stillGrounded && context.verticalForce < 0f) {
            context.verticalForce = (context.typeData.gravity * -28f * Time.deltaTime) * context.groundStickPower;
        } else {
            context.timers["idleStartTimer"].Reset();
            base.ApplyGravity(context, amount);
        }
    }
    
    public override float CalculateTargetVelocity(ContextT context) {
        // For example, runSpeed 6, input -1, drag 1 and a crouch factor of 0.5 give a target of
        // -3.
        return context.typeData.runSpeed * context.inputDriver.Horizontal * context.states.currentState.drag * GetMovementSpeedFactor(context);
    }

    public override float GetMovementSpeedFactor(ContextT context) {
        return context.crouching ? context.typeData.crawlSpeedDampeningFactor : 1f;
    }

    public override bool CanAttack(ContextT context) {
        return context.crouching ? context.typeData.canAttack.whileCrouching : context.typeData.canAttack.onGround;
    }

    /// <summary>
    /// This is empty, so a grounded character is not passed through the inherited transition
    /// checks.
    /// </summary>
    public override void EvaluateTransitions(ContextT context) {}

    protected void RunFullSpeed(ContextT context) {
        context.horizontalVelocity = context.targetVelocity;
        CheckGraphicsOritentation(context);
    }

    public override void UpdateGraphics(ContextT context, bool interpolate) {
        base.UpdateGraphics(context, interpolate);
    }

    /// <summary>
    /// The fall evaluation runs first. Its platform or grounded result is kept unless one of the
    /// special cases below applies.
    /// </summary>
    public override IPlayerLogicStrategy FinishEvaluation(ContextT context) { // catches special state changes, takes into account fall state results
        IPlayerLogicStrategy returnState = base.FinishEvaluation(context);
        
        if(context.objectOnGrounded)
        {
            // The checkpoint strategy is deferred and the flag is cleared so that it is queued
            // only once. The result from base is still returned alongside it.
            context.SetDefferedLogicStrategy((ILogicStrategy)context.checkpointObjectionStrategy, false, false);
            context.objectOnGrounded = false;
        }
        else if(returnState == null && !context.stillGrounded && !context.InState(MState.Jump)) { // we are not grounded, but have not been caught in the evaluation process yet
                                                                 
            // NOTE: character controller appears to have problems with boundary collisions, check
            
            if(!context.boundaryFlag) {
                Vector3 groundCheckPosition = context.characterController.transform.position;
                int layerMask = 1536;


                // The downward raycast covers gaps: the character switches to falling only when
                // nothing on the masked layers lies within fallProtectionDistance. The check is
                // skipped entirely while boundaryFlag is set.
                bool cast = Physics.Raycast(groundCheckPosition, MathLib.V3Down, context.universalData.fallProtectionDistance, layerMask);

                if (!cast)
                {
                    MuseLog.LogWarning("Threshold not met; transitioning to fall");
                    returnState = context.fallStrategy;
                }
            }
        }
        return returnState;
    }

    public override void ApplyExternalForce(ContextT context) { // applies gravity
        // This does not call base, so neither verticalForce nor EnvironmentForce is added while
        // grounded, only a constant downward push. The push is skipped once the logic strategy has
        // become the jump strategy.
        if (context.logicStrategy != context.jumpStrategy)
        {
            context.movementInput = context.movementInput + new Vector3(0.0f, -20f * Time.deltaTime, 0.0f);
        }
    }
}

public class JumpLogicStrategy<ContextT>     : FallLogicStrategy<ContextT> 
    where ContextT : PlayerCharacterControl
{
	protected JumpLogicStrategy() : base() {}
	public static readonly JumpLogicStrategy<ContextT> Instance = new JumpLogicStrategy<ContextT>();

    const float JUMP_MAX = 10;

    public override void Enter(ContextT context) {
        // base.Enter sets the fall animation and clears fallingWithoutJumping, and the jump
        // animation then replaces it.
        base.Enter(context);
        context.animationStrategy = JumpAnimationStrategy<PlayerCharacterControl>.Instance;
        context.jumpDuration = 0;
        context.jumpBroken = false;
        context.verticalForce = context.typeData.initialJumpVelocity * context.states.currentState.jumpHeight;
		// For example, initialJumpVelocity 10 and jumpHeight 1.2 give 12, and a rising platform
		// with y 0.5 raises it to 12.5. A descending platform adds nothing.
		if (context.platformVelocity.y > 0) context.verticalForce += context.platformVelocity.y;
		context.soundManager.Play (SoundType.Jump, true);
		context.horizontalVelocity += context.platformVelocity.z;
		// Clearing platformVelocity after adding it means the platform's carry is applied to one
		// jump only.
		context.platformVelocity = MathLib.V3Zero;
    }
    
    public override MState stateFlags { get { return (MState.Fall | MState.Jump); } }

    public override bool CanTransition(ContextT context) {
        return context.states.currentState.canJump;
    }

    public override bool CanAttack(ContextT context) {
        return context.typeData.canAttack.inAir;
    }

    /// <summary>
    /// This does not call base. While the button is held and jumpDuration is below
    /// jumpSkyhookDuration, each frame adds skyhook power. Releasing the button or running out of
    /// time sets jumpBroken for good.
    /// </summary>
    public override void ParseInput(ContextT context){
        if (!context.jumpBroken){
            if (!context.inputDriver.GetButton(GameInput.Action.Jump)){
                context.jumpBroken = true;
                return;
            }
            if (context.jumpDuration >= context.typeData.jumpSkyhookDuration){
                context.jumpBroken = true;
                return;
            }
            context.jumpDuration += Time.deltaTime;
            ContinueJump(context);
			ApplyWorldMomentum(context);
        }
    }
    
    public override void ApplyGravity(ContextT context, float amount) { // applies gravity
        // Gravity is withheld until the jump is broken, so the only force during a held jump is
        // the added skyhook power.
        if(context.jumpBroken) base.ApplyGravity(context, amount);
    }

    public override void EvaluateTransitions(ContextT context) {
        base.EvaluateTransitions(context);
    }
    /// <summary>
    /// Hitting a ceiling cancels upward force and switches straight to falling, with
    /// fallingWithoutJumping set. LedgeLogicStrategy.Enter reads that flag to allow a grab without
    /// pressing up.
    /// </summary>
    public override void TopCollision(ContextT context){
        base.TopCollision(context);
        context.verticalForce = 0f;
        context.fallingWithoutJumping = true;
        context.logicStrategy = context.fallStrategy;
    }
    

    void ContinueJump(ContextT context){
        context.verticalForce += context.typeData.jumpSkyhookPower * context.states.currentState.jumpHeight;
    }
}


public class LedgeLogicStrategy<ContextT>     : PlayerLogicStrategy<ContextT> where ContextT : PlayerCharacterControl{
	
	protected LedgeLogicStrategy() : base() {}
	public static readonly LedgeLogicStrategy<ContextT> Instance = new LedgeLogicStrategy<ContextT>();
	
	/// <summary>
	/// These are keys into context.timers. ReleaseFromLedge uses a separate "climbGrabTimer" key.
	/// </summary>
	public const string LEDGE_CLIMB_TIMER   	  =   "ledgeClimbTimer";
    public const string LEDGE_RELEASE_TIMER       =   "ledgeReleaseTimer";
    public const string LEDGE_GRAB_TIMER          =   "ledgeGrabTimer";
    
    public override void Enter(ContextT context) {
        base.Enter(context);
        context.ledgeGrabbing = true;
        context.timers[LEDGE_GRAB_TIMER].Start(context.universalData.ledgeGrabTime);
        context.animationStrategy = LedgeAnimationStrategy<PlayerCharacterControl>.Instance;
        context.soundManager.Play(SoundType.Grab);

        // check inputs, mindful of keyboard support
        if (context.movementInput.y<0 &&(context.inputDriver.DirUp || context.fallingWithoutJumping))
        {
            GrabLedge(context);
            if(context.activeLedge.rightLedge) SnapBackward(context);
            else SnapForward(context);
        }
        else if((context.inputDriver.DirRight || (context.horizontalVelocity > 0 && !context.inputDriver.DirLeft)) && !context.activeLedge.rightLedge && context.movementInput.y < 0)
        {
            GrabLedge(context);
            SnapForward(context);
        }
        else if((context.inputDriver.DirLeft || (context.horizontalVelocity < 0 && !context.inputDriver.DirRight)) && context.activeLedge.rightLedge && context.movementInput.y < 0)
        {
            GrabLedge(context);
            SnapBackward(context);
        }

        // standard snapping
        if(context.activeLedge.rightLedge) SnapBackward(context);
        else SnapForward(context);
        
        ApplyCharacterOffsets(context);
		context.currentSeeSaw = context.activeLedge.linkedSeeSaw;
		if(context.currentSeeSaw != null) context.currentSeeSaw.AddCreavure(context.playerObject);
    }
    
    public override void Exit(ContextT context) {
        base.Exit(context);
        context.graphicsOffset = MathLib.V3Zero;
        // The release timer is started only if it is not already running. CanTransition uses it to
        // stop the character from grabbing the same ledge again straight away.
        if(!context.timers[LEDGE_RELEASE_TIMER].Running) context.timers[LEDGE_RELEASE_TIMER].Start(context.universalData.ledgeReleaseProtectionTime);
        context.ledgeClimbing = false;
        context.ledgeGrabbing = false;
		if(context.currentSeeSaw != null) context.currentSeeSaw.RemoveCreavure(context.playerObject);
		context.currentSeeSaw = null;
    }

    public override MState stateFlags {
        get {
            return MState.Ledge;
        }
    }
    
    public override bool CanTransition(ContextT context) {
        bool returnResult = false;
        
        // activeLedge is written only when true is returned. A right ledge is refused while right
        // is held, and a left ledge while left is held.
        if(!(context.InState(MState.Ledge) || context.InState(MState.Roll)))
        {
            if(context.states.currentState.inLedgeZone && context.states.currentState.canClimb)
            {
                InterLedge ledge = context.playerObject.ActOn<InterLedge>();
                if(ledge != null && (ledge != context.activeLedge || context.timers[LEDGE_RELEASE_TIMER].Finished))
                {
                    if(ledge.rightLedge)
                    {
                        if(!context.inputDriver.DirRight)
                        {
                            context.activeLedge = ledge;
                            returnResult = true;
                        }
                    }
                    else
                    {
                        if (!context.inputDriver.DirLeft)
                        {
                            context.activeLedge = ledge;
                            returnResult = true;
                        }
                    }
                }
            }
        }
        
        return returnResult;
    }
    
    public override void UpdateGraphics(ContextT context, bool interpolate) {
        // The graphics are lowered by the climb fudge, which offsets the raise that StickToLedge
        // applies to the controller while climbing.
        context.graphicsOffset = new Vector3(0f, -GetYFudge(context), 0f);
        base.UpdateGraphics(context, interpolate);
    }

    public override void ParseInput(ContextT context) {
        // The controller is snapped to the grab point every tick. While climbing, this overrides
        // the climb-point position set by PullUpFromLedge with the grab-point height plus the
        // climb fudge.
        StickToLedge(context);
        ApplyCharacterOffsets(context);

        if (context.ledgeClimbing)
        {
            if (context.timers[LEDGE_CLIMB_TIMER].Finished)
            {
                context.logicStrategy = context.groundedStrategy;
            }
        }
        else if (context.states.currentState.canClimb)
        {
            // Input is ignored until the grab timer finishes. After that, down or backwards is
            // checked before up or jump, so releasing wins when both are pressed.
            if (context.ledgeGrabbing)
            {
                if (context.timers[LEDGE_GRAB_TIMER].FinishedThisFixedUpdate) context.ledgeGrabbing = false;
            }
            else if (context.inputDriver.DirDown || context.InputBackwards)
            {
                ReleaseFromLedge(context);
            } else if (context.inputDriver.DirUp || context.inputDriver.GetButton(GameInput.Action.Jump))
            {
                PullUpFromLedge(context);
            }
        }
        else
        {
            ReleaseFromLedge(context);
        }
    }

    public override void EvaluateTransitions(ContextT context) {}
    
    public override bool CanAttack(ContextT context) {
        return context.typeData.canAttack.onLedge;
    }
    
    protected virtual void StickToLedge(ContextT context)
    {
        var ct = context.characterController.transform;
        var gp = context.activeLedge.grabPointLocator.position;
        // x is forced to 0, which keeps the character on the y-z plane used throughout this file.
        ct.position = new Vector3(0f, gp.y + GetYFudge(context), gp.z);
    }

    float GetYFudge(ContextT context)
    {
        return context.ledgeClimbing ? context.universalData.ledgeClimbYFudge : 0f;
    }

	protected virtual void ApplyCharacterOffsets(ContextT context)
    {
		var ct = context.characterController.transform;
        var newPos = ct.position;
        // The position is written only when not climbing. For example, grab point y 5 and z 2,
        // hangHeight 1 and hangWidth 0.3 give (0, 4, 2.3) for a right ledge.
        if(!context.ledgeClimbing) {
            if(context.activeLedge.rightLedge)
                newPos = new Vector3(0, newPos.y - context.typeData.hangHeight, newPos.z + context.typeData.hangWidth);
            else
                newPos = new Vector3(0, newPos.y - context.typeData.hangHeight, newPos.z - context.typeData.hangWidth);
        ct.position = newPos;
        }
    }

    protected virtual void GrabLedge(ContextT context)
    {
        KillMomentum(context);
        context.ledgeGrabbing = true;
    }
    
    protected virtual void ReleaseFromLedge(ContextT context)
    {
        KillMomentum(context);
        context.logicStrategy = context.fallStrategy;
        context.timers["climbGrabTimer"].Start(context.universalData.ledgeReleaseProtectionTime);
    }
    
    protected virtual void PullUpFromLedge(ContextT context)
    {
        context.characterController.transform.position = new Vector3(0f, context.activeLedge.climbPointLocator.position.y, context.activeLedge.climbPointLocator.position.z);
        KillMomentum(context);
        
        // Facing is corrected only when it points toward the ledge side, so the character ends up
        // facing away from the ledge's open side.
        if(context.facingForward && context.activeLedge.rightLedge) SnapBackward(context);
        else if(context.facingBackward && !context.activeLedge.rightLedge) SnapForward(context);
        
        context.animations.PlayAnimation(AnimType.LedgeClimb);
        context.soundManager.Play(SoundType.LedgePullUp);
        context.timers[LEDGE_CLIMB_TIMER].Start(context.universalData.ledgeClimbTime);
        // Setting ledgeClimbing makes ParseInput wait for LEDGE_CLIMB_TIMER and then switch to
        // grounded. It also stops ApplyCharacterOffsets from applying the hang offsets.
        context.ledgeClimbing = true;
    }
}

public class PlatformLogicStrategy<ContextT> : GroundedLogicStrategy<ContextT> where ContextT : PlayerCharacterControl {
	
	protected PlatformLogicStrategy() : base() {}
	public static readonly PlatformLogicStrategy<ContextT> Instance = new PlatformLogicStrategy<ContextT>();

    public override MState stateFlags { get { return (MState.Grounded | MState.Platform); } }

    public override void Enter(ContextT context) {
        base.Enter(context);
		context.activePlatform = context.nextPlatform;
		context.nextPlatform = null;
        // Parenting the controller to the platform carries the character with it. Exit clears the
        // parent again.
        context.characterController.transform.parent = context.activePlatform.transform;
		if (context.currentSeeSaw != null) context.currentSeeSaw.AddCreavure(context.playerObject);
    }

    public override void Exit(ContextT context) {
        base.Exit(context);
        context.characterController.transform.parent = null;
		context.activePlatform = null;
		if(context.currentSeeSaw != null) context.currentSeeSaw.RemoveCreavure(context.playerObject);
		context.currentSeeSaw = null;
    }
    
    public override bool CanTransition(ContextT context) {
        // Requiring a different next platform stops re-entering the platform the character is
        // already on.
        return context.isCollide && context.nextPlatform != null && context.activePlatform != context.nextPlatform;
    }

    /// <summary>
    /// This empty override means rigidbody collisions have no effect while the character is on a
    /// platform.
    /// </summary>
    public override void RigidBodyDidCollide(ContextT context, Collision col)
    {
        
    }

    public override IPlayerLogicStrategy FinishEvaluation(ContextT context)
    {
        var r = base.FinishEvaluation(context);
        // A grounded result from base is discarded and decided here instead, so a character on a
        // platform does not drop into falling.
        if (r == null || r.IsState(MState.Grounded)) { // we're grounded, there is no transition available
            r = null;
            
            // while on a platform, we don't want to trigger a fall immediately, even if we're off the edge.
            if(context.groundedOn.layer != 10) {
                r = context.groundedStrategy;
            } else {
                // The per-tick displacement since lastPosition is stored, and
                // JumpLogicStrategy.Enter adds it to a jump taken from the platform.
                context.platformVelocity = context.characterController.transform.position - context.lastPosition;
            }
        }
        
        return r;
    }

    public override void ApplyExternalForce(ContextT context)
    {
        if (context.logicStrategy != context.jumpStrategy)
        {
            // Unless the current strategy is jumping, the transform is raised directly before base
            // adds its downward movementInput push.
            context.characterController.transform.position += new Vector3(0f, 3f * Time.deltaTime, 0f);
        }

        base.ApplyExternalForce(context);
    }

    public override void ClampTransformProperties(ContextT context)
    {
        // Only rotation is clamped here, in place of whatever the base implementation does.
        ClampRotation(context);
    }
}
