/*
 * Runs a cutscene by playing the object's default animation clip. A coroutine fades the screen to
 * black, takes over the camera, plays the clip, fades out near the end or when stopped, and then
 * restores the camera. Progress is reported as FMVStart, FMVDone and FMVEndFadeDone messages
 * broadcast to this object and its children, which responder scripts handle by method name. The
 * running, fading, playedOnce and terminated flags keep a cutscene from starting twice.
 */
using UnityEngine;
using System.Collections;

public class FMVBehaviour : MuseBehaviour {
	public float startingTime;
	
	public float fadeSeconds = 1.0f;
	public bool autoCueFadeout = true;
	
	
	public bool playOnlyOnce = true;
	
	public GameObject cameraAnchor;
	public Vector3 cameraLocalOffset = new Vector3();
	public bool overrideFieldOfView = false;
	public float fieldOfView = 30;
	private float initialFoV = 30;
	
	
	private bool running = false;
	private bool fading = false;
	private bool playedOnce = false;
	private bool terminated = false;
	private bool runFadeIn = true;
	
	
	
	private AnimationState animState;
	private AnimationState AnimState
	{
		get{ return animState; }
	}
	
	private bool Running
	{
		get{ return running; }
	}
	
	public void StartFMV()
	{
		StartFMV (true);
	}
	
	public void StartFMV(bool doFadeIn)
	{
		runFadeIn = doFadeIn;
		// Calls made while the cutscene runs, or after it has played once when playOnlyOnce is
		// set, are ignored.
		if(!Running && !(playOnlyOnce && playedOnce))
		{
			gameObject.active = true;
			StartCoroutine(DoStart());
		}
	}
	
	public void EndFMV()
	{
		// Seen only by the loop in DoStart, so it takes effect only while the animation is
		// playing; the cutscene then fades out and ends.
		terminated = true;
	}
	
	public void BroadcastAnimationSignal(string signalName)
	{
		base.BroadcastMessage(signalName, SendMessageOptions.DontRequireReceiver);
	}

	protected override void Awake() {
		base.Awake();
		// Awake caches the state of the default clip and turns off autoplay, so the clip only
		// starts through StartFMV.
		animState = animation[animation.clip.name];
		
		if (animation.playAutomatically)
		{
			MuseLog.LogWarning("Setting FMV animation to not play automatically.");
			animation.playAutomatically = false;
		}
	}

	public void ChangeAnchor(GameObject newAnchor)
	{
		cameraAnchor = newAnchor;
		CameraControl.Main.mode = CameraMode.Override;
		CameraControl.Main.cachedTransform.parent = cameraAnchor.transform;
		CameraControl.Main.cachedTransform.localPosition = cameraLocalOffset;
		CameraControl.Main.cachedTransform.up = Vector3.up;
		// The camera faces against the anchor's forward direction.
		CameraControl.Main.cachedTransform.forward = -newAnchor.transform.forward;
	}
	
	private IEnumerator DoStart()
	{
		terminated = false;

		playedOnce = true;

		if(runFadeIn) {
			FullscreenFade.Instance.FadeTo(MuseColor.black, fadeSeconds);
			yield return new WaitForSeconds(fadeSeconds);
		}

		gameObject.SetActiveRecursively(true);
		
		LevelManager.Instance.FMVStart(this);
		
		if(cameraAnchor != null)
		{
			CameraControl.Main.mode = CameraMode.Override;
			CameraControl.Main.cachedTransform.parent = cameraAnchor.transform;
			CameraControl.Main.cachedTransform.localPosition = cameraLocalOffset;

			Camera[] cameras = CameraControl.Main.GetComponentsInChildren<Camera>();
			initialFoV = CameraControl.Main.camera.fieldOfView;
			
			GL.Clear(true, true, Color.clear);
			for(int i = 0; i < cameras.Length; i++)
			{

				if(overrideFieldOfView) {
					cameras[i].fieldOfView = fieldOfView;
				}
				float width = Screen.width;
				float height = Screen.height;
				// This narrows each camera to a centred 4:3 strip: at 1920x1080 the ratio is
				// 360/480 = 0.75, so the rect starts at x 0.125 and is 0.75 wide.
				float ratio = height/3.0f/(width/4.0f);
				cameras[i].rect = new Rect((1.0f-ratio)*0.5f,0,ratio,1);
			}

			
			
		}
		
		running = true;
		animation.Rewind();
		
		AnimState.time = startingTime;
		
		
		animation.Play();
		BroadcastAnimationSignal("FMVStart");

		FullscreenFade.Instance.FadeFrom(MuseColor.black, fadeSeconds);
		
		yield return 0;
		while(animation.isPlaying)
		{
			// Because && binds tighter than ||, terminated alone ends playback. Otherwise, with a
			// 20 s clip and fadeSeconds 1, the fade-out begins once time passes 19 s.
			if(terminated || autoCueFadeout
						&& !fading 
			          && fadeSeconds > 0
			          && AnimState.length - AnimState.time < fadeSeconds)
			{
				fading = true;

				FullscreenFade.Instance.FadeTo(MuseColor.black, fadeSeconds);

				yield return new WaitForSeconds(fadeSeconds);
				break;
			}
			yield return 0;
		}
		StartCoroutine(DoEnd());
	}
	
	private IEnumerator DoEnd()
	{
		Debug.Log ("FMVBehaviour::DoEnd ...");
		cachedAnimation.Stop();
		cachedAnimation.Rewind();
		
		fading = running = false;
		
		// FMVDone goes out before the children are deactivated below, so child responders still
		// receive it.
		BroadcastAnimationSignal("FMVDone");
		
		// The camera and field of view are restored only when they were overridden at the start.
		if(cameraAnchor != null)
		{
			CameraControl.Main.mode = CameraMode.Active;
			CameraControl.Main.cachedTransform.parent = null;
			
			Camera[] cameras = CameraControl.Main.GetComponentsInChildren<Camera>();
			for(int i = 0; i < cameras.Length; i++)
			{
				if(overrideFieldOfView) {
					cameras[i].fieldOfView = initialFoV;
				}
				cameras[i].rect = new Rect(0,0,1,1);
			}
		}
		
		LevelManager.Instance.FMVEnded(this);

		FullscreenFade.Instance.FadeFrom(MuseColor.black, fadeSeconds);

		foreach(Transform child in cachedTransform) {
			child.gameObject.SetActiveRecursively(false);
		}

		yield return new WaitForSeconds(fadeSeconds);
		BroadcastAnimationSignal("FMVEndFadeDone");
		yield break;
	}

}
