/*
 * Panicked fall: Enter starts UncontrolledFall at once, with no controlled phase, and Exit stops
 * it; attacks use AttackAir and turning is disabled.
 */
using UnityEngine;

public class PanicAnimationStrategy<ContextT>: PlayerAnimationStrategy<ContextT> where ContextT: PlayerCharacterControl
{
  private const float FLAIL_TIME = 1.5f;
  
  protected PanicAnimationStrategy()
  {
  }
  
  public static readonly PanicAnimationStrategy<ContextT> Instance = new PanicAnimationStrategy<ContextT>();

  public override void Enter(ContextT context)
  {
    base.Enter(context);
    // Same fade-in as FallAnimationStrategy, but with blend speed 1 instead of 4.
    context.animations.PlayAnimation(AnimType.UncontrolledFall, 0);
    context.animations.BlendAnimation(AnimType.UncontrolledFall, 1, 1);
  }

  public override void Exit(ContextT context)
  {
    base.Exit(context);
    context.animations.StopAnimation(AnimType.UncontrolledFall);
  }

  protected override AnimType GetAttackAnimation(ContextT context)
  {
    return AnimType.AttackAir;
  }

  public override bool SupportsTurning
  {
    get
    {
      // False, so entering snaps any turn in progress to its target.
      return false;
    }
  }
}
