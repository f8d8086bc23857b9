/*
 * Animates a player on the ground. Standing still blends Idle in and may start an idle flavor
 * animation, and moving syncs Walk and Run by speed relative to runSpeed. Two timers shared with
 * the context drive flavors: idleStartTimer decides when one starts, and idleEndTimer bounds how
 * long a looping one lasts, while a once-only flavor ends with its own clip.
 */
using UnityEngine;

public class GroundAnimationStrategy<ContextT>: PlayerAnimationStrategy<ContextT> where
  ContextT: PlayerCharacterControl
{
  /// <summary>
  /// Speeds below this count as standing still.
  /// </summary>
  public const float WALK_SPEED_EPSILON = 0.05f;
  
  protected GroundAnimationStrategy()
  {
  }
  
  public static readonly GroundAnimationStrategy<ContextT> Instance =
    new GroundAnimationStrategy<ContextT>();
  
  public override void Enter(ContextT context)
  {
    context.animations.PlayAnimation(AnimType.Idle);
    context.animations.PlayAnimation(AnimType.IdleAdd);
  }

  public override void Exit(ContextT context)
  {
    // Only the locomotion clips are faded out; Idle and any flavor keep their weights.
    context.animations.BlendAnimation(AnimType.Walk, 0, 3);
    context.animations.BlendAnimation(AnimType.Run, 0, 3);
  }

  public override void DoAnimation(ContextT context)
  {
    base.DoAnimation(context);
    
    var absSpeed = context.absoluteHorizontalVelocity;
    
    var idleWrapMode = context.animations.GetWrapModeForAnimation(context.idleFlavor);
    // A once-only flavor ends with its clip, so its remaining play time is used; a looping one
    // runs until idleEndTimer expires.
    float remaining = idleWrapMode == WrapMode.Once ?
      context.animations.GetRemainingAnimationTime(context.idleFlavor) :
      context.timers["idleEndTimer"].Remaining;

    if (context.IdleFlavorPlaying)
    {
      // Moving, or having less than 0.33 seconds left, fades the flavor back into Idle and resets
      // the end timer.
      if (absSpeed >= WALK_SPEED_EPSILON || remaining < 0.33)
      {
        MuseLog.Log("Stopping " + context.gameObject.name + "'s " + context.idleFlavor + " animation");
        context.animations.BlendAnimation(context.idleFlavor, 0, 3);
        context.animations.BlendAnimation(AnimType.Idle, 1, 3);
        context.IdleFlavorPlaying = false;
        context.timers["idleEndTimer"].Reset();
      }
    }
    
    if (absSpeed < WALK_SPEED_EPSILON && !context.IdleFlavorPlaying)
    {
      context.animations.BlendAnimation(AnimType.Idle, 1, 3);
      context.animations.BlendAnimation(AnimType.Walk, 0, 3);
      context.animations.BlendAnimation(AnimType.Run, 0, 3);
      if (context.idleAnimations.Length > 0)
      {
        // A flavor starts when the start timer finished in this very update, or when a queued
        // flavor is waiting and more than 0.33 seconds have passed since that timer was last
        // reset.
        if (context.timers["idleStartTimer"].FinishedThisUpdate ||
          (context.idleAnimationQueue.Count > 0 && context.timers["idleStartTimer"].Elapsed > 0.33f))
        {
          var flavors = context.idleAnimations;
          // Queued flavors take priority over a random pick; Random.Range with int bounds excludes
          // the upper one, so the index is always valid.
          if (context.idleAnimationQueue.Count > 0)
          {
            context.idleFlavor = context.idleAnimationQueue.Dequeue();
          }
          else
          {
            context.idleFlavor = flavors[UnityEngine.Random.Range(0, flavors.Length)];
          }
          idleWrapMode = context.animations.GetWrapModeForAnimation(context.idleFlavor);
          MuseLog.Log(
            "Idle timer finished, starting " +
            context.gameObject.name + "'s " + context.idleFlavor + " animation"
          );
          context.animations.BlendAnimation(context.idleFlavor, 1, 3);
          if (context.idleFlavor == AnimType.Happy)
          {
            context.soundManager.Play(SoundType.Dance);
          }
          context.IdleFlavorPlaying = true;
          context.timers["idleStartTimer"].Reset();
          // A once-only flavor needs no end timer; a looping one gets a random 5 to 10 second
          // lifetime.
          if (idleWrapMode == WrapMode.Once)
          {
            context.timers["idleEndTimer"].Reset();
          }
          else
          {
            context.timers["idleEndTimer"].Start(Random.Range(5f, 10f));
          }
        }
      }
    }
    else if (absSpeed >= WALK_SPEED_EPSILON)
    {
      // E.g. absSpeed 3 with runSpeed 6 gives 0.5, which weights Walk against Run.
      var normalized = absSpeed / ((PlayerCharacterControl)context).typeData.runSpeed;
      context.animations.BlendAnimation(AnimType.Idle, 0, 3);
      context.animations.SyncAnimations(AnimType.Walk, AnimType.Run, normalized, 3);
    }
  }

  protected override AnimType GetAttackAnimation(ContextT context)
  {
    return AnimType.Attack;
  }
}
