/// <summary>
/// A countdown. A timer never started reads as finished; Reset stops it without finishing it.
/// The "this update" flag holds until the next Update; the "this fixed update" flag holds until
/// PostFixedUpdate, so fixed-step code sees a finish that happened in a frame update.
/// </summary>
public class NamedTimerData
{
	private float duration;
	private float elapsed;
	private bool running;
	private bool finished = true;
	private bool finishedThisUpdate;
	private bool finishedThisFixedUpdate;

	public void Start(float seconds)
	{
		duration = seconds;
		elapsed = 0f;
		running = true;
		finished = false;
		finishedThisUpdate = false;
		finishedThisFixedUpdate = false;
	}

	public void Reset()
	{
		duration = 0f;
		elapsed = 0f;
		running = false;
		finished = false;
		finishedThisUpdate = false;
		finishedThisFixedUpdate = false;
	}

	public void Update(float deltaTime)
	{
		finishedThisUpdate = false;
		if (!running)
			return;
		elapsed += deltaTime;
		if (elapsed >= duration)
		{
			elapsed = duration;
			running = false;
			finished = true;
			finishedThisUpdate = true;
			finishedThisFixedUpdate = true;
		}
	}

	public void PostFixedUpdate()
	{
		finishedThisFixedUpdate = false;
	}

	public bool Running { get { return running; } }
	public bool Finished { get { return finished; } }
	public bool FinishedThisUpdate { get { return finishedThisUpdate; } }
	public bool FinishedThisFixedUpdate { get { return finishedThisFixedUpdate; } }
	public float Elapsed { get { return elapsed; } }
	public float Remaining { get { return duration - elapsed; } }

	/// <summary>
	/// Elapsed over duration, 0 to 1; 1 once finished.
	/// </summary>
	public float NormalizedProgress
	{
		get { return duration > 0f ? elapsed / duration : (finished ? 1f : 0f); }
	}
}
