/*
 * Wanders an NPC between random points. Entering stores the current position as the centre. Each
 * time the goal is reached, a new absolute goal is picked inside a sphere of randomTravelRadius
 * around that centre, using the NPC's own movement mode.
 */
using UnityEngine;

public class RandomPatrolStrategy<ContextT> : OperationalLogicStrategy<ContextT>
    where ContextT : RandomPatrolNPCControl
{
	public RandomPatrolStrategy() : base()
    {
    }

	public static readonly RandomPatrolStrategy<ContextT> Instance = new RandomPatrolStrategy<ContextT>();
	
	public override void Enter(ContextT context)
	{
		//always stores the initial position
		context.initialPosition = context.position;
		
		SelectRandomWaypoint(context);
	}
	
	protected override void GoalReached(ContextT context)
	{
		SelectRandomWaypoint(context);
	}
	
	private void SelectRandomWaypoint(ContextT context)
	{
		//Give it a new target in the defined radius around 
		Vector3 newTarget = context.initialPosition + Random.insideUnitSphere * context.randomTravelRadius;
		
		context.goal.AllowedMovement = context.movementMode;
		context.goal.Motion = newTarget;
		context.goal.Relative = false;
	}
}
