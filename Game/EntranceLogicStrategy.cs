/*
 * Scripted entrance sequence that registers EntranceDone for the ENTRANCE_DONE animation signal;
 * the handler's body is empty, so the signal changes no state here.
 */
using UnityEngine;

public class EntranceLogicStrategy<ContextT>: ScriptedSequenceStrategy<ContextT> where
  ContextT: PlayerCharacterControl
{
  protected EntranceLogicStrategy()
  {
    AddAnimationSignal(AnimationSignalNames.ENTRANCE_DONE, EntranceDone);
  }
  
  public static readonly EntranceLogicStrategy<ContextT> Instance = new EntranceLogicStrategy<ContextT>();

  public override void Enter(ContextT context)
  {
    base.Enter(context);
  }
  
  void EntranceDone(NuevoCharacterControl baseContext, AnimationEvent ev)
  {
  }
}
