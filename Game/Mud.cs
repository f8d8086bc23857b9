using UnityEngine;

/// <summary>
/// A mud zone reporting the mud state, with no enter or exit effects.
/// </summary>
public class Mud : InterObject {
	public override CState GetPlayerState ()
	{
		return CState.EMud;
	}
	
	protected override void Enter(InterObject inter)
	{
		
	}
		
	protected override void Exit (InterObject inter)
	{
		
	}
}
