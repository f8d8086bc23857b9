/*
 * Keeps a world-space rectangle centred on the camera's z/y position that other code queries
 * through the static IsActive calls. Awake stores the instance in a static field and subscribes to
 * the CameraControl's onCameraUpdate delegate, so the rectangle is recomputed after each camera
 * move. With no instance registered, every query reports active.
 */
using UnityEngine;

[RequireComponent(typeof(CameraControl))]
public class CameraActiveRegion : MuseBehaviour {
	public Rect activeRegion = new Rect(0,0,40,40);
	
	private Rect _activeRegion = new Rect(0,0,1,1);
	
	[HideInInspector] protected CameraControl _control;
	
	private static CameraActiveRegion instance;
	
	public static bool IsActive(Vector3 point) {
		if (instance) {
			// Points are tested on (z, y) because the rect's x spans world z and its y spans world
			// y.
			return instance._activeRegion.Contains(new Vector2(point.z, point.y));
		} else {
			return true;
		}
	}
	
	public static bool IsActive(Rect objectRect) {
		if (instance) {
			return MathLib.RectsOverlap(instance._activeRegion, objectRect);
		} else {
			return true;
		}
	}
	
	public CameraControl control {
		get {
			return _control;
		}
	}
	
	public Rect WorldActiveRegion{
		get{
			return activeRegion;
		}
	}
	
	protected void OnCameraUpdate() {
		// x affects scaling
		this._activeRegion.width = this.activeRegion.width + (this.cachedTransform.position.x - 25);
		this._activeRegion.height = this.activeRegion.height + (this.cachedTransform.position.x - 25);
		
		this._activeRegion.x = this.cachedTransform.position.z - this._activeRegion.width * 0.5f;
		this._activeRegion.y = this.cachedTransform.position.y - this._activeRegion.height * 0.5f;
	}
	
	protected override void Awake() {
		base.Awake();
		
		instance = this;
		
		// Seeds the working rect from the inspector value before the first recompute.
		this._activeRegion = this.activeRegion;
		
		// Needs _control to be filled already, as CollectDependencies does, or this subscription
		// fails.
		this._control.onCameraUpdate += this.OnCameraUpdate;
		
		OnCameraUpdate();
	}
	
	protected void OnDisable() {
		if (this._control != null) {
			this._control.onCameraUpdate -= this.OnCameraUpdate;
		}
	}
	
	protected void OnDrawGizmosSelected() {
		Gizmos.color = new Color(Color.yellow.r, Color.yellow.g, Color.yellow.b, 0.5f);
		if (this.cachedTransform != null) {
			Vector3 center = new Vector3(0f, this.cachedTransform.position.y, this.cachedTransform.position.z );
			Gizmos.DrawWireCube(center, new Vector3(0.1f, this._activeRegion.height, this._activeRegion.width));
		}
	}
	
	protected override void CollectDependencies() {
		base.CollectDependencies();
		
		if (this._control == null) {
			this._control = this.MuseGetComponent<CameraControl>();	
		}
	}
}
