/*
 * Sentry state that adds nothing to the shared goal-driven movement: Enter, Exit and GoalReached
 * are empty, and Enter and Exit skip the base versions.
 */
using UnityEngine;

public class SentryCarryStrategy : OperationalLogicStrategy<SentryNPCControl>
{
    protected SentryCarryStrategy ()
        : base()
    {
    }

    public static SentryCarryStrategy Instance = new SentryCarryStrategy();

    public override void Enter(SentryNPCControl context)
    {
    }
    
    public override void Exit(SentryNPCControl context)
    {
    }
    
    protected override void GoalReached(SentryNPCControl context)
    {
    }
}
