/*
 * Waypoint subclass that adds nothing beyond WaypointBehaviour's position, mode and red gizmo.
 */
using UnityEngine;

public class RallyPointBehaviour : WaypointBehaviour 
{
	public RallyPointBehaviour()
	{
	}
}
