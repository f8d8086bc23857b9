/*
 * Debug component. It spins its object about Z and, while M or P is held, logs the transform's
 * axis vectors, scales and world positions, along with those of its parent.
 */
using UnityEngine;

public class Test : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}

    // Update is called once per frame
    void Update() {
        // The angle comes from total elapsed time, not from adding each frame's change: 30 degrees
        // per second, so 90 degrees at 3 seconds.
        transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 30.0f * Time.time));

        if (Input.GetKey(KeyCode.M)) {
            MuseLog.Log(" ");
            // Logs each axis with its length, to show whether any scale is folded into the
            // rotation.
            MuseLog.Log(transform.right + " ... " + transform.right.magnitude);
            MuseLog.Log(transform.up + " ... " + transform.up.magnitude);
            MuseLog.Log(transform.forward + " ... " + transform.forward.magnitude);
        }

        if (Input.GetKey(KeyCode.P)) {
            MuseLog.Log(" lossy X == " + transform.lossyScale.x);
            MuseLog.Log(" lossy Y == " + transform.lossyScale.y);
            MuseLog.Log(" lossy Z == " + transform.lossyScale.z);
            MuseLog.Log("world position X == " + transform.position.x);
            MuseLog.Log("world position Y == " + transform.position.y);
            MuseLog.Log("world position Z == " + transform.position.z);

            // Reads transform.parent directly, so this branch needs the object to have a parent.
            MuseLog.Log("parent lossy X == " + transform.parent.lossyScale.x);
            MuseLog.Log("parent lossy Y == " + transform.parent.lossyScale.y);
            MuseLog.Log("parent lossy Z == " + transform.parent.lossyScale.z);
            MuseLog.Log("parent world position X == " + transform.parent.position.x);
            MuseLog.Log("parent world position Y == " + transform.parent.position.y);
            MuseLog.Log("parent world position Z == " + transform.parent.position.z);
        }
    }
}
