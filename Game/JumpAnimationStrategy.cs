/*
 * Jump animation: Enter chooses a moving or a stationary jump clip by horizontal speed, and a
 * broken jump makes DoAnimation cross-fade to ControlledFall. Exit stops all three clips, and
 * attacks use AttackAir.
 */
using UnityEngine;

public class JumpAnimationStrategy<ContextT>: PlayerAnimationStrategy<ContextT> where ContextT: PlayerCharacterControl
{
  private const float FORWARD_JUMP_EPSILON = 0.05f;
  
  protected JumpAnimationStrategy()
  {
  }
  
  public static readonly JumpAnimationStrategy<ContextT> Instance = new JumpAnimationStrategy<ContextT>();
  
  public override void Enter(ContextT context)
  {
    base.Enter(context);
    // Blend in the correct animation so we can pause it without messing anything up
    if (context.absoluteHorizontalVelocity > FORWARD_JUMP_EPSILON)
    {
      context.animations.BlendAnimation(AnimType.Jump, 1, 3);
    }
    else
    {
      context.animations.BlendAnimation(AnimType.StationaryJump, 1, 3);
    }
  }

  public override void Exit(ContextT context)
  {
    base.Exit(context);
    context.animations.StopAnimation(AnimType.Jump);
    context.animations.StopAnimation(AnimType.StationaryJump);
    context.animations.StopAnimation(AnimType.ControlledFall);
  }

  public override void DoAnimation(ContextT context)
  {
    base.DoAnimation(context);
    // Both jump clips are faded out because which one Enter picked is not stored.
    if (context.jumpBroken)
    {
      context.animations.BlendAnimation(AnimType.Jump, 0, 3);
      context.animations.BlendAnimation(AnimType.StationaryJump, 0, 3);
      context.animations.BlendAnimation(AnimType.ControlledFall, 1, 2);
    }
  }

  protected override AnimType GetAttackAnimation(ContextT context)
  {
    return AnimType.AttackAir;
  }
}
