/*
 * Sends a hit minion bird back to its rally point and removes it from play on arrival. If a rally
 * point exists, Enter aims an absolute goal at it with that point's movement mode and disables the
 * effector. Exit clears the rallying flag and re-enables the effector.
 */
using UnityEngine;

public class MinionRetreatStrategy : OperationalLogicStrategy<MinionBirdControl>
{
    public const string RETREAT_TIMER = "retreatTimer";

    public MinionRetreatStrategy() : base()
    {
    }
	
	public static readonly MinionRetreatStrategy Instance = new MinionRetreatStrategy();
	
	public override void Enter(MinionBirdControl context)
	{
        base.Enter(context);

        if (context.rallyPoint != null)
        {
            context.currentWaypoint = context.rallyPoint;
            context.goal.Motion = context.rallyPoint.ScenePoint;
            context.goal.AllowedMovement = context.rallyPoint.mode;
            context.goal.Relative = false;

            context.effector.Active = false;
        }
	}

    public override void Exit(MinionBirdControl context)
    {
        base.Exit(context);

        context.isRallying = false;
        context.effector.Active = true;
    }

    protected override void GoalReached(MinionBirdControl context)
    {
        // If this npc is meant to retreat during reset, we need to set the target
        if (!context.isRallying && context.CowerTime > 0)
        {
            // On the first arrival with a positive cower time, the target is cleared, the whole
            // game object is deactivated and falconElm is told to disable this minion; isRallying
            // stops this from repeating.
            context.isRallying = true;
            context.TargetPlayer = null;
            context.gameObject.SetActiveRecursively(false);
            context.falconElm.DisableMinion(context);
        }
    }

    protected override LogicStrategy<MinionBirdControl> CheckChase(MinionBirdControl context)
    {
        // don't chase when retreating
        return null;
    }
}
