/*
 * Scrolls two ripple textures at the same speed, one horizontally and one vertically, on this
 * renderer's own material instance.
 */
using UnityEngine;

public class WaterScroll : ManagedCode {
	[SerializeField]
	float scrollSpeed = 0.1f;
	
	public override void DoUpdate ( ) {
		float offset = Time.time * scrollSpeed;
		renderer.material.SetTextureOffset ("_RippleTex", new Vector2(offset, 0));
		renderer.material.SetTextureOffset ("_RippleTex2", new Vector2(0, offset));
	}
}
