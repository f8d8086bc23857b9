/*
 * Drives a side-view camera that follows a CameraTarget once per late update. Its x is the zoom
 * distance taken from the target's current offset, and its y and z track the target plus pitch,
 * centring and screen-space offsets, each eased with SmoothCD. A running motion total decides
 * whether the view leads the target along z. A mode switch covers Active, Idle and Override, where
 * Override stops all updates. After the position is written, onCameraUpdate fires so listeners can
 * read the new position.
 */
using UnityEngine;

public class CameraControl : ManagedCode {
//Camera Static Instance
	private static CameraControl main;
	
//Camera Settings

	public const float defaultGlobalCameraZoom = 15.0f;
	private float thresholdX = 0.001f;
	private const float defaultSmoothingX = 1.0f;
	private const float defaultSmoothingY = 1.0f;
	private const float defaultSmoothingZ = 1.5f;
	private const float idleSmoothingX = 20.0f;
	private const float idlePositionX = 5.0f;
	/// <summary>
	/// Infinite, so the idle timer in ActiveModeUpdate never exceeds it and Active never drops to
	/// Idle by itself.
	/// </summary>
	private const float idleTimeout = Mathf.Infinity;
	private const float defaultPitch = 7.5f;
	private const float defaultRotation = 270.0f;
	private float smoothingX = defaultSmoothingX;
	private float smoothingY = 0.5f;
	private float smoothingZ = 0.5f;
	
	[SerializeField] public float regionOffsetSmoothSpeed = 2.0f;
	
	private CameraTarget _target;
	private CameraMode _mode = CameraMode.Idle;
	
	private float idleTimer = 0.0f;
	private float lastY;
	private float lastZ;
	
	private bool activeCamera = false;
	
	public FullscreenFade fullscreenFade;
	
	[SerializeField] public float defaultZoom = defaultGlobalCameraZoom;
	
//Camera Position
	private float cameraX = 0.0f;
	private float cameraY = 0.0f;
	private float cameraZ = 0.0f;

	private float cameraXVelocity;
	private float cameraYVelocity;
	private float cameraZVelocity;

	private float _targetX;
	private float _targetY;
	private float _targetZ;
	[SerializeField] private float centerY;
	[SerializeField] private float centerZ;
	private float proportionalCenterY;
	private float proportionalCenterZ;
	
	private float xScreenSpaceOffset;
	private float yScreenSpaceOffset;
	
	private float currentXOffset;
	private float currentYOffset;
	
	private float currentXOffsetSpeed;
	private float currentYOffsetSpeed;
	
//Private Variables	
	private float cameraPitch;
	private float targetDistance;
	private float offsetY;
	private float tanOffsetY;
	private float motion;
	private bool movingForward = true;
	
//Public Variables
	public float directionalCameraOffset = 3.0f;
	public float motionThreshold = 2f;
	public CameraLateUpdate onCameraUpdate;

	public CameraControl() {
		
	}
	
	public static CameraControl Main {
		get {
			// Looks up the first CameraControl in the scene on first use and caches it.
			if (main == null) { main = FindObjectOfType(typeof(CameraControl)) as CameraControl; }
			return main;
		}
	}
	
	public CameraTarget Target {
		get { return this._target; }
		set { this._target = value; }
	}
	
	public float targetX {
		get { return this._targetX; }
		set { this._targetX = value; }
	}
	
	public float targetY {
		get { return this._targetY; }
		private set { this._targetY = value; }
	}
	
	public float targetZ {
		get { return this._targetZ; }
		private set { this._targetZ = value; }
	}
	
	public CameraMode mode {
		get { return this._mode; }
		set 
		{
			// Only a real change does anything. The helper methods store _mode themselves, so a
			// value with no case is ignored.
			if (this._mode != value) {
				switch (value) {
					case CameraMode.Idle: this.IdleCamera(); break;
					case CameraMode.Active: this.ActiveCamera(); break;
					case CameraMode.Override: this.OverrideCamera(); break;
					default: break;
				}
			}
		}
	}
	
	protected override void Awake() {
		base.Awake();
		this.ActiveCamera();
		
		this.targetX = defaultZoom;
	}
	
	protected override void Start() {
		base.Start();
		this.SetPitch(defaultPitch);
	}
	
