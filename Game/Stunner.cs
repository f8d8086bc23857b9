/*
 * Knocks a player away from a source point and stuns them for stunTime. StartEffect records
 * whether the player was blocking and plays a random clip if the source is idle. DoEffectFrom runs
 * the hit effect, throws the player diagonally, applies the stun and reports the hit through
 * onHitPlayer.
 */
using System;
using UnityEngine;

public class Stunner : InterEffect
{
	public float knockbackPower = 1.0f;
	
	public float stunTime = 0.5f;
	
	public AudioSource source;
	
	public AudioClip[] clips;
	
	
	public Vector2 throwModifier;
	
	public StunnerDelegate onHitPlayer;
	
	public StunnerHitEffect hitEffect;
	
	private Vector2 throwForce;
	
	private Vector3 closestPointOnBounds;
	
	private bool invulnerableOnEnter;
	
	public override CState GetPlayerState ()
	{
		return CState.Null;
	}
	
	public override void StartEffect ( InterPlayer player )
	{
		invulnerableOnEnter = player.BlockingDamage;
		
		if( (source != null) && !source.isPlaying && clips != null && clips.Length > 0 )
		{
			// Random.Range with ints excludes the maximum, so any clip index can be picked.
			AudioClip clip = clips[UnityEngine.Random.Range( 0, clips.Length )];
			
			source.clip = clip;
			source.Play ();
		}
	}
	
	public override void DoEffect (InterPlayer player)
	{
		DoEffectFrom( player, cachedTransform.position );
	}
	
	public void DoEffectFrom( InterPlayer player, Vector3 position )
	{
		
		if( hitEffect )
		{
			hitEffect.RunEffect( position, player );
		}
		
		PlayerCharacterControl playerOutput = player.CurrentControl;
		CreavureStateManager playerState = player.stateManager;
		
		closestPointOnBounds = playerOutput.characterController.ClosestPointOnBounds( position );
		Vector3 level = closestPointOnBounds - position;
		
		// Each axis is then forced to ±0.707 by its sign, so the throw is always one of four
		// diagonals. Example: level.z=-2, level.y=1 with no modifier gives (-0.707, 0.707).
		throwForce = new Vector2( level.z + throwModifier.x, level.y+throwModifier.y );
		if( throwForce.y >= 0.0f )
		{
			throwForce.y = 0.707f;
		}
		else
		{
			throwForce.y = -0.707f;
		}
		
		if( throwForce.x <= 0.0f )
		{
			throwForce.x = -0.707f;
		}
		else
		{
			throwForce.x = 0.707f;
		}
		
		// After normalizing, the throw length equals knockbackPower, cut to a third if the player
		// was blocking on entry.
		throwForce /= throwForce.magnitude;
		throwForce *= knockbackPower;
		
		if( invulnerableOnEnter )
		{
			throwForce *= 0.33f;
		}
		
		playerOutput.Throw( throwForce );
		playerState.ActivateState( CState.Stunned, stunTime );
		
		if( onHitPlayer != null )
		{
			onHitPlayer( this.controller, throwForce*knockbackPower, playerOutput );
		}
	}
}
