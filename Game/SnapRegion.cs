/*
 * Catches a falling player who is not already interacting with a SnapRegion: both velocities are
 * scaled by frictionCoefficient, so 0.3 cuts 10 to 3, and the controller is moved to snapTarget.
 */
using UnityEngine;

public class SnapRegion : InterObject
{
	[SerializeField] private Transform snapTarget;
	[SerializeField] private float frictionCoefficient = 0.3f;

	protected override void Enter(InterObject inter)
	{
		InterPlayer player = inter as InterPlayer;
		if(player != null && player.CurrentControl.InState(MState.Fall) && !player.IsInteractingWith<SnapRegion>())
		{
			player.CurrentControl.horizontalVelocity *= frictionCoefficient;
			player.CurrentControl.verticalForce *= frictionCoefficient;
			player.CurrentControl.characterController.transform.position = snapTarget.position;
		}
	}
}
