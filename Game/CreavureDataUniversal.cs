using UnityEngine;

/// <summary>
/// The ledge, vine, spike-climb and fall timings every creature shares, kept as an asset.
/// </summary>
public class CreavureDataUniversal : ScriptableObject
{
	public float ledgeGrabTime = 0.2f;
	public float ledgeClimbTime = 0.5f;
	public float ledgeClimbYFudge = 0.1f;
	public float ledgeReleaseProtectionTime = 0.5f;

	public float vineGrabTime = 0.2f;
	public float vineReleaseTime = 0.5f;
	public float vineKickPower = 1.5f;

	public float climbGrabTime = 0.2f;
	public float climbReleaseTime = 0.5f;
	public float climbKickPower = 6f;

	public float fallProtectionDistance = 0.5f;
}
