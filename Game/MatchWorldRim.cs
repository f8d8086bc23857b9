/*
 * On Awake, sets this renderer's material rim light colour to the current level's rim colour.
 */
using UnityEngine;

public class MatchWorldRim : MonoBehaviour {

	public void Awake(){
		renderer.material.SetColor("_RimLightColor", LevelManager.CurrentLevel.rimLightColor);
	}

}
