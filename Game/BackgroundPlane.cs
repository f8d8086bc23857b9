/*
 * Shows a texture on a plane scaled to its aspect ratio. CollectDependencies creates a hidden
 * per-instance copy of templateMaterial and puts it on the renderer; SetImage writes the texture
 * into that copy and rescales, so it needs the copy to exist first. In the editor, OnDrawGizmos
 * reapplies the image, draws a wire box matching the plane and rescales.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class BackgroundPlane : ParallaxBehaviour {
	public float size = 1;
	public Texture2D image;
	public Material templateMaterial;
	public enum AspectMode {
		FromTexture,
		Fixed
	}
	public AspectMode aspectRatioMode;
	public Vector2 fixedAspect;
	
	private Material bgMaterial;
	
	private Vector3 baseScale = Vector3.one;
	
	public void SetImage(Texture2D tex) {
		if(tex != null) {
			bgMaterial.mainTexture = tex;
			UpdateScale();
		}
	}
	
	protected override void Awake() {
		base.Awake();
		SetImage(image);
	}
	
	protected override void OnDrawGizmos() {
		base.OnDrawGizmos();
		SetImage(image);
		Gizmos.color = new Color(0f, 0f, 1f, 0.5f);
		if(image != null) {
			//texture with aspect ratio
			float aspect = 1;
			
			if(aspectRatioMode == AspectMode.FromTexture) {
				// Aspect is width over height: a 200 by 100 texture gives 2.
				aspect = (float)image.width / (float)image.height;
			} else {
				aspect = fixedAspect.x / fixedAspect.y;
			}
			
			// The wire box is thin along x and uses z for the horizontal extent, so the longer
			// side gets aspect times size.
			if(aspect > 1) {
				Gizmos.DrawWireCube(
					cachedTransform.position, 
					new Vector3(.1f, size, aspect * size)
				);
			} else {
				Gizmos.DrawWireCube(
					cachedTransform.position, 
					new Vector3(.1f, (1.0f/aspect) * size, size)
				);
			}
			
		}
		UpdateScale();
			
	}
	
	protected override void CollectDependencies() {
		
		base.CollectDependencies();

		if(bgMaterial == null) {
			bgMaterial = new Material(templateMaterial);
			// HideAndDontSave keeps the generated material out of the hierarchy and out of saved
			// scenes.
			bgMaterial.hideFlags = HideFlags.HideAndDontSave;
			renderer.material = bgMaterial;

		}
		
		
	}
	
	private void UpdateScale () {
		
		if(bgMaterial != null && image != null) {
			float aspect = 1;

			if(aspectRatioMode == AspectMode.FromTexture) {
				aspect = (float)image.width / (float)image.height;
			} else {
				aspect = fixedAspect.x / fixedAspect.y;
			}

			// For aspect 2 and size 3 the scale becomes (6, 3, 1) times baseScale; for aspect 0.5
			// it becomes (3, 6, 1).
			if(aspect > 1) {
				cachedTransform.localScale = Vector3.Scale(baseScale, 
					new Vector3(
						aspect * size,
						size, 
						1
					)
				);
			} else {
				cachedTransform.localScale = Vector3.Scale(baseScale,
					new Vector3(
						size, 
						(1/aspect) * size,
						1
					)
				);
			}
		}
	}
	
	public void ForceUpdate() {
		OnCameraUpdate();
	}
}
