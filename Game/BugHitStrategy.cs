/*
 * After the base hit handling, a hit bug cloud switches straight to its cower strategy.
 */
using UnityEngine;

public class BugHitStrategy : HitLogicStrategy<BugCloudController>
{
    protected BugHitStrategy()
    {
    }
	
	public static readonly BugHitStrategy Instance = new BugHitStrategy();
	
	public override void Enter(BugCloudController context)
	{
		base.Enter(context);
		
		context.logicStrategy = context.cowerStrategy;
	}
}
