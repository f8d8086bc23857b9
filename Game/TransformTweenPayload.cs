using UnityEngine;

/// <summary>
/// Moves, turns and scales a transform from where it is when the tween starts to the targets, in
/// world or local space as the flags say.
/// </summary>
public class TransformTweenPayload : TweenPayload
{
	private readonly Transform subject;
	public Vector3 targetPosition;
	public Quaternion targetRotation;
	public Vector3 targetScale;
	public bool localPosition;
	public bool localRotation;

	private Vector3 startPosition;
	private Quaternion startRotation;
	private Vector3 startScale;

	public TransformTweenPayload(Transform subject, float duration, bool pingPong) : base(duration, pingPong)
	{
		this.subject = subject;
	}

	public override void Start(Tween t)
	{
		startPosition = localPosition ? subject.localPosition : subject.position;
		startRotation = localRotation ? subject.localRotation : subject.rotation;
		startScale = subject.localScale;
	}

	public override void Do(Tween t, float curve)
	{
		Vector3 p = startPosition + (targetPosition - startPosition) * curve;
		Quaternion r = Quaternion.Slerp(startRotation, targetRotation, curve);
		if (localPosition) subject.localPosition = p; else subject.position = p;
		if (localRotation) subject.localRotation = r; else subject.rotation = r;
		subject.localScale = startScale + (targetScale - startScale) * curve;
	}
}
