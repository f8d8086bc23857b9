/*
 * Shifts the main texture offset by game time times scrollX and scrollY, scrolling it at constant
 * speed.
 */
using UnityEngine;

public class ScrollTexture : MuseBehaviour {
	[SerializeField]
	private float scrollX = 0.1F;
	[SerializeField]
	private float scrollY = 0.1F;

	public void Update() {
		float offsetX = Time.time * scrollX;
		float offsetY = Time.time * scrollY;
		cachedRenderer.material.SetTextureOffset("_MainTex", new Vector2(offsetX, offsetY));
	}
}
