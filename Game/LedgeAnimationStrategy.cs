/*
 * Ledge animation: Enter scales LedgeGrab and LedgeClimb so each lasts the time set in
 * universalData, then starts the grab. DoAnimation falls back to LedgeHang once neither grabbing
 * nor climbing, and Exit stops all three.
 */
using UnityEngine;

public class LedgeAnimationStrategy<ContextT>: PlayerAnimationStrategy<ContextT> where ContextT: PlayerCharacterControl
{
  protected LedgeAnimationStrategy()
  {
  }
  
  public static readonly LedgeAnimationStrategy<ContextT> Instance = new LedgeAnimationStrategy<ContextT>();

  public override void Enter(ContextT context)
  {
    base.Enter(context);
    // Speed is clip length over target time, e.g. a 1.2-second clip with ledgeClimbTime 0.6 plays
    // at speed 2.
    float cSpeed = context.animations.GetAnimationLength(AnimType.LedgeClimb) /
      context.universalData.ledgeClimbTime;
    float gSpeed = context.animations.GetAnimationLength(AnimType.LedgeGrab) / 
      context.universalData.ledgeGrabTime;
    context.animations.SetAnimationSpeed(AnimType.LedgeClimb,cSpeed);
    context.animations.SetAnimationSpeed(AnimType.LedgeGrab, gSpeed);
    context.animations.PlayAnimation(AnimType.LedgeGrab);
  }

  public override void Exit(ContextT context)
  {
    base.Exit(context);
    context.animations.StopAnimation(AnimType.LedgeGrab);
    context.animations.StopAnimation(AnimType.LedgeHang);
    context.animations.StopAnimation(AnimType.LedgeClimb);
  }
  
  public override void DoAnimation(ContextT context)
  {
    base.DoAnimation(context);
    // While grabbing, the grab clip is left running; LedgeClimb is not started anywhere in this
    // class.
    if (context.ledgeGrabbing)
    {
      
    }
    else if (!context.ledgeClimbing)
    {
      context.animations.PlayAnimation(AnimType.LedgeHang);
    } 
  }

  protected override AnimType GetAttackAnimation(ContextT context)
  {
    return AnimType.AttackLedge;
  }
}
