/*
 * Spins the object about x at speed degrees per second while bobbing it vertically. Each frame it
 * adds sin(timer) times vibrateFactor to the position, and timer wraps to zero after passing 2π.
 */
using UnityEngine;

public class ReadyIndicator : MonoBehaviour {
	private float timer;
	public float speed = 200.0f;
	public float vibrateFactor = .015f;
	public float vibrateSpeed = 4.0f;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime * vibrateSpeed;
		gameObject.transform.Rotate(new Vector3(1 * Time.deltaTime * speed, 0, 0));	
		gameObject.transform.localPosition += new Vector3(0,Mathf.Sin(timer) * vibrateFactor, 0);
	
		if ( timer > Mathf.PI * 2.0f )
		{
			timer = 0.0f;	
		}
	}
}
