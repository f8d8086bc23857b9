/*
 * Drives the finale cutscene through a series of camera anchors with matching backgrounds, ramps
 * up gift particles and motes, and ends with a long fade.
 */
using UnityEngine;
using System.Collections;

public class FinaleResponder : MonoBehaviour {
	
	public GameObject[] cameras;
	public Texture2D[] backgrounds;

	// Ending details
	public ParticleAffector gifts;
	public ParticleEmitter elmMotes;
	
	public Transform finalCam;
	
	private int cameraNumber;
	
	public BackgroundPlane bg;
	
	public FMVBehaviour fmv;
	
	public float finalScrollSpeed = 1.0f;
	
	private Transform cameraTransform;
	
	public void Start()
	{
		fmv.StartFMV(false);
	}
	
	public void Awake()
	{
		// cameraNumber starts at 0, so the camera is anchored to the first entry.
		fmv.ChangeAnchor(cameras[cameraNumber]);
		cameraTransform = cameras[cameraNumber].transform;
	}
	
	public void AdvanceCamera()
	{
		cameraNumber++;
		
		fmv.ChangeAnchor(cameras[cameraNumber]);
		cameraTransform = cameras[cameraNumber].transform;
		
		// backgrounds uses the same index, so it needs an entry for every camera after the first.
		bg.SetImage(backgrounds[cameraNumber]);
		
		FullscreenFade.Instance.FadeFrom(Color.black, 2.0f);
		
		//activations based on cameranumber
		if(cameraNumber == cameras.Length - 1)
		{
			StartCoroutine(FinalScroll());
			finalCam.gameObject.SetActiveRecursively(true);
		}
	}
	
	public void FadeOut()
	{
		FullscreenFade.Instance.FadeTo(Color.black, 1.5f);
	}
	
	public void LateUpdate()
	{
		// The background follows camera height and pitch: height 2 and pitch 10 give -(2 + 5) *
		// 0.8 = -5.6.
		bg.localPosition = new Vector3(bg.localPosition.x, -(cameraTransform.position.y + cameraTransform.localEulerAngles.x *0.5f) * 0.8f, bg.localPosition.z);
	}
	
	public void GiveGifts()
	{
		StartCoroutine(RampGift(0.37f, 3, 70));
	}

	public void StopGiftEmission()
	{
		for(int i = 0; i < gifts.affected.Length; i++)
		{
			gifts.affected[i].emit = false;
		}
	}

	/// <summary>
	/// t grows by deltaTime * speed, so speed 0.37 lasts about 2.7 s. The affector force falls to
	/// -max, which pulls particles toward its points, while worldForce and mote emission rise
	/// linearly.
	/// </summary>
	protected IEnumerator RampGift(float speed, float max, int elmEmission)
	{
		float t = 0;
		
		Vector3 world = new Vector3(0, 1.2f, 0);
		
		while(t < 1)
		{
			t+=(Time.deltaTime*speed);
			
			gifts.force = -(max*t);
			gifts.worldForce = world*t;
			
			int elmE = (int) (elmEmission * t);
			elmMotes.minEmission = elmE;
			elmMotes.maxEmission = elmE;
			yield return 0;
		}
		yield break;
	}
	
	protected void PlayAudioCue(int x)
	{
		// Only cue 6 does anything, adding more random force to the motes each time it fires.
		if(x == 6)
		{
			elmMotes.GetComponent<ParticleAnimator>().rndForce+=(new Vector3(5,1,5));
			return;
		}
	}
	
	protected IEnumerator FinalScroll()
	{
		yield return new WaitForSeconds(5);
		FullscreenFade.Instance.FadeTo(Color.black, 9);
	}
}
