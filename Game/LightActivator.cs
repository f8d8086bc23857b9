/*
 * Keeps a light switched off until its area comes into the camera's active region. Start builds a
 * rectangle in the scene's z/y plane that spans from the light's position to the end of its range
 * along its facing, then turns the light off. Update compares that rectangle with the region every
 * frame, switches the light on or off when the result changes, and keeps a shared count of lit
 * lights. Only the first instance to start runs the reporting coroutine.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(Light))]
public class LightActivator : MuseBehaviour
{
	/// <summary>
	/// Shared by all instances, so the first LightActivator to run Start sets it and later ones
	/// skip starting the coroutine.
	/// </summary>
	static bool someoneReporting = false;
	
	static int numActiveLights = 0;
	
	Rect lightRect;
	
	public void Start()
	{
		
		// Rect x holds world z and Rect y holds world y; it starts as a 1×1 box at the light's
		// position.
		lightRect = new Rect
		(
			cachedTransform.position.z,
			cachedTransform.position.y,
			1.0f,1.0f
		);
		Vector3 max = cachedTransform.position + cachedTransform.forward * cachedLight.range;
		
		// Setting xMax, xMin, yMax or yMin resizes the rect, so these four checks grow it to
		// include the far end of the range. Example: position z=5, y=2, facing +z, range 4 gives
		// max.z=9, so x spans 5..9 and y stays 2..3.
		if( lightRect.xMax < max.z)
		{
			lightRect.xMax = max.z;
		}
		if( lightRect.xMin > max.z)
		{
			lightRect.xMin = max.z;
		}
		
		if( lightRect.yMax < max.y)
		{
			lightRect.yMax = max.y;
		}
		if( lightRect.yMin > max.y)
		{
			lightRect.yMin = max.y;
		}
		
		if( !someoneReporting )
		{
			MuseLog.Log("Starting coroutine!");
			StartCoroutine(LightReporter());
			someoneReporting = true;
		}
		
		// The light starts off, so the count below only goes up when Update first finds it inside
		// the region.
		cachedLight.enabled = false;
	}
	
	public void Update()
	{
		if( CameraActiveRegion.IsActive( lightRect ) )
		{
			// The count changes only when the light's state actually flips, so each increment is
			// matched by one decrement.
			if( !cachedLight.enabled )
			{
				cachedLight.enabled = true;
				numActiveLights++;
			}
		}
		else if( cachedLight.enabled )
		{
			cachedLight.enabled = false;
			numActiveLights--;
		}
	}
	
	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
		if(cachedLight.enabled)
		{
			Gizmos.DrawLine( new Vector3(0.0f,lightRect.yMax,lightRect.xMax), new Vector3(0.0f,lightRect.yMin,lightRect.xMin) );
		}
	}
	
	
	IEnumerator LightReporter()
	{
		yield return new WaitForSeconds(1.0f);
		while(true)
		{
			yield return new WaitForSeconds(3.0f);
		}
	}
}
