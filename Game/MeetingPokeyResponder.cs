/*
 * Completes the level and unlocks Pokey after the cutscene.
 */
using UnityEngine;



public class MeetingPokeyResponder : LevelChangeResponder {
	
	protected override void FMVDone()
	{
		base.FMVDone ();
		PrefsDB.SetCreavureUnlocked(Creavure.Pokey, true);
	}
}
