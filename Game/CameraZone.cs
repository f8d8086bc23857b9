/*
 * Box-collider zones that carry camera framing settings (zoom distance, screen-space offsets and a
 * centring flag) and hand them out as a CameraOffset. The Offset getter copies the zone's current
 * fields into one cached CameraOffset on every access, so callers see live values but share a
 * single object. The gizmo turns white for the zone whose offset the main camera target is using.
 */
using UnityEngine;

[System.Serializable]
public class CameraOffset {
	public float distance;
	public float xScreenSpaceOffset;
	public float yScreenSpaceOffset;
	public bool centerTarget;
	
	public void CopyValueFrom(CameraZone cz){
		distance = cz.distance;
		xScreenSpaceOffset = cz.xScreenSpaceOffset;
		yScreenSpaceOffset = cz.yScreenSpaceOffset;
		centerTarget = cz.centerTarget;
	}
}

[RequireComponent(typeof(BoxCollider))]
public class CameraZone : InterObject {
	public float distance = 20f;
	
	public bool centerTarget;
	
	public float xScreenSpaceOffset;
	public float yScreenSpaceOffset;
	
	private CameraOffset offset;
	
	protected override void Awake(){
		base.Awake();
		this.offset = new CameraOffset();
	}
	
	protected override void OnDrawGizmos() {
		base.OnDrawGizmos();
		Matrix4x4 tempGizmosMatrix = Gizmos.matrix;
		Gizmos.matrix = Matrix4x4.TRS(cachedTransform.position, cachedTransform.rotation, cachedTransform.lossyScale);
		BoxCollider bc = GetComponent<BoxCollider>();
		Gizmos.color = MuseColor.blue;
		if(Application.isEditor && Application.isPlaying){
			// Compares references, so this only matches when the target holds this zone's cached
			// CameraOffset.
			if (CameraControl.Main != null && CameraControl.Main.Target != null && CameraControl.Main.Target.CurrentOffset == this.Offset) {
				Gizmos.color = MuseColor.white;
			}
		}
		Gizmos.DrawWireCube(bc.center, bc.size);
		Gizmos.matrix = tempGizmosMatrix;
	}
	
	public CameraOffset Offset{
		get{
			// The cached object is created in Awake, so this getter needs Awake to have run.
			this.offset.CopyValueFrom(this);
			return this.offset;
		}
	}
}
