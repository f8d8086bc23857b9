/*
 * Scripted exit sequence that registers ExitDone for the EXIT_DONE animation signal; the handler's
 * body is empty, so the signal changes no state here.
 */
using UnityEngine;

public class ExitLogicStrategy<ContextT>: ScriptedSequenceStrategy<ContextT> where
  ContextT: PlayerCharacterControl
{
  protected ExitLogicStrategy()
  {
    AddAnimationSignal(AnimationSignalNames.EXIT_DONE, ExitDone);
  }
  
  public static readonly ExitLogicStrategy<ContextT> Instance = new ExitLogicStrategy<ContextT>();

  public override void Enter(ContextT context)
  {
    base.Enter(context);
  }
  
  void ExitDone(NuevoCharacterControl baseContext, AnimationEvent ev)
  {
  }
}
