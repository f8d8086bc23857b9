/*
 * On Start, an object that is still active stays active only if its flag for LevelManager's
 * current difficulty is set; otherwise it and its children are switched off.
 */
using UnityEngine;

public class DifficultyBehaviour : MuseBehaviour {
	
	public bool activeInEasy = true;
	public bool activeInMedium = true;
	public bool activeInHard = true;
	
	protected void Start()
	{
		if( gameObject.active){
			// Starts false, so a difficulty matching no case deactivates the object.
			bool active = false;
			switch( LevelManager.Instance.CurrentDifficulty)
			{
			case Difficulty.Easy:
				active = activeInEasy;
				break;
			case Difficulty.Medium:
				active = activeInMedium;
				break;
			case Difficulty.Hard:
				active = activeInHard;
				break;
			}
			gameObject.SetActiveRecursively( active);
		}
	}
}
