/*
 * Leaves animation untouched: the empty DoAnimation also skips the base turning update, so the
 * mesh keeps its current yaw.
 */
using UnityEngine;

public class HappyAnimationStrategy<ContextT>: PlayerAnimationStrategy<ContextT> where ContextT: PlayerCharacterControl
{
  protected HappyAnimationStrategy()
  {
  }
  
  public static readonly HappyAnimationStrategy<ContextT> Instance = new HappyAnimationStrategy<ContextT>();

  public override void DoAnimation(ContextT context)
  {
  }
}
