/*
 * Runs a spore plant that fires its stunner on a timer. Start disables the stunner and starts
 * Deploy, which loops forever, switching the stunner on for sporeTime after every waitTime.
 * LateUpdate replays the firing clip while sporing and applies the blend target's alpha, including
 * in the editor.
 */
using System.Collections;


using UnityEngine;
	
[ExecuteInEditMode]
public class SporeFungi : InterObject
{	
	
	public float waitTime;
	public float sporeTime;
	
	[SerializeField]
	private float alpha0;
	[SerializeField]
	private float alpha1;
	
	
	[SerializeField]
	private float blendTarget;
	
	[SerializeField]
	private Stunner myStunner;
	
	[SerializeField]
	private Animation animator;
	[SerializeField]
	private BlendTargetAnimator blender;



	private bool sporing;
	
	public IEnumerator Deploy()
	{
		while (true)
		{
			yield return new WaitForSeconds(waitTime);
			sporing = true;
			myStunner.enabled = true;
			// The stunner is nudged 3 units along x for 0.05 seconds and then moved back before
			// the rest of the spore time.
			myStunner.transform.Translate(new Vector3(3.0f,0.0f,0.0f));
			yield return new WaitForSeconds(0.05f);
			myStunner.transform.Translate(new Vector3(-3.0f,0.0f,0.0f));
			yield return new WaitForSeconds(sporeTime);
			sporing = false;
			myStunner.enabled = false;
		}	
	}	
		

	public void SetBlendTarget(float val)
	{
		blendTarget = val;
	}	
	
	
	protected void Start()
	{
		myStunner.enabled = false;
		StartCoroutine(Deploy());
	}	
	
	protected override void CollectDependencies ()
	{
		base.CollectDependencies();
		if (animator == null)
		{
			animator = this.MuseGetComponent<Animation>();
		}		
		if (blender == null)
		{
			blender = this.MuseGetComponent<BlendTargetAnimator>();
		}
		
	}
	
	
	protected void LateUpdate()
	{
		// Outside play mode only the blend preview runs, so the coroutine state is not touched.
		if (Application.isEditor && !Application.isPlaying)
		{
			Blend();
			return;
		}
		if (CameraActiveRegion.IsActive(cachedTransform.position))
		{
			Blend();
		}
		
		if (sporing && !animation.IsPlaying("SporeFire"))
		{
			SetBlendTarget(1);
			animator.Play("SporeFire");
		}
		
	}	
	
	private void Blend()
	{
		// The float target is truncated, so 1.7 selects 1; targets other than 0 or 1 set the
		// target but leave the alpha unchanged.
		int targ = (int)blendTarget;
			
		blender.SetTarget(targ);	
		switch (targ)
		{
		case 0:
			blender.SetAlpha(alpha0);	
			break;
		case 1:
			blender.SetAlpha(alpha1);	
			break;
		}
	}	
	
	
	
}
