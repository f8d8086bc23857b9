/*
 * Bird NPC that starts in the random patrol strategy, with a tunable travel radius (5 by default)
 * and movement mode (Fly by default).
 */
using UnityEngine;

public class RandomPatrolNPCControl : BirdNPCControl
{
	public Vector3 initialPosition	{get;set;}
	public float randomTravelRadius = 5f;
	public MovementMode movementMode = MovementMode.Fly;
	
	public override ILogicStrategy initialLogic
	{
		get { return RandomPatrolStrategy<RandomPatrolNPCControl>.Instance; }
	}
}
