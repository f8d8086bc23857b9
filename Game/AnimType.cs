/*
 * Declares a callback type for Unity AnimationEvent signals and an enumeration of animation kinds,
 * each pinned to an explicit integer. The values run from -1 for no animation through 110 with no
 * gaps or repeats. Prefixed groups such as GT, Spike, FE and Saddle are kept together.
 */
using UnityEngine;

/// <summary>
/// Any method that takes one AnimationEvent and returns nothing fits this delegate.
/// </summary>
public delegate void AnimationSignalHandler ( AnimationEvent ev );

public enum AnimType
{
	/// <summary>
	/// Every member carries an explicit number, so adding or reordering names leaves existing
	/// values alone. Where values are stored as integers, as Unity does for serialized enum fields,
	/// renumbering a member would map stored data to a different animation. None sits at -1,
	/// outside the 0-based run, so it cannot collide with a real entry.
	/// </summary>
	None				 = -1,
	Idle				 = 0,
	IdleAdd				 = 1,
	Run					 = 2,
	Walk				 = 3,
	Jump				 = 4,
	Land				 = 5,
	UncontrolledFall     = 6,
	Blink				 = 7,
	LedgeHang			 = 8,
	LedgeGrab			 = 9,
	Turn				 = 10,
	VineAscend			 = 11,
	LedgeClimb			 = 12,
	SwingForward		 = 13,
	SwingBackward		 = 14,
	VineIdle			 = 15,
	Happy				 = 16,
	Sad					 = 17,
	BiteGrab			 = 18,
	StationaryJump       = 19,
	VineDescend          = 20,
	ShakeOff             = 21,
	Itchy                = 22,
	ControlledFall       = 23,
	Crawl                = 24,
	Dive                 = 25,
	HitInAir             = 26,
	Offbalance           = 27,
	Slide                = 28,
	Stunned              = 29,
	VineGrab             = 30,
	Flight				 = 31,
	Entrance			 = 32,
	Exit				 = 33,
	IdleScratch			 = 34,
	IdleStare			 = 35,
	IdleStareHeadTurn	 = 36,
	IdleTurnToCamera	 = 37,
	VineJump			 = 38,
	Attack				 = 39,
	Cower				 = 40,
	Fly					 = 41,
	BiteHang			 = 42,
	BiteJump			 = 43,
	HitOnGround			 = 44,
	Crouch				 = 45,
	CrouchTurn			 = 46,
	AttackAir			 = 47,
	AttackLedge			 = 48,
	AttackClimb			 = 49,
	AttackCrouch		 = 50,
	AttackVine			 = 51,
	LookNE				 = 52,
	LookNW				 = 53,
	LookSE				 = 54,
	LookSW				 = 55,
	NWToNE				 = 56,
	NEToSE				 = 57,
	SEToSW				 = 58,
	SWToNW				 = 59,
	Pose                 = 60,
	TurnWalk             = 61,
	TurnRun              = 62,

	GTAngry                = 63,
	GTRockLob              = 64,
	GTRockThrow            = 65,
	GTSweep                = 66,
	GTDrinkSequence        = 67,
	GTWaterShoot           = 68,
	GTShootReset           = 69,

	SpikeClimb             = 70,
	SpikeClimbR            = 71,
	SpikeClimbL            = 72,
	SpikeClimbRAlt         = 73,
	SpikeClimbLAlt         = 74,

	GlideyIdleSequence		= 75,

	ZappyIdlePlay			=76,
	ZappyIdleThink			=77,

	FEHurricaneSmash		 = 78,
	FESonicCaw				 = 79,
	FESummoning				 = 80,
	FESweep					 = 81,
	FEScan					 = 82,
	FELightningMissile		 = 83,
	FEHurtWingBL			 = 84,
	FEHurtWingBR			 = 85,
	FEHurtWingML			 = 86,
	FEHurtWingMR			 = 87,
	FEHurtWingTL			 = 88,
	FEHurtWingTR			 = 89,
	FEPeckLeft				 = 90,
	FEPeckStraight			 = 91,
	FEPeckRight				 = 92,
	FEPeckRecoil			 = 93,
	FEHitLeft				 = 94,
	FEHitRight				 = 95,
	FEDefeatedIdle			 = 96,
	FEFalling				 = 97,
	RollyRoll				 = 98,
	Wave				 	= 99,
	Grab					= 100,
	Holding					= 101,

	CarryPose				= 102,

	SaddleBitey				= 103,
	SaddlePokey				= 104,
	SaddleRolly				= 105,	
	SaddleZappy				= 106,
	AttackClimbR			= 107,
	AttackClimbL			= 108,
	SpaghettiWalkHit		= 109,
	SpaghettiClingHit		= 110
}
