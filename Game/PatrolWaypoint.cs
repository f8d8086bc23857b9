/*
 * Serializable waypoint whose stored point has x and z swapped to give its scene position.
 */
using System;
using UnityEngine;

[Serializable]
public class PatrolWaypoint
{
	public Vector3 point;
	public MovementMode mode = MovementMode.Walk;
	
	public Vector3 ScenePoint
	{
		get
		{
			return new Vector3( point.z, point.y, point.x );
		}
	}
}
