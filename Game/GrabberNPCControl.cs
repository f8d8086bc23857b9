/*
 * NPC that seizes a player when its effector hits. Grab parents the player's controller to this
 * NPC, swaps the player into the grabbed logic, stuns the player and starts the grab timer.
 * ReleaseGrabbedPlayer undoes this, drops the player into its fall strategy and moves the NPC to
 * its wait strategy. Throwing damages first, and being attacked also releases the player.
 */
using UnityEngine;

public class GrabberNPCControl : CamperControl
{
	public InterPlayer grabbedPlayer {get;set;}
	public const string GRAB_TIMER = "grabTimer";
	
	protected override void Awake()
	{
		base.Awake();
		// The effector's hit grabs the player it hits, for the effector's stun time.
		(effector as Stunner).onHitPlayer = OnHit;
	}
	
	void OnHit(NuevoNPCControl stunner, Vector2 throwPower, PlayerCharacterControl hit)
	{
		// Only one player is held at a time; hits while already holding one are ignored.
		if(grabbedPlayer == null)
		{
			Grab(hit.playerObject, (effector as Stunner).stunTime);
			// Off while it holds the player, so its next hit doesn't knock the player out of the grab.
			effector.Active = false;
		}
	}
	
	public void Grab(InterPlayer player, float time)
	{
		Debug.Log("Grab");
		PlayerCharacterControl playerControl = player.CurrentControl;
		CreavureStateManager playerStateManager = player.stateManager;
		grabbedPlayer = player;
		
		// The chained assignment points both the control's parent field and the controller
		// transform's parent at this NPC, so the player moves with it.
		playerControl.characterController.transform.parent = playerControl.parent = this.cachedTransform;
		playerControl.logicStrategy = GrabbedLogicStrategy<PlayerCharacterControl>.Instance;
		playerStateManager.ActivateState(CState.Stunned, time);
		timers[GRAB_TIMER].Start(time);
	}
	
	public void ReleaseGrabbedPlayer()
	{
		if(grabbedPlayer == null) return;
		
		PlayerCharacterControl playerControl = grabbedPlayer.CurrentControl;
		
		playerControl.parent = grabbedPlayer.graphicsObject.cachedTransform;
		playerControl.characterController.transform.parent = null;
		playerControl.logicStrategy = playerControl.fallStrategy;// Free!
		grabbedPlayer = null;
		timers[GRAB_TIMER].Reset();
		logicStrategy = waitStrategy;
	}
	
	public void ThrowGrabbedPlayer()
	{
		grabbedPlayer.ApplyDamage(effector.oneHitKill);
		ReleaseGrabbedPlayer();
	}
	
	public override void WasAttacked(InterAttack attack)
	{
		base.WasAttacked(attack);
		ReleaseGrabbedPlayer();
	}
}
