/*
 * Repeatedly drops a WaterDrop: a coroutine turns gravity on every waitTime seconds. Once the drop
 * falls below the waypoint's height, LateUpdate returns it here, stopped, without gravity and with
 * its emitter reset.
 */
using UnityEngine;
using System.Collections;

public class WaterDrip : MonoBehaviour {
	
	[SerializeField]
	private WaypointBehaviour waypoint;

	[SerializeField]
	private WaterDrop drop;
	private Vector3 dropHeight;

	public float waitTime;

	bool dripping = true;
	
	// Use this for initialization
	void Start ( ) {
		dropHeight = waypoint.transform.position;
		StartCoroutine(Drip());
		drop.MyRigid.useGravity = false;
	}
	
	void LateUpdate( ) {
		if ( drop.transform.position.y < dropHeight.y ) {
			drop.transform.position = this.transform.position;
            drop.rigidbody.velocity = new Vector3(0, 0, 0);
			drop.MyRigid.useGravity = false;
			drop.Reset();

			dripping = true;
		}
	}
	
	IEnumerator Drip ( ) {
		// The release clock ticks independently of resets, so a returned drop hangs anywhere from
		// almost no time up to waitTime.
		while ( dripping ) {
			yield return new WaitForSeconds(waitTime);
			drop.MyRigid.useGravity = true;
		}
	}
}
