/*
 * Plays Wave from its start on entry, with turning disabled; CheckpointObjectionStrategy watches
 * Wave's remaining time to end its sequence.
 */
using UnityEngine;

public class SadAnimationStrategy<ContextT>: PlayerAnimationStrategy<ContextT> where ContextT: PlayerCharacterControl
{
  protected SadAnimationStrategy()
  {
  }
  
  public static readonly SadAnimationStrategy<ContextT> Instance = new SadAnimationStrategy<ContextT>();

  public override void Enter(ContextT context)
  {
    base.Enter(context);
    context.animations.RewindAnimation(AnimType.Wave);
    context.animations.BlendAnimation(AnimType.Wave, 1.0f, 1);
  }

  public override bool SupportsTurning
  {
    get
    {
      return false;
    }
  }
}
