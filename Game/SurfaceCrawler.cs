/*
 * Steers an NPC to crawl around a surface with a relative, climb-only goal. Every 0.1 s while the
 * NPC is clinging or grounded, the direction eases toward its actual last motion. When an edge is
 * found, it turns sharply toward crawlOn.
 */
using System;
using System.Collections;
using UnityEngine;

public class SurfaceCrawler : MonoBehaviour
{
	private NpcController controller;
	
	public Transform crawlOn;
	
	private Transform me;
	
	public Vector3 direction = Vector3.forward;
	
	public void Awake()
	{
		me = transform;
		controller = transform.GetComponent(typeof(NpcController)) as NpcController;
		
		controller.CurrentGoal = new NpcGoal( direction, MovementMode.Climb, true );
		controller.onEdgeFound += EdgeHandler;
		
		StartCoroutine(Thinking());
	}
	
	public IEnumerator Thinking()
	{
		while( true )
		{
			// Equality, not a flag test, so steps that also carry Edge or Blocked are skipped.
			if( controller.MoveState == NpcMoveFlags.Cling
				|| controller.MoveState == NpcMoveFlags.Ground )
			{
				// Turns at most π/10 (18 degrees) per tick and keeps the length. Zeroing x keeps
				// the NPC in the y/z plane.
				direction = Vector3.RotateTowards( direction, controller.LastMotion, Mathf.PI/10.0f, 0.0f );
				direction.x = 0.0f;
				
				controller.CurrentGoal.Motion = direction;
			}
			yield return new WaitForSeconds( 0.1f );
		}
	}
	
	public void EdgeHandler( NpcController ctrl )
	{
		
		// Turns up to 90 degrees toward crawlOn and renormalizes after x is dropped.
		direction = Vector3.RotateTowards( direction, crawlOn.position - me.position, Mathf.PI/2.0f, 0.0f );
		direction.x = 0.0f;
		direction.Normalize();
		
		controller.CurrentGoal.Motion = direction;
	}
}
