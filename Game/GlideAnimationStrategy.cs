/*
 * Plays the Fly animation for as long as a glider uses this strategy, stops it on exit, and keeps
 * turning enabled.
 */
using UnityEngine;

public class GlideAnimationStrategy: PlayerAnimationStrategy<GlideyCharacterControl>
{
  protected GlideAnimationStrategy()
  {
  }
  
  public static readonly GlideAnimationStrategy Instance = new GlideAnimationStrategy();

  public override void Enter(GlideyCharacterControl context)
  {
    base.Enter(context);
    context.animations.PlayAnimation(AnimType.Fly);
  }

  public override void Exit(GlideyCharacterControl context)
  {
    base.Exit(context);
    context.animations.StopAnimation(AnimType.Fly);
  }

  public override bool SupportsTurning
  {
    get
    {
      return true;
    }
  }
}
