/*
 * At Start, enables the projector only when the current quality level is below
 * deactivateIfQualityGTE, and disables it otherwise.
 */
using UnityEngine;

public class ProjectorActivator: MonoBehaviour {
	
	public Projector projector;
	public QualityLevel deactivateIfQualityGTE = QualityLevel.Simple;
	
	protected void Start() {
		if(projector != null) {
			projector.enabled = QualitySettings.currentLevel < deactivateIfQualityGTE;
		}
	}

	
	
	
}
