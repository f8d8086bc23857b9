using UnityEngine;

/// <summary>
/// Camera image effect: the frame is shrunk, blurred with four-tap passes spreading wider each
/// iteration, and added back over the sharp frame by the composite material.
/// </summary>
[RequireComponent(typeof(Camera))]
public class GaussianGlow : MonoBehaviour {
	public Material blurMaterial;
	public Material compositeMaterial;
	public int iterations = 3;
	public float blurSpread = 0.6f;
	
	protected void OnRenderImage(RenderTexture source, RenderTexture destination) {
		RenderTexture blurred = RenderTexture.GetTemporary(source.width / 4, source.height / 4, 0);
		Graphics.Blit(source, blurred);
		for (int i = 0; i < iterations; i++) {
			float off = 0.5f + i * blurSpread;
			RenderTexture next = RenderTexture.GetTemporary(blurred.width, blurred.height, 0);
			Graphics.BlitMultiTap(blurred, next, blurMaterial,
				new Vector2(-off, -off), new Vector2(-off, off), new Vector2(off, off), new Vector2(off, -off));
			RenderTexture.ReleaseTemporary(blurred);
			blurred = next;
		}
		Graphics.Blit(source, destination);
		Graphics.Blit(blurred, destination, compositeMaterial);
		RenderTexture.ReleaseTemporary(blurred);
	}
}
