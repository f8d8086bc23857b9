/*
 * Child trigger that knocks the rock aside when a player touches it while the rock is simulated;
 * subject defaults to the parent's BallisticRockBehaviour.
 */
using UnityEngine;

public class BallisticRockUnclamper : InterObject {
	public BallisticRockBehaviour subject;
	
	protected override void Enter (InterObject inter) {
		if(inter is InterPlayer && !subject.rigidbody.isKinematic) {
			subject.RemoveFromLevel();
		}
	}
	
	protected override void CollectDependencies () {
		base.CollectDependencies ();
		if(subject == null) {
			subject = transform.parent.GetComponent<BallisticRockBehaviour>();
		}
	}
}
