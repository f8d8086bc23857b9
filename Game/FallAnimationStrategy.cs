/*
 * Falling animation: Enter fades ControlledFall in, and once the logic state has lasted over
 * FLAIL_TIME seconds, DoAnimation cross-fades to UncontrolledFall; Exit stops both.
 */
using UnityEngine;

public class FallAnimationStrategy<ContextT>: PlayerAnimationStrategy<ContextT> where ContextT: PlayerCharacterControl
{
  private const float FLAIL_TIME = 1.5f;
  
  protected FallAnimationStrategy()
  {
  }
  
  public static readonly FallAnimationStrategy<ContextT> Instance = new FallAnimationStrategy<ContextT>();

  public override void Enter(ContextT context)
  {
    base.Enter(context);
    // Starts the clip with 0 as its second argument and lets the blend at speed 4 bring it to full
    // weight.
    context.animations.PlayAnimation(AnimType.ControlledFall, 0);
    context.animations.BlendAnimation(AnimType.ControlledFall, 1, 4);
  }

  public override void Exit(ContextT context)
  {
    base.Exit(context);
    context.animations.StopAnimation(AnimType.ControlledFall);
    context.animations.StopAnimation(AnimType.UncontrolledFall);
  }

  public override void DoAnimation(ContextT context)
  {
    base.DoAnimation(context);
    
    // The test uses time in the logic state, so a 2-second fall switches after 1.5 seconds, while
    // a shorter fall never flails.
    if (context.timeInLogicState > FLAIL_TIME)
    {
      context.animations.BlendAnimation(AnimType.ControlledFall, 0, 3);
      context.animations.BlendAnimation(AnimType.UncontrolledFall, 1, 3);
    }
  }

  protected override AnimType GetAttackAnimation(ContextT context)
  {
    return AnimType.AttackAir;
  }

  public override bool SupportsTurning
  {
    get
    {
      return true;
    }
  }
}
