/*
 * Sends a hit bird back to its rally point, waits there for its cower time, then clears its target
 * and returns it to its initial logic. Enter plays the hit sound. If a rally point exists, Enter
 * also aims an absolute goal at it with that point's movement mode and disables the effector. Exit
 * clears the rallying flag and re-enables the effector.
 */
using UnityEngine;

public class BirdRetreatStrategy : OperationalLogicStrategy<BirdNPCControl>
{
    public const string BIRDRETREAT_TIMER = "birdretreattimer";

    public BirdRetreatStrategy() : base()
    {
    }
	
	public static readonly BirdRetreatStrategy Instance = new BirdRetreatStrategy();
	
	public override void Enter(BirdNPCControl context)
	{
        base.Enter(context);
        
        MuseLog.Log("Bird Hit Strategy: Enter");
        context.PlayHitSound();
        
        if (context.rallyPoint != null)
        {
            context.currentWaypoint = context.rallyPoint;
            context.goal.Motion = context.rallyPoint.ScenePoint;
            context.goal.AllowedMovement = context.rallyPoint.mode;
            context.goal.Relative = false;
        
            context.effector.Active = false;
        }
	}

    public override void Exit(BirdNPCControl context)
    {
        base.Exit(context);
        
        context.isRallying = false;
        context.effector.Active = true;
    }

    /// <summary>
    /// Returns to the initial logic once the retreat timer has finished
    /// </summary>
    public override void Update(BirdNPCControl context)
    {
        if (context.timers[BIRDRETREAT_TIMER].FinishedThisUpdate)
        {
            context.TargetPlayer = null;
            context.logicStrategy = context.initialLogic;
        }
    }


    protected override void GoalReached(BirdNPCControl context)
    {
        // If this npc is meant to retreat during reset, we need to set the target
        if (!context.isRallying && context.CowerTime > 0)
        {
            // isRallying makes the retreat timer start only on the first arrival, even though
            // GoalReached is called on each fixed update within range; with a zero cower time it
            // is never started here.
            context.isRallying = true;
            context.timers[BIRDRETREAT_TIMER].Start(context.CowerTime);
        }
    }

    /// <summary>
    /// Returning null keeps Think from moving the bird into a chase while it retreats.
    /// </summary>
    protected override LogicStrategy<BirdNPCControl> CheckChase(BirdNPCControl context)
    {
        // don't chase when retreating
        return null;
    }
}
