using UnityEngine;

/// <summary>
/// Follows the camera's y/z motion by the parallax share (0 stays put, 1 moves with the camera),
/// so it looks farther away. Updated by CameraControl after the camera moves.
/// </summary>
public class ParallaxBehaviour : MuseBehaviour {
	public float parallax = 0.9f;
	
	private CameraControl control;
	private Vector3 startPosition;
	private Vector3 cameraStart;
	
	protected override void Awake() {
		base.Awake();
		startPosition = cachedTransform.position;
		control = CameraControl.Main;
		if (control != null) {
			cameraStart = control.cachedTransform.position;
			control.onCameraUpdate += OnCameraUpdate;
		}
	}
	
	protected void OnDestroy() {
		if (control != null) {
			control.onCameraUpdate -= OnCameraUpdate;
		}
	}
	
	protected void OnCameraUpdate() {
		if (control != null) {
			Vector3 moved = control.cachedTransform.position - cameraStart;
			cachedTransform.position = startPosition + new Vector3(0, moved.y, moved.z) * parallax;
		}
	}
}
