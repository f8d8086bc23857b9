/*
 * A goo patch that cycles between an idle period of waitTime and an active period of gooingTime,
 * switching its stunner and particles on for the active part. A player entering while it is active
 * gets a slippery or sticky state for gooTime seconds. Any entry also bursts poopAmount larger
 * particles, and Exit restores the emission and size values saved in Start.
 */
using UnityEngine;
using System.Collections;

public class Goo : InterObject {
	public GooType gooType;
	
	public float gooTime = 30.0f;
	
	public int poopAmount = 5;
	
	public Stunner stunner;
	
	public float gooingTime;
	public float waitTime;

	[SerializeField]
	private ParticleEmitter myParticles;
	private float initialMaxSize;
	private float initialMinSize;
	private float initialMinEmit;
	private float initialMaxEmit;

	private bool gooing;

	void Start()
	{
		if( myParticles != null )
		{
			initialMaxEmit = myParticles.maxEmission;			
			initialMinEmit = myParticles.minEmission;			
			initialMaxSize = myParticles.maxSize;			
			initialMinSize = myParticles.minSize;			
		}
		
		StartCoroutine(Gooing());
	}

	/// <summary>
	/// Each cycle starts a fresh coroutine at its end, so the loop never stops on its own.
	/// </summary>
	public IEnumerator Gooing()
	{
		gooing = false;
		stunner.enabled = false;
		myParticles.emit = false;
		yield return new WaitForSeconds(waitTime);
		gooing = true;
		stunner.enabled = true;
		myParticles.emit = true;
		yield return new WaitForSeconds(gooingTime);
		StartCoroutine(Gooing());
	}
	


	public override CState GetPlayerState ()
	{
		switch(gooType)
		{
		case GooType.Sticky:
			return CState.EMud;
		case GooType.Slippery:
			return CState.ESlippery;
		default:
			// Goo types other than Sticky and Slippery report no player state.
			return CState.Null;
		}

	}

	protected override void Enter (InterObject inter)
	{
		InterPlayer player = inter as InterPlayer;
		if(gooing && player != null)
		{

			CreavureStateManager manager = player.GetComponent<CreavureStateManager>();

			switch(gooType)
			{
			case GooType.Slippery:
				manager.ActivateState(CState.Slippery, gooTime);	
				break;
			case GooType.Sticky:
				manager.ActivateState(CState.Sticky, gooTime);	
				break;
			default:
				break;
			}
			
		}
		
		// The burst happens on every entry, whether or not the goo is active.
		if( myParticles != null )
		{
			myParticles.minEmission = poopAmount;
			myParticles.maxEmission = poopAmount;
			myParticles.minSize = 1f;
			myParticles.maxSize = 2f;
			myParticles.Emit(poopAmount);
		}
	}
	
	protected override void Exit (InterObject inter)
	{
		if( myParticles != null )
		{
			myParticles.minEmission = initialMinEmit;
			myParticles.maxEmission = initialMaxEmit;
			myParticles.minSize = initialMinSize;
			myParticles.maxSize = initialMaxSize;
		}
	}
}
