using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives every registered ManagedCode: DoUpdate in Update, DoFixedUpdate in FixedUpdate,
/// DoLateUpdate in LateUpdate and DoLateFixedUpdate after each fixed step. The registrations are kept
/// here for all managers, so one that replaces another carries on with them.
/// </summary>
public class UpdateManager : MonoBehaviour
{
	private static readonly List<ManagedCode> managed = new List<ManagedCode>();
	private static UpdateManager instance;
	private bool fixedStepRan;

	/// <summary>
	/// Adds the code once (a repeated Start changes nothing) and makes sure a manager runs: the
	/// scene's own, or a new one kept across level loads.
	/// </summary>
	public static void Register(ManagedCode code)
	{
		if (!managed.Contains(code))
			managed.Add(code);
		if (instance == null)
			instance = (UpdateManager) FindObjectOfType(typeof(UpdateManager));
		if (instance == null)
		{
			GameObject go = new GameObject("UpdateManager");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<UpdateManager>();
		}
	}

	protected void Awake()
	{
		if (instance == null)
			instance = this;
	}

	protected void OnEnable()
	{
		// Disabling does not stop a coroutine, so the old loop is stopped before a new one starts.
		StopAllCoroutines();
		StartCoroutine(LateFixedUpdateLoop());
	}

	protected void Update()
	{
		Run(c => c.DoUpdate());
	}

	protected void FixedUpdate()
	{
		fixedStepRan = true;
		Run(c => c.DoFixedUpdate());
	}

	protected void LateUpdate()
	{
		Run(c => c.DoLateUpdate());
	}

	private IEnumerator LateFixedUpdateLoop()
	{
		while (true)
		{
			yield return new WaitForFixedUpdate();
			if (fixedStepRan)
				Run(c => c.DoLateFixedUpdate());
			fixedStepRan = false;
		}
	}

	/// <summary>
	/// Calls the step on each live code that should execute; an exception in one is logged and
	/// the others still run, as with the engine's own messages.
	/// </summary>
	private void Run(Action<ManagedCode> step)
	{
		if (instance != this)
			return;
		managed.RemoveAll(c => c == null);
		foreach (ManagedCode code in managed.ToArray())
		{
			if (code == null || !code.ShouldExecute)
				continue;
			try
			{
				step(code);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
