/*
 * Poses a player who is being carried: entering blends the CarryPose animation fully in and
 * exiting blends it back out, both at blend speed 4.
 */
using UnityEngine;

public class CarriedAnimationStrategy<ContextT>: PlayerAnimationStrategy<ContextT> where ContextT: PlayerCharacterControl
{
  protected CarriedAnimationStrategy()
  {
  }
  
  public static readonly CarriedAnimationStrategy<ContextT> Instance = new CarriedAnimationStrategy<ContextT>();

  public override void Enter(ContextT context)
  {
    base.Enter(context);
    context.animations.BlendAnimation(AnimType.CarryPose, 1, 4);
  }

  public override void Exit(ContextT context)
  {
    base.Exit(context);
    context.animations.BlendAnimation(AnimType.CarryPose, 0, 4);
  }

  /// <summary>
  /// False, so the base Enter snaps any turn in progress straight to its target yaw.
  /// </summary>
  public override bool SupportsTurning
  {
    get
    {
      return false;
    }
  }
}
