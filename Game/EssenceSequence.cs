/*
 * Extends the sprite flipbook with a per-instance random phase that drives a slow brightness pulse
 * and a roll of up to 360 degrees added whenever the sprite is about to render. After OnCollect
 * supplies a target transform, Update flies the sprite to an offset on that target, parents it
 * there, fades it and destroys it.
 */
using UnityEngine;

public class EssenceSequence : SpriteSequence
{
	private float offset;

	private bool collected = false;
	private bool reparent = false;
	private float collectTimer = 0;
	private Vector3 collectPosition;
	private Transform collectTransform;
	public AudioSource essenceCollect;
	
	protected override void Start ()
	{
		base.Start ();
		offset = UnityEngine.Random.value;
	}
	
	protected override void OnWillRenderObject ()
	{
		base.OnWillRenderObject ();
		eulerAngles = eulerAngles + (new Vector3(0, 0, offset * 360.0f));
	}
	
	protected override void Update ()
	{
		// Pulses brightness between 0.5 and 1.0, one cycle about every 3.6 seconds (2π / 1.737),
		// with the phase shifted per instance.
		MaterialColor = (Mathf.Sin (1.737f * totalRunTime + offset) * 0.25f + 0.75f) * (new Color (1, 1, 1, 1));
		
		base.Update ();
		if (collected) {
			if (collectTimer < 0.5f) {
				float interp = collectTimer * 2.0f;
				transform.position = (1 - interp) *
					collectPosition +
					(interp * (collectTransform.position + new Vector3 (0.35f, 1.23f, 0.00f)));
			} else {
				if (!reparent) {
					transform.parent = collectTransform;
					reparent = true;
				}
				transform.rotation = Quaternion.Euler(new Vector3(0, 90, 37));
				transform.position += Mathf.Clamp01(Time.deltaTime * 20.0f) * (collectTransform.position + new Vector3 (0.35f, 1.23f, 0.00f) - transform.position);
				transform.localPosition = new Vector3 (0.35f, 1.23f, 0.00f);
				transform.position = new Vector3 (0.35f, transform.position.y, transform.position.z);
			}
			collectTimer += Time.deltaTime;
			// Replaces the pulse with a linear fade of every channel including alpha: 0.5 at 2
			// seconds, reaching zero at 4, when the object is destroyed.
			MaterialColor = (new Color(1, 1, 1, 1)) * (1.0f - collectTimer * 0.25f);
			
			if (collectTimer > 4) {
				Destroy (gameObject);
			}
		}
	}

	public void OnCollect (Transform t) {
		if (!collected)
		{
			collectTransform = t;
			collectPosition = transform.position;
			collected = true;
			
			if (essenceCollect != null && !essenceCollect.isPlaying) {
				essenceCollect.Play();
			}
		}
	}
}
