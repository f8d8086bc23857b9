using UnityEngine;

/// <summary>
/// A behaviour whose per-step work is called by the UpdateManager instead of the engine's own
/// Update messages. It joins the manager in Start and is skipped while disabled or inactive;
/// destroyed ones are dropped by the manager.
/// </summary>
public class ManagedCode : MuseBehaviour
{
	protected virtual void Start()
	{
		UpdateManager.Register(this);
	}

	public bool ShouldExecute
	{
		get { return enabled && gameObject.activeInHierarchy; }
	}

	public virtual void DoUpdate()
	{
	}

	public virtual void DoFixedUpdate()
	{
	}

	public virtual void DoLateUpdate()
	{
	}

	/// <summary>
	/// Called once per fixed step, after every DoFixedUpdate and the physics of that step.
	/// </summary>
	public virtual void DoLateFixedUpdate()
	{
	}
}
