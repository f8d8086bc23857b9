/*
 * Checkpoint marking a level's start: it takes the fixed id "start", is located through the
 * "LevelEntrance" tag and cached, counts as complete from Start, and draws a green sphere gizmo.
 */
using UnityEngine;

public class LevelEntrance : Checkpoint {
	public Vector3 startingPosition;
	
	static LevelEntrance instance;
	
	public static LevelEntrance Instance {
		get {
			if (instance == null) {
				GameObject go = GameObject.FindGameObjectWithTag ("LevelEntrance");
				if (go != null) {
					instance = go.GetComponent<LevelEntrance> ();
				}
			}
			return instance;
		}
	}
	
	protected override void Awake ()
	{
		// Set before base.Awake so the base class sees this id during its own Awake.
		checkpointId = "start";
		base.Awake ();
	}
	
	protected override void Start ()
	{
		base.Start ();
		Complete = true;
	}
	
	protected override void OnDrawGizmos ()
	{
		base.OnDrawGizmos ();
		Gizmos.color = Color.green;
		Gizmos.DrawSphere (transform.position, 0.5f);
	}
}
