/*
 * Chase for sentries: entering sets flying movement before the base chase entry runs. GoalReached
 * is overridden with an empty body, so reaching the goal triggers nothing.
 */
using UnityEngine;

public class SentryChaseStrategy : ChaseLogicStrategy<SentryNPCControl>
{
    protected SentryChaseStrategy ()
        : base()
    {
    }

    public static SentryChaseStrategy Instance = new SentryChaseStrategy();

    public override void Enter(SentryNPCControl context)
    {
        context.goal.AllowedMovement = MovementMode.Fly;

        base.Enter(context);
    }
    
    public override void Exit(SentryNPCControl context)
    {
        base.Exit(context);
    }
    
    protected override void GoalReached(SentryNPCControl context)
    {
    }
}
