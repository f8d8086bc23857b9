/*
 * Starts a cutscene with fade-in when a player enters; ticking startMe in the inspector triggers
 * it once.
 */
using UnityEngine;

public class InterCutsceneCue : InterObject {
	
	public FMVBehaviour fmvReference;
	
	[SerializeField]
	private bool startMe = false;
	
	private void Update() {
		if (startMe) {
			startMe = false;
			fmvReference.StartFMV();
		}
	}
	
	protected override void Enter(InterObject inter) {
		InterPlayer player = inter as InterPlayer;
		if (player != null) {
			fmvReference.StartFMV();
		}
	}
}
