/*
 * Starts its cutscene without a fade-in, advances to the next level when FMVDone arrives, and
 * refreshes the background plane every frame.
 */
using UnityEngine;

public class Boss01IntroResponder : MuseBehaviour {
	public FMVBehaviour fmvReference;
	
	
	public BackgroundPlane bg;
	protected void Start()
	{
		fmvReference.StartFMV(false);
	}
	protected void FMVDone()
	{
		LevelManager.Instance.NextLevel();
	}
	
	protected void LateUpdate()
	{
		bg.ForceUpdate();
	}
	
	protected void FadeMusic()
	{
	
		Debug.Log ("Fade");
		// Music is stopped outright, not faded.
		MusicManager.Stop();
	}
}
