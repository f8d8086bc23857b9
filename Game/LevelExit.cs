/*
 * Final FlowerGate of a level: it registers with LevelManager on Awake, and when its region is
 * done asks LevelManager to complete the level after transitionWaitTime while switching on its
 * emitters one by one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelExit : FlowerGate {
	
	public float transitionWaitTime = 3;
	
	public ParticleEmitter[] emitters;
	
	protected override void Awake ()
	{
		base.Awake ();
		LevelManager.RegisterExit (this);
	}
	
	protected override void RegionDone (InterPlayer player)
	{
		base.RegionDone (player);
		LevelManager.Instance.LevelComplete (transitionWaitTime);
		
		if (transitionWaitTime > 0) {
			StartCoroutine (ExitEffects ());
		}
	}
	
	protected override void OnDrawGizmos ()
	{
		base.OnDrawGizmos ();
		Gizmos.color = Color.red;
		Gizmos.DrawSphere (transform.position, 0.9f);
	}
	
	IEnumerator ExitEffects ()
	{
		for (int i = 0; i < emitters.Length; i++) {
			// Each emitter waits a random 0.05 to 0.25 seconds, so with four emitters the last
			// starts within one second.
			yield return new WaitForSeconds (Random.Range (0.05f, 0.25f));
			emitters [i].emit = true;
		}
	}
}
