/*
 * Gate region that lights and opens as a creavure arrives. RegionBlocking starts Unfurl, which
 * plays the unfurl animation forward, sends the first particles to the player and raises the
 * checkpoint emission toward the selected colour; RegionDone starts Glow, which waits for Unfurl
 * to finish, completes the colour ramp, plays the open animation and swaps to the post-activation
 * particles. PlayerExited before the region is done reverses the unfurl and resets colours, while
 * Update keeps active particle sources on their players.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class FlowerGate : GatedRegion {
	
	public Color selectedColor;
	public Color unselectedColor;
	
	public Animation animation;
	
	public Renderer[] checkpointObjects;
	
	public AmbientParticles activationParticles1;
	public AmbientParticles activationParticles2;
	public AmbientParticles postActivationParticles;
	
	InterPlayer p1;
	InterPlayer p2;
	Transform source1;
	Transform source2;
	/// <summary>
	/// Ramp position shared by both coroutines: Unfurl drives it to about 0.35 and Glow carries it
	/// on to 1.0; nothing here sets it back to zero, so a later Unfurl continues from where it
	/// stopped.
	/// </summary>
	float t = 0;
	bool unfurling = false;
	bool unfurled = false;
	bool opened = false;
	
	protected override void Awake ()
	{
		base.Awake ();
		for (int i = 0; i < checkpointObjects.Length; i++) {
			checkpointObjects [i].material.SetColor ("_Emission", unselectedColor);
		}
	}
	
	protected IEnumerator Unfurl (InterPlayer player)
	{
		unfurling = true;
		if (animation) {
			// We don't use Rewind because it is sometimes used inverted
			// for closing this gate.
			animation ["unfurl"].speed = 1.0f;
			
			// Clamping keeps the time in 0..1 so playback resumes from wherever a reverse run left
			// it instead of jumping to an end.
			animation ["unfurl"].normalizedTime = MathLib.Clamp01 (animation ["unfurl"].normalizedTime);
			if (!animation.isPlaying) {
				animation.Play ("unfurl");
			}
		}
		if (activationParticles1) {
			source1 = activationParticles1.transform;
			p1 = player;
			source1.position = p1.position;
			activationParticles1.emit = true;
		}
		// t rises by half of each frame's time, so from zero it passes 0.35 after about 0.7
		// seconds; clearing unfurling in PlayerExited ends the loop early.
		while (t <= 0.35f && unfurling) {
			t += Time.deltaTime * 0.5f;
			for (int i = 0; i < checkpointObjects.Length; i++) {
				for (int j = 0; j < checkpointObjects [i].materials.Length; j++) {
					checkpointObjects [i].materials [j].SetColor ("_Emission", MathLib.Lerp (unselectedColor, selectedColor, t));
				}
			}
			yield return 0;
		}
		// Only a run that was not cancelled marks the gate unfurled, which is what releases Glow.
		if (unfurling) {
			unfurled = true;
		}
	}
	
	protected IEnumerator Glow (InterPlayer player)
	{
		while (!unfurled) {
			yield return 0;
		}
		opened = true;
		if (activationParticles2) {
			source2 = activationParticles2.transform;
			p2 = player;
			source2.position = p2.position;
			activationParticles2.emit = true;
		}
		// From 0.35 to 1.0 at 0.5 per second takes about 1.3 seconds.
		while (t <= 1.0f) {
			t += Time.deltaTime * 0.5f;
			for (int i = 0; i < checkpointObjects.Length; i++) {
				for (int j = 0; j < checkpointObjects [i].materials.Length; j++) {
					checkpointObjects [i].materials [j].SetColor ("_Emission", MathLib.Lerp (unselectedColor, selectedColor, t));
				}
			}
			yield return 0;
		}
		if (animation) {
			animation.Rewind ("open");
			animation.Play ("open");
		}
		yield return new WaitForSeconds (0.6f);
		if (activationParticles1) {
			activationParticles1.emit = false;
		}
		if (activationParticles2) {
			activationParticles2.emit = false;
		}
		if (postActivationParticles) {
			postActivationParticles.emit = true;
		}
	}
	
	protected override void PlayerExited (InterPlayer player)
	{
		base.PlayerExited (player);
		if (!done) {
			unfurling = false;
			unfurled = false;
			if (animation) {
				animation ["unfurl"].speed = -1.0f;
				
				animation ["unfurl"].normalizedTime = MathLib.Clamp01 (animation ["unfurl"].normalizedTime);
				if (!animation.isPlaying) {
					animation.Play ("unfurl");
				}
			}
			if (activationParticles1) {
				p1 = null;
				activationParticles1.emit = false;
			}
			for (int i = 0; i < checkpointObjects.Length; i++) {
				if (checkpointObjects [i]) {
					for (int j = 0; j < checkpointObjects [i].materials.Length; j++) {
						checkpointObjects [i].materials [j].SetColor ("_Emission", unselectedColor);
					}
				}
			}
		}
	}
	
	public void Update ()
	{
		if (activationParticles1 && activationParticles1.emit) {
			source1.position = p1.position;
		}
		if (activationParticles2 && activationParticles2.emit) {
			source2.position = p2.position;
		}
	}
	
	protected override void RegionDone (InterPlayer player)
	{
		base.RegionDone (player);
		if (LevelManager.Instance.TwoPlayerScene && twoCreavure) {
			if (!opened) {
				StartCoroutine (Glow (player));
			}
		} else if (player.checkpoint != this) {
			StartCoroutine (Unfurl (player));
			StartCoroutine (Glow (player));
		} else {
			// already here; do not validate again
		}
	}
	
	protected override void RegionBlocking (InterPlayer player)
	{
		base.RegionBlocking (player);
		if (!unfurled && !done) {
			StartCoroutine (Unfurl (player));
		}
	}
}
