using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timers by name; reading a name that has no timer yet makes one. Update advances them all by
/// the frame's time.
/// </summary>
public class NamedTimers
{
	private readonly Dictionary<string, NamedTimerData> timers = new Dictionary<string, NamedTimerData>();

	public NamedTimerData this[string name]
	{
		get { return CreateTimer(name); }
	}

	/// <summary>
	/// The timer of that name, made if it does not exist yet.
	/// </summary>
	public NamedTimerData CreateTimer(string name)
	{
		NamedTimerData timer;
		if (!timers.TryGetValue(name, out timer))
		{
			timer = new NamedTimerData();
			timers.Add(name, timer);
		}
		return timer;
	}

	public void Update()
	{
		foreach (NamedTimerData timer in timers.Values)
			timer.Update(Time.deltaTime);
	}

	public void PostFixedUpdate()
	{
		foreach (NamedTimerData timer in timers.Values)
			timer.PostFixedUpdate();
	}
}
