/*
 * When a bat is hit, the base hit handling runs and the bat is then switched straight to its cower
 * strategy.
 */
using UnityEngine;

public class BatHitStrategy : HitLogicStrategy<BatNPCController>
{
    protected BatHitStrategy()
    {
    }
	
	public static readonly BatHitStrategy Instance = new BatHitStrategy();
	
	public override void Enter(BatNPCController context)
	{
		base.Enter(context);
		
		context.logicStrategy = context.cowerStrategy;
		
		MuseLog.Log("Bat Hit Strategy: Enter");
	}
}
