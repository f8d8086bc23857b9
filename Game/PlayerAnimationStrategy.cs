/*
 * Base for the player animation strategies. Enter snaps any unfinished turn when the new strategy
 * cannot turn, and DoAnimation rotates the mesh each frame toward turnTarget at turnSpeed, taking
 * the shorter way round. Subclasses override SupportsTurning, turnAnimation and
 * GetAttackAnimation, which the attack start and stop methods use to pick the clip.
 */
using UnityEngine;

public class PlayerAnimationStrategy<ContextT>: AnimationStrategy<ContextT>, IPlayerAnimationStrategy where
  ContextT: PlayerCharacterControl
{
  public PlayerAnimationStrategy()
  {
  }

  public override void Enter(ContextT context)
  {
    if (context.turning && !SupportsTurning)
    {
      context.animations.StopAnimation(AnimType.Turn);
      context.graphicsObject.eulerAngles = new Vector3(0, context.turnTarget, 0);
      context.turning = false;
    }
  }

  public override void Exit(ContextT context)
  {
  }

  public override void DoAnimation(ContextT context)
  {
    if (SupportsTurning)
    {
      if (context.turning)
      {
        // The turn clip is blended in only for turns slower than fastTurnSpeed.
        if (context.turnSpeed < context.typeData.fastTurnSpeed && turnAnimation != AnimType.None)
        {
          context.animations.BlendAnimation(turnAnimation, 1, 8);
        }
        var add = 0.0f;
        // Wrapping left into -180..180 picks the shorter arc, and add carries the matching 360 so
        // the result stays comparable with turnTarget; e.g. target 350 from 10 gives left -20 and
        // add 360, then 365 after a 5-degree step, which displays as 5.
        var left = context.turnTarget - context.graphicsObject.eulerAngles.y;
        if (left > 180)
        {
          left -= 360;
          add += 360;
        }
        if (left < -180)
        {
          left += 360;
          add -= 360;
        }
        float sign = MathLib.Sign(left);
        add += context.graphicsObject.eulerAngles.y + sign * UnityEngine.Time.deltaTime * context.turnSpeed;
        // Overshooting the target, or already being on it, snaps to the target and ends the turn;
        // e.g. from 355, a 10-degree step lands on 345, which is below 350, so 350 is used.
        if ((left > 0 && add > context.turnTarget) || (left < 0 && add < context.turnTarget) || left == 0)
        {
          add = context.turnTarget;
          context.turning = false;
          if (turnAnimation != AnimType.None)
          {
            context.animations.BlendAnimation(turnAnimation, 0, 2);
          }
        }
        context.graphicsObject.eulerAngles = new Vector3(0, add, 0);
      }
    }
  }

  public virtual bool SupportsTurning
  {
    get
    {
      return true;
    }
  }

  public void StartAttackAnimation(PlayerCharacterControl context, float blendSpeed)
  {
    // The context must be a ContextT: as yields null otherwise, and the call then fails on
    // context.animations.
    StartAttackAnimation(context as ContextT, blendSpeed);
  }

  public void StartAttackAnimation(ContextT context, float blendSpeed)
  {
    var anim = GetAttackAnimation(context);
    // Rewinding lets a repeated attack start from its first frame.
    context.animations.RewindAnimation(anim);
    context.animations.BlendAnimation(anim, 1, blendSpeed);
  }

  public void StopAttackAnimation(PlayerCharacterControl context, float blendSpeed)
  {
    StopAttackAnimation(context as ContextT, blendSpeed);
  }

  public void StopAttackAnimation(ContextT context, float blendSpeed)
  {
    context.animations.BlendAnimation(GetAttackAnimation(context), 0, blendSpeed);
  }

  protected virtual AnimType GetAttackAnimation(ContextT context)
  {
    return AnimType.Attack;
  }

  protected virtual AnimType turnAnimation
  {
    get
    {
      return AnimType.Turn;
    }
  }
}
