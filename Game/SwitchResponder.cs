using UnityEngine;

/// <summary>
/// Base of the objects that answer a SwitchMaster. The master's messages (SwitchActivated, SwitchComplete,
/// SwitchSystemReset, SwitchFailed) become the Do*Response hooks. Responders ease their change with the
/// tween, which runs on tweenCurve and is ticked each frame; with respondInSteps a responder follows the
/// group's progress along the same curve.
/// </summary>
public class SwitchResponder : MuseBehaviour
{
	[SerializeField]
	protected float tweenDurationInSeconds = 1f;

	[SerializeField]
	protected CurveName tweenCurve = CurveName.Linear;

	[SerializeField]
	protected bool respondInSteps;

	private Tween _tween;

	protected override void Awake()
	{
		_tween = new Tween();
		_tween.Ease = TweenCurves.GetFunction(tweenCurve);
		base.Awake();
	}

	protected virtual void Update()
	{
		_tween.Tick(Time.deltaTime);
	}

	protected Tween tween
	{
		get { return _tween; }
	}

	/// <summary>
	/// The share of the master's switches that are hit, mapped through tweenCurve.
	/// </summary>
	public float GetCurveBasedProgress(SwitchMaster master)
	{
		return _tween.Ease(master.normalizedProgress);
	}

	private void SwitchActivated(Switch s)
	{
		DoActivationResponse(s);
	}

	private void SwitchComplete(SwitchMaster master)
	{
		DoCompletionResponse(master);
	}

	private void SwitchSystemReset(SwitchMaster master)
	{
		DoResetResponse(master);
	}

	private void SwitchFailed(Switch s)
	{
		DoSwitchFailedResponse(s);
	}

	protected virtual void DoActivationResponse(Switch s)
	{
	}

	protected virtual void DoCompletionResponse(SwitchMaster master)
	{
	}

	protected virtual void DoResetResponse(SwitchMaster master)
	{
	}

	protected virtual void DoSwitchFailedResponse(Switch s)
	{
	}
}
