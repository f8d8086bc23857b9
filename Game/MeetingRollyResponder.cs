using UnityEngine;

/// <summary>
/// Hides the static Rolly during its cutscene, breaks rocks on cue, and unlocks Rolly afterwards.
/// </summary>
public class MeetingRollyResponder : MonoBehaviour {
	public InterBreakableRocks[] rocks;
	private int i=0;
	public GameObject staticRolly;
	
	public void FMVStart()
	{
		Debug.Log ("FMVStart");
		staticRolly.SetActiveRecursively(false);
	}
	
	public void FMVDone()
	{
		PrefsDB.SetCreavureUnlocked(Creavure.Rolly, true);
	}
	
	public void BreakRocks()
	{
		// Each call breaks the next rock in array order.
		rocks[i].Break();
		i++;
	}
}
