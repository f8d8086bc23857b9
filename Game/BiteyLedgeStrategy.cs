/*
 * Adapts ledge hanging for a character with a tail vine. The skinned mesh keeps updating offscreen
 * while hanging. The tail vine is activated on the tick the ledge grab timer finishes. Release and
 * pull-up only happen once nothing is attached to the tail vine.
 */
using UnityEngine;

public class BiteyLedgeStrategy : LedgeLogicStrategy<BiteyCharacterControl> {
	public static readonly BiteyLedgeStrategy Instance = new BiteyLedgeStrategy();
	protected BiteyLedgeStrategy () { }

	public override void Enter (BiteyCharacterControl context)
	{
		base.Enter (context);
		context.skinnedMesh.updateWhenOffscreen = true;
	}

	public override void Exit (BiteyCharacterControl context)
	{
		// The tail vine is deactivated before base.Exit, so the base cleanup runs with the vine
		// already shut down.
		context.tailVineManager.Deactivate();
		context.skinnedMesh.updateWhenOffscreen = false;
		base.Exit (context);
	}

	public override void ParseInput (BiteyCharacterControl context)
	{
		// FinishedThisFixedUpdate fires only on the finishing tick, so Activate is called once per
		// grab rather than every tick.
		if (context.timers [LEDGE_GRAB_TIMER].FinishedThisFixedUpdate) {
			context.tailVineManager.Activate(true);
		}
		base.ParseInput (context);
	}

	// This ignores climb options to do a bit of an... escape from the attachedcount > 0 condition.
	protected override void ReleaseFromLedge (BiteyCharacterControl context)
	{
		if (context.tailVineManager.AttachedCount == 0) {
			context.tailVineManager.Deactivate();
			base.ReleaseFromLedge (context);
		}
	}

	protected override void PullUpFromLedge (BiteyCharacterControl context)
	{
		if (context.tailVineManager.AttachedCount == 0) {
			context.tailVineManager.Deactivate();
			base.PullUpFromLedge (context);
		}
	}
}
