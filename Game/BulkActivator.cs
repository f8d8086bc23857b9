/*
 * At Start, sets each non-null listed GameObject and all of its children active or inactive per
 * activated; a null array or null entries are skipped.
 */
using UnityEngine;

public class BulkActivator : MuseBehaviour {
	public bool activated = true;
	public GameObject[] objects = new GameObject[0];
	
	public bool editorAutoPopulate;
	protected void Start () {
		if(objects != null) {
			for(int i = 0, iMax = objects.Length; i < iMax; ++i) {
				if(objects[i] != null) {
					objects[i].SetActiveRecursively(activated);
				}
			}
		}
	}
	
	protected override void CollectDependencies () {
		base.CollectDependencies ();
	}
}
