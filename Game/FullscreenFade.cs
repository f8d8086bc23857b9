/*
 * Draws a full-screen colour overlay after the camera renders, moving its alpha toward 0 or 1 at
 * one full range per fadeTime seconds. The fade calls only set a target and direction, and
 * OnPostRender advances the fade and blits while any alpha remains. It starts fully opaque and
 * fading in.
 */
using UnityEngine;

public class FullscreenFade : MonoBehaviour {
	public static FullscreenFade Instance;
	
	public Shader fadeShader;
	private float fadeTarget = 0.0f;
	private float fadeStep = 0.0f;
	
	public Material fadeMaterial;
	public float fadeTime = 3.0f;
	
	public Texture fadeOutTexture;
	public Color targetColor = MuseColor.black;
	
	private float currentFade = 1.0f;
	private float fadeDirection = -1.0f;
	
	public void Awake() {
		FullscreenFade.Instance = this;
	}
	
	public void FadeTo(Color color, float time) {
		this.targetColor = color;
		this.fadeTime = time;
		FadeOut();
	}
	
	public void FadeFrom(Color color, float time) {
		this.targetColor = color;
		this.fadeTime = time;
		FadeIn();
	}
	
	public void SetFadeTarget(float f) {
		fadeTarget = f;
		// Unity's Mathf.Sign returns 1 for zero, and UpdateFade then clears the direction because
		// no distance remains.
		fadeDirection = Mathf.Sign(fadeTarget - currentFade);
	}
	
	public void FadeOut() {
		SetFadeTarget(1.0f);
	}
	
	public void FadeIn() {
		SetFadeTarget(0.0f);
	}
	
	protected void OnPostRender() {
		Setup();
		if (fadeDirection != 0.0f) {
			UpdateFade();
		}
		if (currentFade > 0) {
			// Skips the blit once the fade reaches zero.
			fadeMaterial.mainTexture = this.fadeOutTexture;
			MuseUtils.Blit(fadeMaterial);
		}
	}
	
	private void Setup() {
		if (!fadeMaterial) {
			fadeMaterial = new Material(fadeShader);
			fadeMaterial.hideFlags = HideFlags.DontSave;
		}
	}
	
	private void UpdateFade() {
		fadeStep = Mathf.Abs(fadeTarget - currentFade);
		// Moves by dt / fadeTime, clamped to the remaining distance so it lands exactly on the
		// target. With fadeTime 3 and dt 0.02 the step is about 0.0067.
		currentFade += MathLib.Clamp(fadeDirection * Time.deltaTime / fadeTime, -fadeStep, fadeStep);
		fadeMaterial.color = new Color(targetColor.r, targetColor.g, targetColor.b, currentFade * targetColor.a);
		// fadeStep is measured before the move, so the direction clears on the frame after
		// arrival.
		if (fadeStep == 0) {
			fadeDirection = 0f;
		}
	}
}
