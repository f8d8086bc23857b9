/*
 * Completes the level when the cutscene broadcasts FMVDone.
 */
using UnityEngine;

public class LevelChangeResponder : MonoBehaviour {
	
	protected virtual void FMVDone()
	{
		LevelManager.Instance.LevelComplete();
	}
}
