using UnityEngine;

/// <summary>
/// Handles the Zappy cutscene. It shows the zap effect on cue and teleports players to a new
/// checkpoint position when the cutscene ends. Whether the cutscene completes or is aborted, the
/// effect is stopped and the mushroom switch is left activated.
/// </summary>
public class MeetingZappyResponder : TeleportResponder {

	
	[SerializeField]
	private ZappyAttackEffect zapEffect;
	
	[SerializeField]
	private InterSwitch mushroomSwitch;
	
	[SerializeField]
	private Transform resultingWaypointPosition;
	
	private bool didActivate = false;
	
	
	protected void FMVStart()
	{
		zapEffect.StopEffects();
		zapEffect.gameObject.active = false;
	}
	
	protected override void FMVDone ()
	{
		// The checkpoint moves before the base respawn, so players appear at the new position.
		checkpoint.position = resultingWaypointPosition.position;
		PrefsDB.SetCreavureUnlocked(Creavure.Zappy, true);

		base.FMVDone ();
		EndZapAttack();
		// Guarded so a switch already activated by StartZapAttack is not activated twice.
		if(!mushroomSwitch.Switcher.Activated)mushroomSwitch.Switcher.Activate();
	}
	
	protected void FMVAborted()
	{
		Debug.Log ("abort");
		EndZapAttack();
		if(!mushroomSwitch.Switcher.Activated)mushroomSwitch.Switcher.Activate();
	}
	
	protected void StartZapAttack()
	{
		zapEffect.gameObject.active = true;
		zapEffect.StartEffects();
		mushroomSwitch.Switcher.Activate();
	}
	
	protected void EndZapAttack()
	{
		zapEffect.StopEffects();
		zapEffect.gameObject.active = false;
	}
	
	
}
