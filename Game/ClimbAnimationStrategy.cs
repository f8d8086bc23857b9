/*
 * Animation strategy for climbing spikes; it keeps turning enabled and only changes which attack
 * animation plays while climbing.
 */
using UnityEngine;

public class ClimbAnimationStrategy<ContextT>: PlayerAnimationStrategy<ContextT> where ContextT: PlayerCharacterControl
{
  protected ClimbAnimationStrategy()
  {
  }
  
  public static readonly ClimbAnimationStrategy<ContextT> Instance = new ClimbAnimationStrategy<ContextT>();

  public override void Enter(ContextT context)
  {
    base.Enter(context);
  }

  public override void Exit(ContextT context)
  {
    base.Exit(context);
  }

  public override bool SupportsTurning
  {
    get
    {
      return true;
    }
  }

  protected override AnimType GetAttackAnimation(ContextT context)
  {
    if (context.spikeClimbHandednessMatters)
    {
      // Shifts the enum value of the hand-specific climb animation by a fixed offset (net +36), so
      // the result depends on the declared order of AnimType members.
      return (AnimType)(((int)context.GetSpikeClimbAnimForHand() - 71) + 107);
    }
    return AnimType.AttackClimb;
  }
}
