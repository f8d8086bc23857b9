/*
 * Drives a mushroom the player can stand on and be launched from. Enter and Exit track which
 * player control is on top, and Enter starts the wobble clip. DoThrow launches that control along
 * springForce and plays the launch clip, while Return cross-fades back to rest once nobody is on
 * it. SetBlendTarget records a target index that LateUpdate turns into the matching alpha on the
 * blend animator while the camera region is active.
 */
using UnityEngine;

public class ControllableMushroom : InterObject
{
	[SerializeField]
	private Animation animator;
	[SerializeField]
	protected BlendTargetAnimator blender;
	[SerializeField]
	private float alpha1;
	[SerializeField]
	private float alpha2;
	[SerializeField]
	private float alpha0;
	
	[SerializeField]
	private SphereCollider sphereCollider;
	
	[SerializeField]
	public float forceScale = 1.0f;

	[SerializeField]
	public Vector3 springForce = new Vector3(0, 20, 10);
	/// <summary>
	/// Control of the player currently on the mushroom; null when no one is, or after a throw has
	/// been spent.
	/// </summary>
	private PlayerCharacterControl inContact;
	
	private int currentTarget;
	
	private float emptyTime = -1;
	
	private AnimationState wobbleAnimation;
	private AnimationState returnAnimation;
	private AnimationState launchAnimation;
	
	protected override void Awake ()
	{
		base.Awake ();
		
		SetBlendTarget(1);
		
		wobbleAnimation = animator["Mushroom_wobble"];
		returnAnimation = animator["Mushroom_return"];
		
		launchAnimation = animator["Mushroom_launch"];
		
		// Putting launch on layer 2 gives it priority over the wobble and return clips on lower
		// layers while it blends in.
		launchAnimation.layer = 2;
	}
	
	public void SetBlendTarget(int val)
	{
		currentTarget = val;
		blender.SetTarget(val);
	}
	
	protected void LateUpdate()
	{
		// Alpha is only pushed to the blender while the camera region covers the mushroom.
		if (CameraActiveRegion.IsActive(cachedTransform.position))
		{
			SetAlpha();
		}
	}
	
	protected override void Enter (InterObject other)
	{
		
		InterPlayer player = other as InterPlayer;
		
		if (player != null)
		{
			inContact = player.CurrentControl;
			
			emptyTime = 0;
			
			// Re-entering during a wobble leaves that clip running instead of restarting it.
			if (!animator.IsPlaying(wobbleAnimation.name))
			{
				SetBlendTarget(1);
				animator.Blend(wobbleAnimation.name, 1, 0.2f);
				returnAnimation.enabled = false;
			}
		}
	}
	
	protected override void Exit (InterObject other)
	{
		
		InterPlayer player = other as InterPlayer;
		
		if (player != null)
		{
			var control = player.CurrentControl;
			
			// Only clear the contact if the leaving player is the one recorded, so a stale exit
			// does not drop a newer occupant.
			if (control == inContact)
			{
				inContact = null;
			}
			
			emptyTime = 0;
			
		}
	}
	
	protected override void CollectDependencies ()
	{
		base.CollectDependencies ();
		if (blender == null)
		{
			blender = this.MuseGetComponent<BlendTargetAnimator>();
		}
		if (animator == null)
		{
			animator = cachedAnimation;
		}
		if (sphereCollider == null)
		{
			sphereCollider = this.MuseGetComponent<SphereCollider>();
		}
	}
	
	protected void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.white;
		
		// Previews the launch arc from the collider centre, using the same scaled velocity as
		// DoThrow plus an extra upward 6 and downward gravity of 28.
		MoreGizmos.DrawBallisticArc(transform.TransformPoint(sphereCollider.center), Vector3.Scale(transform.up, springForce) * forceScale + Vector3.up * 6.0f, Vector3.up * -28, 2, 0.05f);
	}
	
	private void DoHop()
	{
		if (inContact != null)
		{
			inContact.Throw(Vector3.up * 6);
		}
	}
	
	private void DoThrow()
	{
		// Below a forceScale of 0.25 no throw happens at all.
		if (inContact != null && forceScale > 0.25f)
		{
			// Component-wise product, e.g. up (0,1,0) and springForce (0,20,10) at scale 1 give
			// (0,20,0).
			Vector3 force = Vector3.Scale(cachedTransform.up, springForce) * forceScale;
			
			inContact.Throw(force);
			
			SetBlendTarget(2);
			
			animator.Blend(launchAnimation.name, forceScale, 0.1f);

			// Clearing the contact makes any further call do nothing until a player enters again.
			inContact = null;
		}
		
	}
	
	private void Return()
	{
		if (inContact == null)
		{
			emptyTime = -1;
						
			animator.CrossFade(returnAnimation.name, 0.3f);
		
			SetBlendTarget(1);
		}
	}
	
	private void SetAlpha()
	{
		switch (currentTarget)
		{
			
		case 0:
			blender.SetAlpha(alpha0);
			break;
		case 1:
			blender.SetAlpha(alpha1);
			break;
		case 2:
			blender.SetAlpha(alpha2);	
			break;
		}
	}
	
}
