/*
 * Tweens the subject's local position toward the active player using a selectable easing curve.
 * Awake builds the Tween and one reusable payload set to local position and rotation. Update
 * advances the tween by deltaTime every frame, and FireInTheHole starts a new tween toward the
 * player. When a tween finishes, this component's own world position is reset to where it was at
 * Awake.
 */
using UnityEngine;

public class TempTween : MuseBehaviour  {
	[SerializeField]
	protected float tweenDurationInSeconds;
	[SerializeField]
	protected Transform subject;
	[SerializeField]
	protected CurveName tweenCurve = CurveName.BounceEaseOut;
	
	public bool fireInTheHole;
	protected Vector3 targetPosition;
	protected Vector3 targetScale;
	protected Quaternion targetRotation;
	
	private TransformTweenPayload tweenPayload;	
	
	protected Tween _tween;
	
	private Vector3 startPosition;
	
	protected override void Awake() {
		base.Awake();
		_tween = new Tween();
		_tween.Ease = TweenCurves.GetFunction(tweenCurve);
		_tween.OnFinish += TweenFinished;
		
		
		tweenPayload = new TransformTweenPayload(subject, tweenDurationInSeconds, false);
		tweenPayload.localPosition = true;
		tweenPayload.localRotation = true;
		
		startPosition = transform.position;
	}
	
	protected virtual void Update() {
		_tween.Tick(Time.deltaTime);
	}
	public void FireInTheHole() {
		// This requires an active player. The target position is converted into the subject's
		// local space, and the current local rotation is kept.
		targetPosition = LevelManager.Instance.ActivePlayer.transform.position;
		if (subject.parent != null) {
			// The payload works in local space, so the world target is converted into the parent's
			// space; without a parent, local and world coincide.
			targetPosition = subject.parent.InverseTransformPoint(targetPosition);
		}
		
		// The scale target comes from this component's transform, not the subject's, while
		// rotation keeps the subject's current local rotation.
		targetScale = transform.localScale;
		targetRotation = subject.localRotation;
		
		TweenTo(targetPosition, targetScale, targetRotation);
	}
	
	protected override void CollectDependencies () {
		base.CollectDependencies ();
	}
	
	protected Tween tween { get { return _tween; } }
	
	private void TweenTo(Vector3 newPosition, Vector3 newScale, Quaternion newRotation) {
		
		// Stopping first replaces any tween in progress with the new one.
		tween.Stop();
		
		tweenPayload.targetPosition	= newPosition;
		tweenPayload.targetScale		= newScale;
		tweenPayload.targetRotation	= newRotation;
		
		tween.Start(tweenPayload);
	}
	
	private void TweenFinished(Tween t) {
		MuseLog.Log ("Tween Finished");
		transform.position = startPosition;
	}
	
	
}
