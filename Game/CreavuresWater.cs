using UnityEngine;

/// <summary>
/// Base for water zones: a player entering has washable effects cleared, and leaving has no effect.
/// </summary>
public abstract class CreavuresWater : InterObject {
	
	
	
	protected override void Enter (InterObject inter)
	{
		InterPlayer player = inter as InterPlayer;
		if(player != null)
		{
			CreavureStateManager manager = player.GetComponent<CreavureStateManager>();
			manager.ClearWashableEffects();
		}
	}
	
	protected override void Exit (InterObject inter)
	{
		
	}
}
