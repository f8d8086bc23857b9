/*
 * Copies another transform's world position and rotation onto this object every frame.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour {
	private Transform me;
	
	public Transform follow;
	
	private void Awake(){
		this.me = transform;
	}

	private void Update () {
		me.position = follow.position;
		me.rotation = follow.rotation;
	}
}
