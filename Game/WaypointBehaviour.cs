/*
 * Marks a waypoint at its transform's position with a movement mode and draws it as a red sphere
 * of radius 0.25.
 */
using UnityEngine;

public class WaypointBehaviour : MuseBehaviour
{
	public MovementMode mode = MovementMode.Walk;
    public Vector3 ScenePoint
    {
        get
        {
            return transform.position;
        }
    }

    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        Gizmos.color = Color.red;
        Gizmos.DrawSphere( transform.position, 0.25f );
    }
}
