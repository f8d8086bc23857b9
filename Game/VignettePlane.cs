/*
 * Camera-attached vignette quad that keeps itself sized to the screen and tweens its material
 * colour. Start records the material's colour as the original, begins a fade in from black, and
 * sizes the plane. LateUpdate resizes when the screen dimensions change and, while the colour
 * differs from the target, lerps from sourceColor to targetColor over fadeTime using Time.time.
 * FadeTo only records the endpoints and start time, and the frame loop does the work.
 */
using UnityEngine;

public class VignettePlane : CameraPlane {
    private const float defaultFadeTime = 1.0f;

    private Color originalColor;
    private Color targetColor;
    private Color sourceColor;
    private float fadeStart;
    private float fadeTime;

    private Vector2 size;
	
	private bool tweeningColors = false;

    protected override void Start() {
        base.Start();
		this.originalColor = this.material.color;
		this.FadeFromBlack(defaultFadeTime);
        SetScale(new Vector2(Screen.width, Screen.height));
    }

    protected void SetScale(Vector2 dimensions) {
        float width = dimensions.x;
        float height = dimensions.y;
        float aspect = width / height;
        // Distance is 0.2475 / tan(fov/2), so a 60° field of view puts the plane about 0.429 in
        // front.
        transform.localPosition = new Vector3(0, 0, 0.2475f / Mathf.Tan(cam.fieldOfView * MathLib.Deg2Rad * 0.5f));
        // Stretches local z by the aspect ratio, for example 1.778 at 1920×1080.
        transform.localScale = new Vector3(1.0f, 1.0f, aspect);

        // Calculate an offset to ensure no section of the screen gets vignetted
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        Vector3[] verts = GetComponent<MeshFilter>().sharedMesh.vertices;
        float vignetteShift = 0.005f * 2.5f;
        // Pushes vertices 5, 6, 9 and 10 outward along z by a factor of 1 + 0.0125 / aspect, about
        // 1.007 at 16:9. The mesh must have at least 11 vertices.
        verts[5] = new Vector3(verts[5].x, verts[5].y, verts[5].z * (1 + vignetteShift / aspect));
        verts[9] = new Vector3(verts[9].x, verts[9].y, verts[9].z * (1 + vignetteShift / aspect));
        verts[6] = new Vector3(verts[6].x, verts[6].y, verts[6].z * (1 + vignetteShift / aspect));
        verts[10] = new Vector3(verts[10].x, verts[10].y, verts[10].z * (1 + vignetteShift / aspect));
        mesh.vertices = verts;

        // Remembered so LateUpdate rebuilds only when the screen size changes.
        size = new Vector2(Screen.width, Screen.height);
    }

    protected void LateUpdate() {
        Vector2 currentSize = new Vector2(Screen.width, Screen.height);
        if (!currentSize.HardEq(size)) {
            SetScale(currentSize);
        }
		this.tweeningColors = this.material.color != this.targetColor;
		if (this.tweeningColors) {
	        // Elapsed time over duration, clamped, so 0.5 s into a 1 s fade gives the midpoint. At
	        // p = 1 the colour equals the target and the flag clears on the next frame.
	        float p = MathLib.Clamp01((Time.time - fadeStart) / fadeTime);
	        if (this.material != null) {
	            material.color = MathLib.Lerp(sourceColor, targetColor, p);
	        }
		}
    }
	
    public void FadeToBlack(float fadeSeconds = defaultFadeTime) {
        // Passing no start colour makes the fade begin from the current colour.
        FadeTo(MuseColor.black, null, fadeSeconds);
    }

    public void FadeFromBlack(float fadeSeconds = defaultFadeTime) {
        // Snaps to black first, then returns to the colour recorded at Start.
        FadeTo(this.originalColor, MuseColor.black, fadeSeconds);
    }

    public void FadeTo(Color toColor, Color? fromColor = null, float fadeSeconds = defaultFadeTime) {
        Color from;
        if(!fromColor.HasValue){
			if(this.material != null){
				from = material.color;
			}else{
				from = MuseColor.black;
			}
        }else{
		    from = fromColor.Value;	
			// An explicit start colour is applied at once, so the tween begins from it.
			if(this.material != null){
				material.color = from;
			}
        }

        this.sourceColor = from;
        this.targetColor = toColor;
        this.fadeStart = Time.time;
        this.fadeTime = fadeSeconds;
    }
	
	public bool TweeningColors{
		get{
			return tweeningColors;
		}
	}
}
