/*
 * Patrol NPC with a rally point and a hit strategy that returns the shared BirdRetreatStrategy;
 * collecting waypoints also picks the nearest RallyPointBehaviour in the scene.
 */
using UnityEngine;
using System;

[MuseCopyable]
public class BirdNPCControl : PatrolNPCControl {
	
	public RallyPointBehaviour rallyPoint;
	
	public bool isRallying {
		get; set;
	}
	
	public override INPCLogicStrategy hitStrategy {
		get {
			return BirdRetreatStrategy.Instance;
		}
	}
	
	/// <summary>
	/// After the base waypoints are collected, a forced call or a missing rally point starts a scan
	/// of every RallyPointBehaviour, keeping the closest by straight-line distance. If none exist,
	/// the old value, possibly null, stays.
	/// </summary>
	public override void CollectWaypoints (bool force) {
        Debug.Log("BirdNPCControl::CollectWaypoints");
		base.CollectWaypoints (force);
        if(force || rallyPoint == null) {
			RallyPointBehaviour newPoint = null;
            float minDist = float.MaxValue;
			UnityEngine.Object[] rallyPoints = FindObjectsOfType(typeof(RallyPointBehaviour));
			foreach(RallyPointBehaviour curPoint in rallyPoints) {
				float curDist = Vector3.Distance(position, curPoint.transform.position);
				if(curDist < minDist) {
					newPoint = curPoint;
					minDist = curDist;
				}
			}
			
			if(newPoint != null) {
				rallyPoint = newPoint;
			}
		}
	}

    public static void CopyProperties(UnityEngine.Object srcObj, UnityEngine.Object dstObj) {
        BirdNPCControl src = srcObj as BirdNPCControl;
        BirdNPCControl dst = dstObj as BirdNPCControl;
    }
}
