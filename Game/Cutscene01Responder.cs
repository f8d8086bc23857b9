/*
 * Plays the opening cutscene and reacts to its signals, which are received as messages by method
 * name. It places footprints, collects the essence, starts extra particles, and finally unlocks
 * Bitey and moves on.
 */
using UnityEngine;

public class Cutscene01Responder : MuseBehaviour {
	public FMVBehaviour fmvReference;
	
	public EssenceSequence essence;
	public Transform bitey;
	
	public CharacterFootprints prints;
	
	public AmbientParticles extra;
	
	protected void Start()
	{
		fmvReference.StartFMV(false);
	}
	protected void FMVDone()
	{
		MuseLog.Log("FMVDone on Cutscene01Responder!!");
		LevelManager.Instance.NextLevel();
		PrefsDB.SetCreavureUnlocked(Creavure.Bitey, true);
	}		
	
	protected void GrabEssence()
	{
		essence.OnCollect(bitey);
		// Turning emit on makes AmbientParticles fill its emitter on its next Update.
		extra.emit = true;
	}
	
	protected void LeftStep()
	{
		prints.CreatePrint(Handedness.Left, Vector3.up);
	}
	
	protected void RightStep()
	{
		prints.CreatePrint(Handedness.Right, Vector3.up);
	}
}
