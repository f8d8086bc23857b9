/*
 * Runs in edit mode too. It bakes any scale on this object into the sizes of the BoxColliders on
 * it and below it, then resets the scale to one; scale (2,1,1) turns a (1,1,1) box into (2,1,1).
 */
using UnityEngine;

[ExecuteInEditMode]
public class BoxColliderSystemScalingBehaviour : MuseBehaviour {
	protected void LateUpdate () {
		if(localScale != MathLib.V3One) {
			ResizeAllColliders();
			// The reset must come after resizing, because ResizeBoxCollider reads the current
			// scale.
			localScale = MathLib.V3One;
		}
	}
	
	private void ResizeAllColliders() {
		BoxCollider[] colliders = GetComponentsInChildren<BoxCollider>();
		for(int i = 0, iMax = colliders.Length; i < iMax; ++i) {
			BoxCollider box = colliders[i];
			ResizeBoxCollider(box);
		}
	}
	
	private void ResizeBoxCollider(BoxCollider box) {
		Vector3 localScale = this.localScale;
		Vector3 size = box.size;
		
		size.x *= localScale.x;
		size.y *= localScale.y;
		size.z *= localScale.z;
		
		box.size = size;
	}
}
