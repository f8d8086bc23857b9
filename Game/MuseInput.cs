/*
 * Scene-wide singleton that owns the per-player input drivers and passes Start, Update and
 * FixedUpdate on to each of them in list order. A second instance logs an error and disables
 * itself, leaving the first one as Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class MuseInput : ManagedCode
{
	public const int MAX_PLAYERS = 2;
	

	[SerializeField] protected List<InputDriver> _inputDrivers;
	[SerializeField] protected NullDriver _nullDriver;

	private static MuseInput instance;
	public static MuseInput Instance { get { return instance; } }

	public InputDriver this[int playerNumber]
	{
		// Player numbers start at 1: player 1 is list entry 0.
		get { return _inputDrivers[playerNumber-1]; }
	}

	public NullDriver nullDriver
	{
		get { return _nullDriver; }
	}
	
	protected override void Awake()
	{
		base.Awake();
		if (instance != null)
		{
			MuseLog.LogError("MuseInput already set!");
			enabled = false;
			return;
		}
		instance = this;
		enabled = true;
	}

	protected override void Start()
	{
		base.Start();
		foreach (InputDriver driver in _inputDrivers)
		{
			driver.Initialize();
		}
	}

	protected void Update()
	{
		for (int i = 0, c = _inputDrivers.Count; i<c; i++)
		{
			_inputDrivers[i].Update();
		}
	}

	protected void FixedUpdate()
	{
		for (int i = 0, c = _inputDrivers.Count; i<c; i++)
		{
			_inputDrivers[i].FixedUpdate();
		}
	}
}
