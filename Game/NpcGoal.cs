/*
 * Describes what an NPC is trying to do: a motion vector and the movement modes it may use. When
 * Relative is true, Motion is a direction used as is; otherwise it is a world position that
 * NpcController heads toward and tests for arrival.
 */
using System;
using UnityEngine;

[Serializable]
public class NpcGoal
{
	private MovementMode allowed;
	private Vector3 motion;
	private bool relative;
	
	public NpcGoal( Vector3 motion, MovementMode allowed, bool relative )
	{
		this.relative = relative;
		this.allowed = allowed;
		this.motion = motion;
	}
	
	public MovementMode AllowedMovement
	{
		get
		{
			return allowed;
		}
		set
		{
			allowed = value;
		}
	}
	
	public Vector3 Motion
	{
		get
		{
			return motion;
		}
		set
		{
			motion = value;
		}
	}
	
	public bool Relative
	{
		get
		{
			return relative;
		}
		set
		{
			relative = value;
		}
	}
}
