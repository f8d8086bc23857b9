/*
 * Makes a transform drift randomly around its starting pose. Occasional new targets are chosen,
 * and height, depth and roll ease toward them using per-axis velocities kept between frames.
 */
using UnityEngine;

public class LightMover : MonoBehaviour {
	public Transform theTransform;
	
	public float smoothing;
	public float frequency;
	public float zDelta;
	public float yDelta;
	public float zRotDelta;
	
	private Vector3 initialPosition;
	private Vector3 targetPosition;
	
	private Vector3 initialEuler;
	private float targetZRot;
	
	// smoothval velocities
	private float yVel;
	private float zVel;
	private float zRotVel;
	
	// smoothval initial values
	private float yVal;
	private float zVal;
	private float zRot;
	
	// Use this for initialization
	void Start () {
		
		initialPosition = theTransform.position;
		targetPosition = initialPosition;
		yVal = targetPosition.y;
		zVal = targetPosition.z;
		
		initialEuler = theTransform.eulerAngles;
		targetZRot = initialEuler.z;
		zRot = targetZRot;
	}
	
	// Update is called once per frame
	void Update () {
		// Fires with probability deltaTime * frequency per frame, so about frequency times per
		// second.
		if(Random.value > 1.0f - Time.deltaTime * frequency)
		{
			// Offsets lie between 0 and yDelta up and 0 and zDelta along z, measured from the
			// start position.
			targetPosition = initialPosition + new Vector3(0.0f, (Random.value) * yDelta, (Random.value) * zDelta);
			// The roll target lies between -zRotDelta and 0 degrees as an absolute angle, not as
			// an offset from the starting roll.
			targetZRot = (Random.value - 1.0f) * zRotDelta;
		}
		
		yVal = MathExtension.SmoothCD(yVal, targetPosition.y, ref yVel, smoothing, Time.deltaTime);
		zVal = MathExtension.SmoothCD(zVal, targetPosition.z, ref zVel, smoothing, Time.deltaTime);
		zRot = MathExtension.SmoothCD(zRot, targetZRot, ref zRotVel, smoothing, Time.deltaTime);
		
		
		// x and the other two angles stay at their starting values.
		theTransform.position = new Vector3(initialPosition.x, yVal, zVal);
		theTransform.eulerAngles = new Vector3(initialEuler.x, initialEuler.y, zRot);
		
	}
}
