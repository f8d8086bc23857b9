/*
 * Trout roar. Entry counts the roar, selects the roar animation and plays its sound. The roar-done
 * signal sends the trout straight back to idle, without going through PickAction.
 */
using UnityEngine;

public class TroutRoarStrategy : TroutLogicStrategy {
	
	protected TroutRoarStrategy () {
		AddAnimationSignal(AnimationSignalNames.TROUT_ROAR_DONE, TroutRoarDone);
	}
	
	public static readonly TroutRoarStrategy Instance = new TroutRoarStrategy();
	
	public override void Enter (TroutCharacterControl context) {
		base.Enter (context);
		context.numTimesPerformed.roar++;
		context.animationStrategy = TroutRoarAnimation.Instance;
        context.roar.Play();
	}
	
	protected void TroutRoarDone(NuevoCharacterControl baseContext, AnimationEvent ev) {
		TroutCharacterControl context = baseContext as TroutCharacterControl;
		context.logicStrategy = TroutIdleStrategy.Instance;
	}
}
