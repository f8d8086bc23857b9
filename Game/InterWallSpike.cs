using UnityEngine;

/// <summary>
/// A spike stuck in a wall that creatures climb by; it can be held once its spike region has
/// taken it in (planted).
/// </summary>
public class InterWallSpike : InterObject
{
	public bool Planted { get; private set; }

	public InterSpikeRegion SpikeRegion { get; private set; }

	public override bool Act(InterObject inter)
	{
		return Planted;
	}

	public override CState GetPlayerState()
	{
		return CState.EClimb;
	}

	/// <summary>
	/// Called by the region that takes the spike in.
	/// </summary>
	public void Plant(InterSpikeRegion region)
	{
		SpikeRegion = region;
		Planted = true;
	}
}
