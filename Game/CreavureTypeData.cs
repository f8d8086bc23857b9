using System;
using UnityEngine;

/// <summary>
/// One creature type's movement, jump, turn, hang and attack tuning, kept as an asset.
/// </summary>
public class CreavureTypeData : ScriptableObject
{
	/// <summary>
	/// The movement states in which the creature may start an attack.
	/// </summary>
	[Serializable]
	public class AttackAbility
	{
		public bool onGround = true;
		public bool inAir = true;
		public bool whileCrouching;
		public bool onLedge;
		public bool onVine;
		public bool whileClimbing;
	}

	public float runSpeed = 6f;
	public float maxAcceleration = 30f;
	public float maxDeceleration = 40f;
	public float slowFactor = 1f;
	public float crawlSpeedDampeningFactor = 0.5f;

	public float airSpeed = 6f;
	public float airAcceleration = 30f;
	public float gravity = 1f;
	public float terminalVelocity = -20f;

	public float initialJumpVelocity = 8f;
	public float jumpSkyhookDuration = 0.25f;
	public float jumpSkyhookPower = 0.5f;

	public float normalTurnSpeed = 720f;
	public float fastTurnSpeed = 1440f;

	public float hangHeight = 1f;
	public float hangWidth = 0.4f;
	public float vineClimbUpSpeed = 2f;
	public float vineClimbDownSpeed = -3f;
	public float swingPower = 1f;
	public float vineOffset = 0.3f;
	public Vector3 climbOffset = new Vector3(0f, 0f, -0.3f);

	public bool immuneToWater;

	public AttackAbility canAttack = new AttackAbility();
	public bool inputMaskedWhileAttacking;
	public float attackOffsetSeconds = 0.1f;
	public float attackDurationSeconds = 0.4f;
}
