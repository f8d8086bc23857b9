/*
 * Asset holding one kind of NPC's movement values and which creature kinds its attacks affect. A
 * mode counts as available only when its speed or range is above zero.
 */
using System;
using UnityEngine;

public class NpcType : ScriptableObject
{
	public float walkSpeed = 2.0f;
	public float climbSpeed = 1.0f;
	public float flySpeed = 0.0f;
	public float jumpRange = 0.0f;
	public float turnSpeed = 190.0f;
	public float attackTurnSpeed = 600.0f;
	public float terminalSpeed = 0.0f;
	public float attackRefractoryTime = 0.0f;
	
	[Serializable]
	public class AttackEffectsData
	{
		public bool affectsBitey = true;
		public bool affectsPokey = true;
		public bool affectsZappy = true;
		public bool affectsRolly = true;
		public bool affectsGlidey = true;
		
		/// <summary>
		/// Any creature value other than the five listed returns false.
		/// </summary>
		public bool ShouldEffect( Creavure creavure )
		{
			switch( creavure )
			{
				case Creavure.Bitey:
					return affectsBitey;
				case Creavure.Pokey:
					return affectsPokey;
				case Creavure.Zappy:
					return affectsZappy;
				case Creavure.Rolly:
					return affectsRolly;
				case Creavure.Glidey:
					return affectsGlidey;
			}
			
			return false;
		}
		
	}
	
	public AttackEffectsData effectData = new AttackEffectsData();
	
	public bool AttacksEffect( Creavure creavure )
	{
		return effectData.ShouldEffect( creavure );
	}
	
	/// <summary>
	/// Idle, or any other mode not listed, is never reported as movable.
	/// </summary>
	public bool CanMove( MovementMode mode )
	{
		switch( mode )
		{
			case MovementMode.Walk:
				return walkSpeed > 0.0f;
			case MovementMode.Climb:
				return climbSpeed > 0.0f;
			case MovementMode.Jump:
				return jumpRange > 0.0f;
			case MovementMode.Fly:
				return flySpeed > 0.0f;
		}
		return false;
	}
}
