using UnityEngine;

/// <summary>
/// After an attack, runs to an offset point beside the target until the recovery timer ends, then
/// chases again or returns to the initial logic.
/// </summary>
public class AttackRecoveryStrategy<ContextT> : ChaseLogicStrategy<ContextT>
	where ContextT : PatrolNPCControl
{
	public const string RECOVERY_TIMER_NAME = "attackrecoverytimer";
	
	protected AttackRecoveryStrategy()
	{
	}
	
	public static readonly AttackRecoveryStrategy<ContextT> Instance = new AttackRecoveryStrategy<ContextT>();
	

	public override void Enter(ContextT context)
	{
		// Enter reads the target after base.Enter; with no target it falls back to the initial
		// logic.
		base.Enter(context);
		
		if(context.TargetPlayer != null)
			context.TargetPlayer.AddToDangerSet(context as NuevoNPCControl);
		
		if(context.TargetPlayer != null)
		{
			context.effector.enabled = false;
			UpdateGoal(context);
		}
		else
		{
			context.logicStrategy = context.initialLogic;
		}
	}



	public override void Exit(ContextT context)
	{
		// Exit assumes a target is still set; the chase's Exit clears it when the NPC goes back to
		// its initial logic.
		context.TargetPlayer.RemoveFromDangerSet(context as NuevoNPCControl);
		
		context.effector.enabled = true;
		base.Exit(context);
	}
    
	public override void Update(ContextT context)
	{
		// FinishedThisUpdate makes the check run once when the timer ends, not every frame after.
		if(context.timers[RECOVERY_TIMER_NAME].FinishedThisUpdate)
		{
			RecoveryCheckChase(context);
		}
	}

    /// <summary>
    /// Slow logic control, update all decisions here
    /// </summary>
    public override void Think(ContextT context)
    {
        UpdateAvoid(context);
        UpdateGoal(context);
	CheckContinueChase(context);
    }

    /// <summary>
    /// Overrides the next turn speed for the context to attackTurnSpeed
    /// </summary>
    public override float GetTurnSpeed(ContextT context)
    {
	return context.npcType.attackTurnSpeed;
    }

    /// <summary>
    /// Looks towards the target player
    /// </summary>
    /// <param name="context"></param>
    protected override Vector3 GetLookingDirection(ContextT context)
    {
        return context.TargetPlayer.position - context.position;
    }

    /// <summary>
    /// Starts the recovery timer once close to the target player
    /// </summary>
    protected override void GoalReached(ContextT context)
    {
        // The timer is started only once, so staying at the goal does not keep pushing recovery
        // back.
        if (!context.timers[RECOVERY_TIMER_NAME].Running)
        {
            context.timers[RECOVERY_TIMER_NAME].Start(context.attackRecoveryTime);
        }
    }

    protected void UpdateGoal(ContextT context)
    {
	//cache the recovery offset so we only need to access it once
	Vector3 recOffset = context.attackRecoveryOffset;
	
	//check if our offset is going to be hitting challies at all.  If not, we dont need to check two different
	//spots
	if(recOffset.z != 0)
	{	
		//make the second offset point inverted from the first one
	        Vector3 alternateRecoveryOffset = Vector3.Scale(recOffset, new Vector3(1, 1, -1));
	
		//determine the distance from the enemy to both the points on circle
		Vector3 pt1 = context.position - (context.TargetPlayer.position + recOffset);
		// The z-mirrored point lets the NPC go to whichever side of the player is closer.
		Vector3 pt2 = context.position - (context.TargetPlayer.position + alternateRecoveryOffset);
		
		//This way our chally will always run around the closest side of the player
	        if (pt1.sqrMagnitude < pt2.sqrMagnitude)
	            context.goal.Motion = context.TargetPlayer.position + recOffset;
	        else
	            context.goal.Motion = context.TargetPlayer.position + alternateRecoveryOffset;
	}
	else
	{
		context.goal.Motion = context.TargetPlayer.position + recOffset;
	}

        context.goal.Relative = false;
    }
	
	protected void RecoveryCheckChase(ContextT context)
	{
		if( context.TargetPlayer != null && CheckContinueChase(context) )
			context.logicStrategy = context.chaseLogicStrategy;
		else
		{
			Debug.Log("Set target player = null and return to patrol");
			context.logicStrategy = context.initialLogic;
		}
	}
}
