/*
 * Animates a glider carrying the other player as a rider. Enter picks a saddle animation from the
 * rider's creavure. Every DoAnimation mirrors the glider's logic state onto the rider's animation
 * strategy: carried while gliding, and grounded, jump or fall otherwise. It then asks the rider to
 * evaluate its animation.
 */
using UnityEngine;

public class CoupledAnimationStrategy: PlayerAnimationStrategy<GlideyCharacterControl>
{
  protected CoupledAnimationStrategy()
  {
  }
  
  public static readonly CoupledAnimationStrategy Instance = new CoupledAnimationStrategy();

  public override void Enter(GlideyCharacterControl context)
  {
    base.Enter(context);
    // Idle stays the fallback when the rider's creavure matches none of the four cases.
    AnimType creavureAnim = AnimType.Idle;
    switch(context.otherPlayer.CurrentCreavure)
    {
    case Creavure.Bitey:
      creavureAnim = AnimType.SaddleBitey;
      break;
    case Creavure.Pokey:
      creavureAnim = AnimType.SaddlePokey;
      break;
    case Creavure.Rolly:
      creavureAnim = AnimType.SaddleRolly;
      break;
    case Creavure.Zappy:
      creavureAnim = AnimType.SaddleZappy;
      break;
    }
    context.animations.PlayAnimation(creavureAnim);
  }
  
  public override void Exit(GlideyCharacterControl context)
  {
    base.Exit(context);
    context.animations.StopAnimation(AnimType.Fly);
  }

  public override void DoAnimation(GlideyCharacterControl context)
  {
    base.DoAnimation(context);
    PlayerCharacterControl otherControl = context.otherControl;
    if (
      context.InState(MState.Glide)
    )
    {
      context.animations.PlayAnimation(AnimType.Fly);
      otherControl.animationStrategy = CarriedAnimationStrategy<PlayerCharacterControl>.Instance;
    }
    else
    {
      context.animations.StopAnimation(AnimType.Fly);
      // In any state other than these three, the rider keeps its current strategy.
      if (context.InState(MState.Grounded))
      {
        otherControl.animationStrategy =
          GroundAnimationStrategy<PlayerCharacterControl>.Instance;
      }
      else if (context.InState(MState.Jump))
      {
        otherControl.animationStrategy = JumpAnimationStrategy<PlayerCharacterControl>.Instance;
      }
      else if (context.InState(MState.Fall))
      {
        otherControl.animationStrategy = FallAnimationStrategy<PlayerCharacterControl>.Instance;
      }
    }
    // Runs every frame, so the rider's animation follows the strategy set just above.
    otherControl.EvaluateAnimation();
  }

  public override bool SupportsTurning
  {
    get
    {
      return true;
    }
  }

  /// <summary>
  /// None makes the base DoAnimation skip blending a turn animation in or out, while it still
  /// rotates the mesh.
  /// </summary>
  protected override AnimType turnAnimation
  {
    get
    {
      return AnimType.None;
    }
  }
}
