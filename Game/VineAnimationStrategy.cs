/*
 * Vine animation that checks swing first, then climb, then idle: a nonzero swing power picks a
 * swing clip by facing, a nonzero climb speed picks ascend or descend, and otherwise VineIdle is
 * blended in.
 */
using UnityEngine;

public class VineAnimationStrategy<ContextT>: PlayerAnimationStrategy<ContextT> where ContextT: PlayerCharacterControl
{
  protected VineAnimationStrategy()
  {
  }
  
  public static readonly VineAnimationStrategy<ContextT> Instance = new VineAnimationStrategy<ContextT>();

  public override void Enter(ContextT context)
  {
    base.Enter(context);
  }

  public override void DoAnimation(ContextT context)
  {
    base.DoAnimation(context);
    
    if (context.vineSwingPower != 0)
    { 
      // Swing direction is relative to facing, e.g. facing forward with negative power, or facing
      // backward with positive power, blends SwingForward.
      if (
        ((context.facingBackward && context.vineSwingPower > 0) ||
        (context.facingForward && context.vineSwingPower <= 0))
      )
      {
        context.animations.BlendAnimation(AnimType.SwingForward, 1, 2);
      }
      else
      {
        context.animations.BlendAnimation(AnimType.SwingBackward, 1, 2);
      }
    }
    else if (context.vineClimbSpeed != 0)
    {
      
      // Positive climb speed ascends, and negative climb speed descends.
      if (context.vineClimbSpeed > 0)
      {
        context.animations.BlendAnimation(AnimType.VineAscend, 1, 2);
      }
      else
      {
        context.animations.BlendAnimation(AnimType.VineDescend, 1, 2);
      }
    }
    else
    {
      context.animations.BlendAnimation(AnimType.VineIdle, 1, 8);
    }
  }

  protected override AnimType GetAttackAnimation(ContextT context)
  {
    return AnimType.AttackVine;
  }

  public override bool SupportsTurning
  {
    get
    {
      return true;
    }
  }
}
