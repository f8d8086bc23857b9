/*
 * A water zone that reports the deep-water player state.
 */
using UnityEngine;

public class DeepWater : CreavuresWater{
	public override CState GetPlayerState ()
	{
		return CState.EDeepWater;
	}
}
