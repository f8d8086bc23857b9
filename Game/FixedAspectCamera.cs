using UnityEngine;

/// <summary>
/// Keeps the camera at 16:9 by fitting the width and putting bars above and below, recomputed when
/// the screen size changes.
/// </summary>
public class FixedAspectCamera : MonoBehaviour {
	
	private int lastHeight;
	private int lastWidth;
	
	private void Update () {
		// Both sizes start at 0, so the first frame always applies the fit.
		if (Screen.height != lastHeight || Screen.width != lastWidth) {
			FixAspect();
		}
	}

	private void FixAspect() {
		Camera cam = camera;
		
		// determine aspect ratio, width/height.
		cam.aspect = 16.0f/9.0f;
		
		// fit width to screen
		float height = Screen.width / cam.aspect;
		
		// vertically center
		cam.pixelRect = new Rect(0, (Screen.height - height) * 0.5f, Screen.width, height);
		
		// cache dimensions
		lastWidth = Screen.width;
		lastHeight = Screen.height;
	}
}
