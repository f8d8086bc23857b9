/*
 * Waypoint-patrolling NPC that supplies its patrol, attack, recovery and chase strategies as
 * per-type singletons and keeps an index into a waypoint array that wraps at both ends.
 * NextWaypoint advances the index and retargets the goal. IsOperational is recomputed from whether
 * the NPC's position is in the camera's active region. Editor helpers draw the route and radii and
 * gather waypoints from under the parent transform.
 */
using UnityEngine;
using System.Linq;

public class PatrolNPCControl : NuevoNPCControl
{
	[SerializeField]
	public WaypointBehaviour[] waypoints;
	public float VerticalToZRotAmount = 200;
	public int activeWaypointIndex {get;set;}
	
	/// <summary>
	/// If the target player is the one specified, we give up our chase for it and start patrolling again.
	/// This fixes the case where the player dies, but an NPC is "able" to see it, after which the NPC
	/// would then be downed from continuing to run at a player that is now dead (offscreen).
	/// </summary>
	/// <param name='player'>
	/// Player.
	/// </param>
	public void StopChasing(InterPlayer player)
	{
		// Only the current target's chase is abandoned; a call about any other player changes
		// nothing.
		if(player == TargetPlayer)
		{ 
			GiveUpChase();
		}
	}
	
	public override IAnimationStrategy initialAnimation
	{
		get { return IdleAnimationStrategy<PatrolNPCControl>.Instance; }
	}
	public override IMovementStrategy initialMovement
	{
		get { return IdleMovementStrategy<PatrolNPCControl>.Instance; }
	}
	public override ILogicStrategy initialLogic
	{
		get { return PatrolLogicStrategy<PatrolNPCControl>.Instance; }
	}
	public override INPCLogicStrategy attackStrategy
	{
		get { return AttackStrategy<PatrolNPCControl>.Instance; }
	}
	public override ILogicStrategy attackRecoveryStrategy
	{
		get { return AttackRecoveryStrategy<PatrolNPCControl>.Instance; }
	}
	public override ILogicStrategy chaseLogicStrategy
	{
		get { return ChaseLogicStrategy<PatrolNPCControl>.Instance; }
	}
	
	public void NextWaypoint()
	{
		// Modulo wraps back to the start, so with 4 waypoints index 3 becomes 0; the array must be
		// non-empty.
		activeWaypointIndex = (activeWaypointIndex + 1) % waypoints.Length;
		goal.Motion = currentWaypoint.ScenePoint;
		goal.AllowedMovement = currentWaypoint.mode;
		goal.Relative = false;
	}
	
	#region Waypoint Properties
	public WaypointBehaviour closestWaypoint
	{
		get
		{
			// The first waypoint always beats float.MaxValue, and ties keep the earlier entry.
			// With no waypoints the result is null.
			float distance = float.MaxValue;
			WaypointBehaviour wayPoint = null;
			for(int i = 0, end = waypoints.Length; i < end; i++)
			{
				WaypointBehaviour test = waypoints[i];
				
				float testDistance = (test.transform.position - cachedTransform.transform.position).sqrMagnitude;
				if(testDistance < distance)
				{
					wayPoint = test;
					distance = testDistance;
				}
			}
			
			return wayPoint;
		}
	}
	
	public WaypointBehaviour currentWaypoint
	{
		get
		{
			return waypoints[activeWaypointIndex];
		}
		set
		{
			// Assigning a waypoint that is not in the array leaves the index unchanged, because
			// IndexOf returns -1.
			int newActiveWaypointIndex = System.Array.IndexOf(waypoints, value);
			if(newActiveWaypointIndex != -1)
			{
				activeWaypointIndex = newActiveWaypointIndex;
			}
		}
	}
	
	public WaypointBehaviour nextWaypoint
	{
		get
		{
			// Wraps forward: from the last index it returns waypoints[0].
			if(activeWaypointIndex < waypoints.Length-1) { return waypoints[activeWaypointIndex + 1]; }
			return waypoints[0];
		}
	}
	
	public WaypointBehaviour previousWaypoint
	{
		get
		{
			// Wraps backward: from index 0 it returns the last waypoint.
			if(activeWaypointIndex > 0) { return waypoints[activeWaypointIndex - 1]; }
			return waypoints[waypoints.Length - 1];
		}
	}
	#endregion
	
	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		Gizmos.color = Color.red;
		if(waypoints != null)
		{
			for(int i = 0, end = waypoints.Length; i < end; i++)
			{
				int currIndex = (i+1) % end;
				WaypointBehaviour currWaypoint = waypoints[i];
				WaypointBehaviour nextWaypoint = waypoints[currIndex];
				if(currWaypoint != null && nextWaypoint != null)
				{
					Gizmos.DrawLine(currWaypoint.ScenePoint, nextWaypoint.ScenePoint);
				}
			}
		}
		
		// Red shows chaseZoneRadius, blue shows chaseLimit, and cyan shows detectRadius around the
		// goal point.
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, chaseZoneRadius);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position, chaseLimit);
		
		if(goal != null)
		{
			Gizmos.color = new Color(0f, 1f, 1f, 0.3f);
			Gizmos.DrawSphere(goal.Motion, detectRadius);
		}
	}

	#region CSKS Power User
	private void GiveUpChase()
	{
		logicStrategy = initialLogic;
	}
	#endregion
	#region CSKS Undo-able
	public virtual void CollectWaypoints(bool force)
	{
		// Without force, an array that is already filled is kept.
		if(!force && waypoints != null && waypoints.Length > 0) { return; }
		
		Transform parent = transform.parent;
		if(parent != null)
		{
			WaypointBehaviour[] points = parent.GetComponentsInChildren<WaypointBehaviour>();
			// With 15 or more found, it only warns and keeps the existing array. Otherwise it
			// sorts by object name, so names A, B and C patrol in that order.
			if(points.Length < 15)
			{
				System.Array.Sort<WaypointBehaviour>(points, (x,y)=>string.Compare(x.gameObject.name, y.gameObject.name));
				waypoints = (WaypointBehaviour[])points.Clone();
			}
			else
			{
				MuseLog.LogWarning("Found too many waypoints (" + points.Length + "); scene may not be properly configured to allow auto collection of waypoints.");
			}
		}
	}
	#endregion
	#region Channel Activation Methods
	public override void OnPreOperationalLogic()
	{
		IsOperational = CameraActiveRegion.IsActive(cachedTransform.position);
	}
	#endregion
	public static void CopyProperties(Object srcObj, Object dstObj)
	{
		PatrolNPCControl src = srcObj as PatrolNPCControl;
		PatrolNPCControl dst = dstObj as PatrolNPCControl;
		
		// Clone gives the destination its own array holding the same waypoint references; both
		// arguments must be PatrolNPCControl.
		dst.waypoints = src.waypoints.Clone() as WaypointBehaviour[];
		dst.patrolSpeedFactor = src.patrolSpeedFactor;
		dst.chaseLimit = src.chaseLimit;
		dst.chaseLimitVolume = src.chaseLimitVolume;
	}
}
