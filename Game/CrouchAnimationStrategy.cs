/*
 * Chooses between crouching still and crawling from the sign of horizontal velocity, cross-fading
 * the two at blend speed 2; crawling away from the facing direction plays Crawl in reverse.
 */
using UnityEngine;

public class CrouchAnimationStrategy<ContextT>: PlayerAnimationStrategy<ContextT> where ContextT: PlayerCharacterControl
{
  protected CrouchAnimationStrategy()
  {
  }
  
  public static readonly CrouchAnimationStrategy<ContextT> Instance = new CrouchAnimationStrategy<ContextT>();
  
  public override void DoAnimation(ContextT context)
  {
    base.DoAnimation(context);
    
    var hVel = MathLib.Sign(context.horizontalVelocity);
    
    if (hVel == 0)
    {
      context.animations.BlendAnimation(AnimType.Crawl, 0, 2);
      context.animations.BlendAnimation(AnimType.Crouch, 1, 2);
    }
    else
    {
      // Movement forward relative to facing, e.g. facing backward with negative velocity, plays
      // Crawl at speed 1; the other branch uses -1.
      if ((context.facingForward && hVel > 0) || (context.facingBackward && hVel < 0))
      {
        context.animations.SetAnimationSpeed(AnimType.Crawl, 1.0f);
        context.animations.BlendAnimation(AnimType.Crawl, 1, 2);
        context.animations.BlendAnimation(AnimType.Crouch, 0, 2);
      }
      else
      {
        context.animations.SetAnimationSpeed(AnimType.Crawl, -1.0f);
        context.animations.BlendAnimation(AnimType.Crawl, 1, 2);
        context.animations.BlendAnimation(AnimType.Crouch, 0, 2);
      }
    }
  }

  public override bool SupportsTurning
  {
    get
    {
      // False, so entering snaps any turn in progress to its target.
      return false;
    }
  }

  protected override AnimType GetAttackAnimation(ContextT context)
  {
    return AnimType.AttackCrouch;
  }
}
