using UnityEngine;

/// <summary>
/// Runs a TweenPayload over its duration: each Tick advances the time and hands the payload the
/// eased progress. A ping-pong payload goes to the end and back, taking twice the duration.
/// OnFinish is raised once the end is reached; Stop ends a tween without raising it.
/// </summary>
public class Tween
{
	public delegate void TweenHandler(Tween t);

	public event TweenHandler OnFinish;

	/// <summary>
	/// Maps linear progress (0 to 1) to the curve value given to the payload; linear when unset.
	/// </summary>
	public System.Func<float, float> Ease;

	private TweenPayload payload;
	private float elapsed;
	private bool running;

	public void Start(TweenPayload newPayload)
	{
		payload = newPayload;
		elapsed = 0f;
		running = true;
		payload.Start(this);
	}

	public void Stop()
	{
		running = false;
	}

	public void Tick()
	{
		Tick(Time.deltaTime);
	}

	public void Tick(float deltaTime)
	{
		if (!running)
			return;
		elapsed += deltaTime;
		float length = payload.pingPong ? payload.duration * 2f : payload.duration;
		bool done = elapsed >= length;
		float progress = done ? (payload.pingPong ? 0f : 1f) : elapsed / payload.duration;
		if (progress > 1f)
			progress = 2f - progress;
		payload.Do(this, Ease != null ? Ease(progress) : progress);
		if (done)
		{
			running = false;
			if (OnFinish != null)
				OnFinish(this);
		}
	}
}
