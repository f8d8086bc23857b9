/*
 * Plays a scripted refusal at a checkpoint. Entering turns the player to face the other way, hands
 * animation to SadAnimationStrategy, which plays Wave, and sets the locator flashing.
 */
using UnityEngine;

public class CheckpointObjectionStrategy<ContextT>: ScriptedSequenceStrategy<ContextT> where
  ContextT: PlayerCharacterControl
{
  protected CheckpointObjectionStrategy()
  {
  }
  
  public static readonly CheckpointObjectionStrategy<ContextT> Instance = new CheckpointObjectionStrategy<ContextT>();
  
  public override void Enter(ContextT context)
  {
    context.hideMesh = false;
    base.Enter(context);
    // Reverses the turn target, e.g. 90 becomes 270 and 270 becomes 90; the modulo keeps the
    // result within 0 to 359.
    context.Turn(((context.turnTarget + 180) % 360), true);
    context.animationStrategy = SadAnimationStrategy<ContextT>.Instance;
    CreavureLocator.Instance.Flashing = true;
  }

  public override void FixedUpdate(ContextT context)
  {
    if (ShouldSwitchPlayer(context))
    {
      LevelManager.Instance.SwitchPlayer();
      return;
    }
    // Control returns to the grounded strategy when 0.125 seconds of Wave remain, which also
    // clears the flashing set in Enter.
    if (context.animations.GetRemainingAnimationTime(AnimType.Wave) < 0.125f)
    {
      context.logicStrategy = context.groundedStrategy;
      CreavureLocator.Instance.Flashing = false;
    }
  }
}
