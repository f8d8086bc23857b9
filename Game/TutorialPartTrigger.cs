/*
 * Toggles tutorial objects when an InterPlayer enters or leaves this trigger: each side activates
 * one optional object tree and deactivates another, and any other InterObject is ignored.
 */
using UnityEngine;

public class TutorialPartTrigger : InterObject {

	public GameObject DisableOnEnter, EnableOnEnter, DisableOnExit, EnableOnExit;
	
	protected override void Enter(InterObject inter)
	{
		if(inter is InterPlayer)
		{
			// Enabling runs before disabling, so an object placed in both slots ends up inactive.
			if(EnableOnEnter) {
				EnableOnEnter.SetActiveRecursively(true);
			}

			if(DisableOnEnter) {
				DisableOnEnter.SetActiveRecursively(false);
			}
		}
	}
	
	protected override void Exit(InterObject inter)
	{
		if(inter is InterPlayer)
		{
			if(EnableOnExit) {
				EnableOnExit.SetActiveRecursively(true);
			}

			if(DisableOnExit) {
				DisableOnExit.SetActiveRecursively(false);
			}
		}
	}
}
