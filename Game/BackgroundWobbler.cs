/*
 * Drifts this object toward random points near the screen centre, slowing at both ends of each leg
 * and speeding up in the middle. Update counts a timer down. When it runs out, a new target is
 * picked within wobbleDistRange of the half-screen point, keeping the current z. The object then
 * moves from the previous target toward it.
 */
using UnityEngine;

public class BackgroundWobbler : MonoBehaviour {
	
	public float wobbleTimeMin = 6.0f;
	public float wobbleTimeMax = 8.0f;
	public float wobbleDistRange = 13.0f;
	public float MinSpeed = .25f;
	private Transform myTransform;
	private float wobbleTimer;
	private float wobbleTime;
	private Vector3 wobbleTo;
	private Vector3 wobbleFrom;
	private float fTimeScalar;
	
	// Use this for initialization
	void Start () {
		myTransform = transform;
		wobbleTo = myTransform.position;
		wobbleFrom = wobbleTo;
	}
	
	// Update is called once per frame
	void Update () {
		wobbleTimer -= Time.deltaTime * fTimeScalar;
		if ( wobbleTimer <= 0.0f )
		{
			wobbleTime = Random.Range(wobbleTimeMin, wobbleTimeMax);
			wobbleTimer = wobbleTime;
			wobbleFrom = wobbleTo;
			wobbleTo = myTransform.position;
			wobbleTo.x = Screen.width >> 1;
			wobbleTo.y = Screen.height >> 1;
			wobbleTo.x += Random.Range(-wobbleDistRange, wobbleDistRange);
			wobbleTo.y += Random.Range(-wobbleDistRange, wobbleDistRange);
			
			fTimeScalar = .01f;
		}
		// Goes from 0 to 1 as the timer runs from wobbleTime down to 0.
		float fLerpAmount = 1.0f - wobbleTimer / wobbleTime;
		Vector3 vTempPos = new Vector3();
		MathLib.Lerp(ref vTempPos,wobbleFrom, wobbleTo, fLerpAmount);
		myTransform.position = vTempPos;
		
		// This is a parabola that is 0 at both ends and 1 at the midpoint. It is then remapped
		// into MinSpeed..1. For example, at 0.25 the parabola gives 0.75, and with MinSpeed 0.25
		// the result is 0.8125.
		fTimeScalar = ((fLerpAmount - .5f) * (fLerpAmount - .5f)) * -4.0f + 1;
		fTimeScalar = MinSpeed + fTimeScalar * (1 - MinSpeed);
	}
}
