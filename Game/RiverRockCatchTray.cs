/*
 * Once the tray holds maxRocks rocks, a one-time pass makes each rock kinematic, disables its
 * stunner and turns the ground collider solid.
 */
using UnityEngine;

public class RiverRockCatchTray : RockCatchTray {
	public int maxRocks;
	public Collider myGroundCollider;
	
	private bool finished = false;
	
	private void LateUpdate() {
		if(Count >= maxRocks && !finished) {
			for(int i = 0; i < rocks.Count; ++i) {
				rocks[i].KillStunner();
				rocks[i].rigidbody.isKinematic = true;
			}
			myGroundCollider.isTrigger = false;
			finished = true;
		}
	}
	
	public bool Finished {
		get {
			return finished;
		}
	}
}
