/*
 * Tracks which players are inside an activation area and passes each enter and exit on to the
 * owning NPC's current logic strategy, but only when that strategy implements
 * IActivatedLogicStrategy; otherwise it logs a warning. The player set is updated either way.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivationManager : MuseBehaviour {
	[SerializeField]
	public NuevoNPCControl control;
	public HashSet<InterPlayer> players = new HashSet<InterPlayer>();
	
	public void PlayerEntered(InterPlayer player) {
		players.Add(player);
		
		IActivatedLogicStrategy activated = activatedLogicStrategy;
		if(activated != null) {
			activated.PlayerEntered(control, player);
		}
		else {
			MuseLog.LogWarning("Current logic strategy is not an ActivatedLogicStrategy");
		}
	}
	
	public void PlayerExited(InterPlayer player) {
		players.Remove(player);
		
		IActivatedLogicStrategy activated = activatedLogicStrategy;
		if(activated != null) {
			activated.PlayerExited(control, player);
		}
		else {
			MuseLog.LogWarning("Current logic strategy is not an ActivatedLogicStrategy");
		}
	}
	
	public IActivatedLogicStrategy activatedLogicStrategy {
		get {
			return control.logicStrategy as IActivatedLogicStrategy;
		}
	}
}
