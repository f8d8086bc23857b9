/*
 * A water zone that reports the shallow-water player state.
 */
using UnityEngine;

public class ShallowWater : CreavuresWater{
	
	
	public override CState GetPlayerState()
	{
		return CState.EShallowWater;
	}
	
	
}
