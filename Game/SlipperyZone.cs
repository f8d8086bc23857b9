using UnityEngine;

/// <summary>
/// A zone reporting the slippery player state, with no enter or exit effects.
/// </summary>
public class SlipperyZone : InterObject {
	public override CState GetPlayerState ()
	{
		return CState.ESlippery;
	}
	
	protected override void Enter(InterObject inter)
	{
	}
	
	protected override void Exit (InterObject inter)
	{
	}
}
