/*
 * A sentry that watches one 90-degree quadrant of its local z/y plane at a time and switches to
 * attacking once a player stays in view long enough. Awake starts two coroutines. One moves to the
 * next enabled quadrant every rotationWait seconds unless some player is in sight. The other scans
 * every scanRefreshRate seconds. Both loops end once the state becomes Attacking, after which
 * DoUpdate only logs the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Random=UnityEngine.Random;

public class SentryScript : ManagedCode 
{
	public float sentryFOV = 80.0f;
	public float rotationWait = 3.0f;
	public float distanceRadius = 75.0f;
	public float attackDelay = 0.5f;
	public float scanRefreshRate = 0.5f;
	
	/// <summary>
	/// Holds the time each player was first seen, with 0 meaning not currently seen. The array is
	/// sized for two players.
	/// </summary>
	private float[] 
		lastSawPlayer = new float[2];
	private LOSQuadrant currentQuadrant = LOSQuadrant.Quadrant2;
	public bool[] activeQuadrants = new bool[4];
	private int currentQuadrantUpper = 90;
	private int currentQuadrantLower = 0;
	private int playerToAttack;
	private SentryStates currentState;
	
	enum SentryStates
	{
		Idle = 0, Attacking = 1
	}
	
	private IList<InterPlayer> Players
	{
		get
		{
			return LevelManager.GetPlayers();
		}
	}
	
	public override void DoUpdate()
	{
		Start();
		switch(currentState)
		{
			case SentryStates.Idle:
				break;
			case SentryStates.Attacking:
				UpdateAttacking ();
				break;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		// A FOV outside 0..90 becomes 90, which makes the whole quadrant visible.
		if(sentryFOV > 90f || sentryFOV < 0f)
		{
			sentryFOV = 90f;
		}
		InitializeSentry();
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected bool LineOfSight(Transform theTarget) 
	{ 
		Vector3 relativePosition = transform.InverseTransformPoint(
			theTarget.position );
		// The angle is measured in the sentry's local frame from its y axis toward its z axis.
		var angle = Mathf.Atan2( relativePosition.z , relativePosition.y) * Mathf.Rad2Deg;
    	
		// Trims equal margins off both ends of the quadrant so the visible arc is sentryFOV wide.
		// Example: FOV 80 gives 5, so quadrant 0 sees 5..85 degrees.
		float halfQuadrant = (90.0f - sentryFOV)/2.0f;
		
		MathLib.ClampAngle(ref angle);
			
		if(angle <= currentQuadrantUpper - halfQuadrant &&
		   angle >= currentQuadrantLower + halfQuadrant &&
		    Vector3.Distance(theTarget.position, transform.position) <= distanceRadius)
		{
			print("LOS CAUGHT! Current Quadrant: " + currentQuadrant
				+ " (" + currentQuadrantLower + "->" + currentQuadrantUpper + ") Angle: " + angle
				+ "  Must be within angle: (" + (currentQuadrantLower + halfQuadrant) + "->" + (currentQuadrantUpper - halfQuadrant)
				+ ") Distance: " + Vector3.Distance(theTarget.position, transform.position));
			return true;
		}
		
		return false; 
	} 
	
	protected void InitializeSentry()
	{
		lastSawPlayer[0] = 0.0f;
		lastSawPlayer[1] = 0.0f;
		
		ResetActiveQuadrant();
		
		StartCoroutine(TimedRotateLOS());
		StartCoroutine(ScanRoutine());
		
	}
	
	/// <summary>
	/// Picks the first enabled quadrant. With none enabled, the range collapses to 0..0 and
	/// currentQuadrant is left as it was.
	/// </summary>
	protected void ResetActiveQuadrant()
	{
		for(int i = 0; i <= 3; i++)
		{
			if(activeQuadrants[i])
			{
				currentQuadrantLower = i*90;
				currentQuadrantUpper = currentQuadrantLower + 90;
				currentQuadrant = (LOSQuadrant) i;
				print ("--- Rotating To " + currentQuadrant + " ---");
				return;
			}
		}
		currentQuadrantLower = 0;
		currentQuadrantUpper = 0;
	}
	
	/// <summary>
	/// Moves to the next enabled quadrant after the current one, wrapping back through
	/// ResetActiveQuadrant.
	/// </summary>
	protected void RotateQuadrant()
	{
		for(int i = (int) currentQuadrant + 1; i <= 3; i++)
		{
			if(activeQuadrants[i])
			{
				currentQuadrantLower = i*90;
				currentQuadrantUpper = currentQuadrantLower + 90;
				currentQuadrant = (LOSQuadrant) i;
				print ("*** Rotating To " + currentQuadrant + " ***");
				return;
			}
		}
		ResetActiveQuadrant();
	}
	
	protected bool ScanForPlayer(int playerNumber)
	{
		if(LineOfSight(Players[playerNumber].transform))
		{
			print("Saw Player " + playerNumber + " for: " + (Time.time - lastSawPlayer[playerNumber]));
			// A player must stay in view across scans for attackDelay seconds. Example: seen at
			// t=10 with a delay of 0.5, the scan at t=10.5 returns true and clears the stamp.
			if(lastSawPlayer[playerNumber] > 0.0f)
			{
				if(Time.time - lastSawPlayer[playerNumber] >= attackDelay)
				{
					lastSawPlayer[playerNumber] = 0.0f;
					return true;
				}
				return false;
			}
			lastSawPlayer[playerNumber] = Time.time;
			return false;
		}
		
		lastSawPlayer[playerNumber] = 0.0f;
		return false;
	}
	
	protected IEnumerator ScanRoutine()
	{
		while(currentState == SentryStates.Idle)
		{
			yield return new WaitForSeconds(scanRefreshRate);
			UpdateIdling ();
		}
	}
	
	protected IEnumerator TimedRotateLOS()
	{
		while(currentState == SentryStates.Idle)
		{
			yield return new WaitForSeconds(rotationWait);
			bool doRotate = true;
			int numPlayers = Players.Count;
			// Any player in sight keeps the sentry facing its current quadrant.
			for(int i = 0; i < numPlayers; i++)
			{
				if(LineOfSight(Players[i].transform))
				{
					doRotate = false;
				}
			}
			if(doRotate)
			{
				RotateQuadrant();
			}
		}
	}
	
	protected void UpdateAttacking()
	{
		print("Sentry is in ATTACK State!! Targetting Player " + (playerToAttack+1));
	}
	
	protected void UpdateIdling()
	{
		for(int i = 0, t = Players.Count; i < t; i++)
		{
			// If several players qualify in one scan, the last one wins.
			if(ScanForPlayer(i))
			{
				playerToAttack = i;
				currentState = SentryStates.Attacking;
			}
		}
	}
}
