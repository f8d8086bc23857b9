/*
 * Drives climbing up and down a column of wall spikes. CanTransition picks the planted spike the
 * player acts on and stores it with its region, which Enter needs. Enter snaps the controller to
 * that spike and plays one climb step as the grab. Each step runs as an animation: StartClimbing
 * starts it, UpdateGraphics moves the mesh with its progress, and SpikeClimbDone moves the
 * controller a full step and makes nextSpike active. Input is read only between steps, and Exit
 * re-arms the grab timer so the climb is not re-entered at once.
 */
using UnityEngine;

public class ClimbLogicStrategy<ContextT>: PlayerLogicStrategy<ContextT> where
  ContextT: PlayerCharacterControl
{
  public const string CLIMB_GRAB_TIMER = "climbGrabTimer";
  public const string CLIMB_RELEASE_TIMER = "climbGrabTimer";
  
  protected ClimbLogicStrategy()
  {
  }
  
  public static readonly ClimbLogicStrategy<ContextT> Instance = new ClimbLogicStrategy<ContextT>();
  
  public override MState stateFlags
  {
    get
    {
      return MState.Climb;
    }
  }
  
  public override void Enter(ContextT context)
  {
    base.Enter(context);
    // firstSpike marks the initial grab, during which a climb step moves neither the mesh nor the
    // controller.
    context.firstSpike = true;
    context.verticalForce = 0;
    context.horizontalVelocity = 0;
    context.animationStrategy = ClimbAnimationStrategy<PlayerCharacterControl>.Instance;
    
    Turn(context, context.typeData.fastTurnSpeed, 270);
    
    // Relies on activeSpike having been set by CanTransition.
    context.MoveControllerTo(context.activeSpike.position);
    
    // ParseInput ignores input until this timer finishes, so the grab step cannot be cut short by
    // input.
    context.timers[CLIMB_GRAB_TIMER].Start(context.universalData.climbGrabTime);
    StartClimbing(context, true);
  }
  
  public override void Exit(ContextT context)
  {
    base.Exit(context);
    
    // Reusing the grab timer with the release time keeps CanTransition false until it finishes, so
    // a player who lets go does not instantly regrab.
    context.timers[CLIMB_GRAB_TIMER].Start(context.universalData.climbReleaseTime);
    
    context.nextSpike = context.activeSpike = null;
    context.climbing = false;
    context.currentSpikeHandedness = Handedness.Left;
    
    // Faces 180 degrees on a left wall and 0 otherwise.
    var direction = context.spikeRegion.leftWall ? 180 : 0;
    Turn(context, context.typeData.fastTurnSpeed, direction);
  }
  
  public override bool CanTransition(ContextT context)
  {
    // Entry is blocked while already climbing or hanging on a ledge.
    if (context.logicStrategy == context.ledgeStrategy || context.logicStrategy == this)
    {
      return false;
    }
    if (context.timers[CLIMB_GRAB_TIMER].Finished && context.states.currentState.inSpikeZone &&
      context.states.currentState.canClimb)
    {
      var first = context.playerObject.ActOn<InterWallSpike>();
      if (first != null && first.Planted)
      {
        // A successful check stores the spike and its region for Enter; a missing or unplanted
        // spike leaves them untouched.
        context.activeSpike = context.nextSpike = first;
        context.spikeRegion = context.activeSpike.SpikeRegion;
        return true;
      }
    }
    return false;
  }

  public override void ParseInput(ContextT context)
  {
    // Input is read only between steps and after the grab or release timer runs out; Jump takes
    // priority over Up, and Up over Down.
    if (context.climbing || !context.timers[CLIMB_GRAB_TIMER].Finished)
    {
      return;
    }
    if (context.inputDriver.GetButtonDownFixed(GameInput.Action.Jump))
    {
      // A kick is added only when the pressed direction matches the wall side, e.g. DirLeft on a
      // left wall with climbKickPower 5 gives horizontalVelocity -5, plus an upward jump scaled by
      // the state's jumpHeight; any other Jump just lets go.
      if ((context.inputDriver.DirLeft && context.spikeRegion.leftWall)
      || (context.inputDriver.DirRight && !context.spikeRegion.leftWall))
      {
        float direction = context.inputDriver.DirRight ? 1 : -1;
        context.horizontalVelocity = context.universalData.climbKickPower * direction;
        context.verticalForce = context.typeData.initialJumpVelocity * context.states.currentState.jumpHeight;
      }
      Release(context);
    }
    else if (context.inputDriver.DirUp)
    {
      ClimbUp(context);
    }
    else if (context.inputDriver.DirDown)
    {
      ClimbDown(context);
    }
  }

  protected Vector3 GetClimbOffset(ContextT context)
  {
    var result = context.typeData.climbOffset;
    // Mirrors the depth offset for left walls, e.g. a z of 0.3 becomes -0.3.
    result.z *= (context.spikeRegion.leftWall ? -1 : 1);
    return result;
  }

  public override void UpdateGraphics(ContextT context, bool interpolate)
  {
    // Positions the mesh with interpolation off, then adds the climb offset mirrored for the wall
    // side.
    base.UpdateGraphics(context, false);
    var offset = context.typeData.climbOffset;
    offset.z *= (context.spikeRegion.leftWall ? -1 : 1);
    context.graphicsObject.position += offset;

    if (context.climbing)
    {
      var anim = GetClimbingAnimation(context);
      // Progress is clamped to 0..1, so the mesh never moves past one step.
      var progress = MathLib.Clamp01(context.animations.GetNormalizedAnimationProgress(anim));
      
      if (!context.firstSpike)
      {
        UpdateClimbPosition(context, progress);
      }
      
      // A finished animation commits the step, and this happens in the graphics update, not in
      // fixed update.
      if (progress >= 1)
      {
        SpikeClimbDone(context);
      }
    }
  }

  public override void LateralCollision(ContextT context)
  {
  }

  public override void ClampTransformProperties(ContextT context)
  {
  }

  public override void EvaluateTransitions(ContextT context)
  {
    // Only the ledge strategy is checked here; letting go is handled by Release from ParseInput.
    context.ledgeStrategy.TransitionIfAble(context);
  }

  public override bool CanAttack(ContextT context)
  {
    return context.typeData.canAttack.whileClimbing;
  }

  protected virtual void ClimbUp(ContextT context)
  {
    // The pull-up sound plays even when there is no spike above.
    context.soundManager.Play(SoundType.PullUp);
    // A null result at the top of the region leaves the player on the active spike.
    context.nextSpike = context.spikeRegion.NextSpike(context.activeSpike);
    
    if (context.nextSpike != null)
    {
      if (context.climbingUp)
      {
        // The hand alternates only when context.climbingUp holds.
        context.NextClimbHand();
      }
      StartClimbing(context, true);
    }
  }

  protected virtual void ClimbDown(ContextT context)
  {
    // A null result at the bottom leaves the player where they are, with no sound.
    context.nextSpike = context.spikeRegion.PreviousSpike(context.activeSpike);
    
    if (context.nextSpike != null)
    {
      if (context.climbingDown)
      {
        context.NextClimbHand();
      }
      StartClimbing(context, false);
    }
  }

  protected virtual void Release(ContextT context)
  {
    // Switches to the fall strategy and moves the controller to where the mesh is drawn, so a
    // release mid-step starts from the visible position rather than the last committed spike.
    context.isCollide = false;
    context.logicStrategy = context.fallStrategy;
    context.MoveControllerTo(context.graphicsObject.position);
  }

  protected virtual void UpdateClimbPosition(ContextT context, float progress)
  {
    var p = context.graphicsObject.position;
    // The mesh leads the controller by a fraction of the 0.9-unit step, e.g. progress 0.5 while
    // climbing down lowers it by 0.45; SpikeClimbDone later moves the controller the full 0.9.
    p.y += context.climbDirection * 0.9f * progress;
    context.graphicsObject.position = p;
  }

  protected virtual AnimType GetClimbingAnimation(ContextT context)
  {
    return context.spikeClimbHandednessMatters ?
      context.GetSpikeClimbAnimForHand() : AnimType.SpikeClimb;
  }

  /// <summary>
  /// Computes the same clamped progress that UpdateGraphics computes inline.
  /// </summary>
  protected virtual float GetClimbAnimationProgress(ContextT context)
  {
    return MathLib.Clamp01(context.animations.GetNormalizedAnimationProgress(
      GetClimbingAnimation(context)));
  }

  protected virtual void StartClimbing(ContextT context, bool climbUpwards = true)
  {
    float direction = climbUpwards ? 1 : -1;
    context.climbDirection = direction;
    context.climbStartPosition = context.characterController.transform.position;
    context.climbing = true;
    var anim = GetClimbingAnimation(context);
    // The sign of the animation speed follows the direction, so climbing down plays the same clip
    // in reverse at its usual magnitude; Abs keeps repeated calls from flipping it twice.
    var speed = MathLib.Abs(context.animations.GetAnimationSpeed(anim));
    context.animations.SetAnimationSpeed(anim,
      speed * MathLib.Sign(context.climbDirection));
    // Rewinding first lets each step replay from the start of the clip.
    context.animations.RewindAnimation(anim);
    context.animations.PlayAnimation(anim);
  }

  protected virtual void SpikeClimbDone(ContextT context)
  {
    // The first step only finished the grab, so the controller, which Enter already placed on the
    // spike, is not moved.
    if (!context.firstSpike)
    {
      var pos = context.characterController.transform.position;
      pos.y += 0.9f * context.climbDirection;
      context.MoveControllerTo(pos);
    }
    context.climbing = false;
    // Commits the step: nextSpike becomes active, and firstSpike is cleared so later steps move
    // both the mesh and the controller.
    context.activeSpike = context.nextSpike;
    context.nextSpike = null;
    context.firstSpike = false;
  }
}