	public override void DoLateUpdate() {
		float dt = Time.deltaTime;
		// Skips the frame when time is paused, no target is set, or the camera is overridden.
		if (dt == 0 || _target == null || this._mode == CameraMode.Override) {
			return; // nothing to do here!
		}
		
		targetX = _target.CurrentOffset.distance;
		xScreenSpaceOffset = _target.CurrentOffset.xScreenSpaceOffset;
		yScreenSpaceOffset = _target.CurrentOffset.yScreenSpaceOffset;
		
		CalculateTargets();
		SetOffset();
		
		// At cameraX = 15 this is 0.61. It scales the vertical smoothing below.
		float idleToActiveCameraFudgeMagic = (cameraX / 25f) + 0.01f;
		float thisMotion = 0.0f;
		// Measured against lastZ before it is refreshed further down. Steps in the same direction
		// add up, and a reversal resets the total to 0. For example, steps of +1 then +1.5 give
		// 2.5, which passes the default threshold of 2 and sets movingForward.
		thisMotion = _targetZ - lastZ;
		if (motion >= 0) {
			if (thisMotion >= 0) {
				motion += thisMotion;
			} else {
				motion = 0;
			}
			if (motion > motionThreshold) {
				movingForward = true;
			}
		}
		if (motion <= 0) {
			if (thisMotion <= 0) {
				motion += thisMotion;
			} else {
				motion = 0;
			}
			if (motion < -motionThreshold) {
				movingForward = false;
			}
		}
		
		if (!_target.CenterView) {
			if (movingForward) {
				// Leads the view by aspect times the offset, for example 16/9 × 3 ≈ 5.33. Moving
				// backward clears the zone's x offset entirely.
				xScreenSpaceOffset += camera.aspect * directionalCameraOffset;
			} else {
				xScreenSpaceOffset = 0f;
			}
		}
		
		// activeCamera is true only on frames where the target's y or z changed, and it feeds the
		// mode updates.
		if (_target.y ==  lastY && _target.z == lastZ) {
			activeCamera = false;
		} else {
			activeCamera = true;
			lastY = _target.y;
			lastZ = _target.z;
		}
		
		
		switch (mode) {
			case CameraMode.Active: ActiveModeUpdate(); break;
			case CameraMode.Idle: IdleModeUpdate(); break;
		}

		
		// Divides by the vertical gap, so large gaps give small values down to 0.25 and small gaps
		// are capped at 1. With the 0.61 factor, a gap of 2 gives 0.305.
		smoothingY = MathLib.Clamp((idleToActiveCameraFudgeMagic * defaultSmoothingY) / MathLib.Abs(_targetY - cameraY), 0.25f, 1f);
		smoothingZ = 0.25f;
		
		
		if (MathLib.Abs(cameraX - _targetX) > thresholdX) {
			cameraX = MathExtension.SmoothCD(cameraX, _targetX, ref cameraXVelocity, smoothingX, dt);
		}
		
		cameraY = MathExtension.SmoothCD(cameraY, _targetY, ref cameraYVelocity, smoothingY, dt);
		cameraZ = MathExtension.SmoothCD(cameraZ, _targetZ, ref cameraZVelocity, smoothingZ, dt);
		
		// Uses the offsets from the previous frame, since they are eased only after this write.
		cachedTransform.position = new Vector3(cameraX, cameraY + currentYOffset, cameraZ + currentXOffset);
		
		currentXOffset = MathExtension.SmoothCD(currentXOffset, xScreenSpaceOffset, ref currentXOffsetSpeed, regionOffsetSmoothSpeed, dt);
		currentYOffset = MathExtension.SmoothCD(currentYOffset, yScreenSpaceOffset, ref currentYOffsetSpeed, regionOffsetSmoothSpeed, dt);
		
		
		// Listeners run after the position is final for this frame.
		if (onCameraUpdate != null) { this.onCameraUpdate(); }
	}

	private void ActiveModeUpdate() {
		if (!activeCamera) {
			this.idleTimer += Time.deltaTime;
			if (this.idleTimer > idleTimeout) {
				this.mode = CameraMode.Idle;
			}
		} else {
			this.idleTimer = 0.0f;
		}
	}
	
	private void IdleModeUpdate() {
		if (activeCamera) {
			this.mode = CameraMode.Active;
		}
	}
	
	private void SetPitch(float val) {
		this.cameraPitch = val;
		// Caches the tangent so SetOffset can scale it by distance. At 7.5° it is about 0.1317, so
		// a distance of 15 gives offsetY ≈ 1.97.
		this.tanOffsetY = Mathf.Tan(MathLib.Deg2Rad * this.cameraPitch);
		cachedTransform.eulerAngles = new Vector3(this.cameraPitch, defaultRotation, 0.0f);
	}
	
	private void SetOffset() {
		// Runs after CalculateTargets, so _targetY uses the offsetY from the previous frame.
		offsetY = tanOffsetY * targetDistance;
	}
	
	private void CalculateCenter() {
	}
	
	private void IdleCamera() {
		_mode = CameraMode.Idle;
		idleTimer = 0.0f;
		
		// Idle pulls the zoom in to 5 with a much larger smoothing value.
		smoothingX = idleSmoothingX;
		_targetX = idlePositionX;
	}
	
	private void ActiveCamera() {
		this._mode = CameraMode.Active;
		this.idleTimer = 0.0f;
		
		this.smoothingX = defaultSmoothingX;
		this.smoothingY = defaultSmoothingY;
		this.smoothingZ = defaultSmoothingZ;
		this._targetX = defaultZoom;
	}
	
	private void OverrideCamera() {
		this._mode = CameraMode.Override;
		this.idleTimer = 0f;
	}
	
	private void CalculateTargets() {
		// The centring terms scale with distance. A centerY of 0.1 at distance 15 shifts the y
		// target by 1.5.
		this.targetDistance = MathLib.Abs(this._target.x - cameraX);
		
		this.proportionalCenterY = this.centerY * this.targetDistance;
		this.proportionalCenterZ = this.centerZ * this.targetDistance;
		
		this._targetY = this._target.y + offsetY + proportionalCenterY;
		this._targetZ = this._target.z + proportionalCenterZ;
	}
#region Editor Stuff
	void OnDrawGizmosSelected(){
		Gizmos.color = Color.yellow;
		if (this.cachedTransform != null) {
			Gizmos.DrawLine(this.cachedTransform.position - this.cachedTransform.right * 1000, this.cachedTransform.position + this.cachedTransform.right * 1000);
		}
	}
	
	/// <summary>
	/// Places the camera directly on its targets with the full offsets, without easing.
	/// </summary>
	private void SnapToTarget() {
		this.CalculateTargets();
		this.SetOffset();
		
		this.cachedTransform.position = this.EditorTargetV3;
	}
	
	private Vector3 EditorTargetV3 {
		get{
			return new Vector3(targetX, targetY + yScreenSpaceOffset, targetZ + xScreenSpaceOffset);
		}
	}
#endregion
}
