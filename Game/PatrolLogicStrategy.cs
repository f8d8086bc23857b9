using UnityEngine;

/// <summary>
/// Follows waypoints from the closest one; slows and turns near each waypoint.
/// </summary>
public class PatrolLogicStrategy<ContextT> : OperationalLogicStrategy<ContextT>
    where ContextT : PatrolNPCControl
{
    
    protected PatrolLogicStrategy()
    {
    }

	public static readonly PatrolLogicStrategy<ContextT> Instance = new PatrolLogicStrategy<ContextT>();
	
	public override void Enter(ContextT context)
	{
		// With no waypoints the NPC idles with a zero relative goal.
		if(context.waypoints.Length > 0)
		{
			context.currentWaypoint = context.closestWaypoint;
			context.goal.Motion = context.currentWaypoint.ScenePoint;
			context.goal.AllowedMovement = context.currentWaypoint.mode;
			context.goal.Relative = false;
		}
		else
		{
			DoNothing(context);
		}
	}
	
	public override float GetMovementFactor(ContextT context)
	{
		return context.patrolSpeedFactor;
	}
	
	protected override void GoalReached(ContextT context)
	{
		NextWaypointIfAble(context);
	}
	
	protected override void Blocked(ContextT context)
	{
		NextWaypointIfAble(context);
	}
	
	private void DoNothing(ContextT context)
	{
		context.goal.Motion = MathLib.V3Zero;
		context.goal.Relative = true;
		context.goal.AllowedMovement = MovementMode.Idle;
	}
	
	/// <summary>
	/// With one waypoint there is nowhere to go next, so the NPC idles instead of cycling back to
	/// it.
	/// </summary>
	private void NextWaypointIfAble(ContextT context)
	{
		//if we have more than just one waypoint, proceed to the next one, otherwise do nothing
		if(context.waypoints.Length > 1)
			context.NextWaypoint();
		else
			DoNothing(context);
	}
	
	    public override void CalculateOrientation(ContextT context)
    {
	if(context is DragonflyController)
	{
		base.CalculateOrientation(context);
		return;
	}
	
        // Assumes previous, current and next waypoints are all set; this path reads each of them.
        context.orientation = 1.0f;

        Vector3 position = context.position;
        Vector3 prevWayPt = context.previousWaypoint.ScenePoint;
        Vector3 curWayPt = context.currentWaypoint.ScenePoint;
        Vector3 nextWayPt = context.nextWaypoint.ScenePoint;

        // What is the distance to the next way point
        Vector3 next = curWayPt - position;
        // How far did we already travel from the last way point
        Vector3 prev = position - prevWayPt;
        // Used to store the direction to the next waypoint to turn to:
        Vector3 lookingDirection = new Vector3();

        // If the next way point is closer than the last waypont, look at the waypoint after the next
        if (next.sqrMagnitude < prev.sqrMagnitude)
            lookingDirection = nextWayPt - curWayPt;
        else
            lookingDirection = curWayPt - prevWayPt;

        lookingDirection.Normalize();

        if (lookingDirection != MathLib.V3Zero)
        {
            //default rotation is in the XZ plane - dual-rail may rotate in the XY plane
            Vector3 upAxis = Vector3.up;
	    if(context is BirdNPCControl || context is BatNPCController)
	    {
		Vector3 lookDir = lookingDirection;
		lookDir.Normalize();
		
		Vector3 newUp = new Vector3();
		//if we are close to looking directly up, set the new y equal zero so we dont get "stuck" rotating in the xz plane
		float dotProd = Vector3.Dot(lookDir, Vector3.up);
		// 0.965 is about 15 degrees off vertical; beyond that, sideways flight rolls the up axis
		// by lookDir.y.
		if(dotProd < 0.965f && dotProd > -0.965)
		{
			newUp.x = lookDir.y;
			newUp.y = 0;
			newUp.z = 0;
		}
		else
		{
			//find the player
			InterPlayer activePlayer = LevelManager.Instance.ActivePlayer;
			Vector3 dirToPlayer = activePlayer.CurrentControl.position - context.cachedTransform.position;
			dirToPlayer.Normalize();
			Vector3 dirToward = new Vector3(0,0,1);
			
			newUp.x = 0;
			newUp.y = 1;
			if(Vector3.Dot(dirToPlayer, dirToward) > 0)
			{
				if(lookDir.y > 0)
					newUp.z = -1;
				else
					newUp.z = 1;
				lookingDirection.z = 0.5f;
			}
			else
			{
				if(lookDir.y > 0)
					newUp.z = 1;
				else
					newUp.z = -1;
				lookingDirection.z = -0.5f;
			}
		}

		//lerp gradually so the fly doesnt get jerky flipping in the xy plane
		upAxis = MathLib.Lerp(upAxis, newUp, Mathf.Abs(lookDir.y));
	    }
			

            Quaternion look = Quaternion.LookRotation(lookingDirection, upAxis);
            float turnSpeed = context.NPCLogicStrategy.GetTurnSpeed(context as NuevoNPCControl);

            float currSpeedSq = context.velocity.sqrMagnitude;
            // The threshold is compared with squared distances; e.g. turnSpeed 90, speed 2 gives 1
            // * 4 * 0.25 = 1, raised to the floor of 2.
            float degreesPerSec = 90.0f / turnSpeed;
            float observedTurnTime = degreesPerSec * currSpeedSq * 0.25f;

            if (observedTurnTime < 2.0f)
                observedTurnTime = 2.0f;

            // Rotation happens only within the turn zone around a waypoint, so straight legs keep
            // their heading.
            if (next.sqrMagnitude <= observedTurnTime ||
                prev.sqrMagnitude <= observedTurnTime)
                context.rotation =
                    Quaternion.RotateTowards(context.rotation, look, Time.deltaTime * turnSpeed);

            context.orientation = Vector3.Dot(lookingDirection.normalized, context.cachedTransform.forward);
        }
    }

    protected override void CalculateMotionScalar(ContextT context)
    {
        float scalar = 1.0f;

        Vector3 position = context.position;
        Vector3 prevWayPt = context.previousWaypoint.ScenePoint;
        Vector3 curWayPt = context.currentWaypoint.ScenePoint;
        // Calculate motion div the circumference
        Vector3 next = curWayPt - position;
        Vector3 prev = position - prevWayPt;
        float turnSpeed = context.NPCLogicStrategy.GetTurnSpeed(context as NuevoNPCControl);

        float currSpeedSq = context.velocity.sqrMagnitude;
        float degreesPerSec = 90.0f / turnSpeed;
        float observedTurnTime = degreesPerSec * currSpeedSq * 0.25f;

        if (observedTurnTime < 2.0f)
            observedTurnTime = 2.0f;

        // Can just check whether the next or the last waypoint is closer to always use either
        // the distance to the next waypoint or the distance from the last waypoint
        if (next.sqrMagnitude <= observedTurnTime && next.sqrMagnitude < prev.sqrMagnitude)
            scalar = (next.sqrMagnitude / observedTurnTime) * 0.7f + 0.3f; // over (PI * 2.0f * r)
        else if (prev.sqrMagnitude <= observedTurnTime && prev.sqrMagnitude < next.sqrMagnitude)
            scalar = (prev.sqrMagnitude / observedTurnTime) * 0.7f + 0.3f; // over (PI * 2.0f * r)

        context.motion *= Mathf.Clamp01(scalar);
        
        // Lower path speed plays the fly animation faster, up to 3.1x at the 0.3 floor.
        if(context is BirdNPCControl)
	    context.animations.SetAnimationSpeed(AnimType.Fly, 1.0f+(3.0f*(1-scalar)) );
    }
}
