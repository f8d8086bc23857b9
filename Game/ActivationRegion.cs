/*
 * Trigger region that forwards player enter and exit events to its ActivationManager; other
 * objects are ignored because the InterPlayer cast yields null.
 */
using UnityEngine;

public class ActivationRegion : InterObject {
	
	[SerializeField]
	public ActivationManager	manager;
	
	protected override void Enter (InterObject inter)
	{
		InterPlayer player = inter as InterPlayer;
		if(player != null) { manager.PlayerEntered(player); }
	}
	
	protected override void Exit (InterObject inter)
	{
		InterPlayer player = inter as InterPlayer;
		if(player != null) { manager.PlayerExited(player); }
	}
}
