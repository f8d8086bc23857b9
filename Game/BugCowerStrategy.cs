/*
 * Bug cloud cowering runs the base cower logic with two poof hooks. The death hook is called on
 * entering, and the respawn hook is called on every update while the cower time is positive.
 */
using UnityEngine;

public class BugCowerStrategy : CowerLogicStrategy<BugCloudController>
{
    protected BugCowerStrategy()
    {
    }
	
	public static readonly BugCowerStrategy Instance = new BugCowerStrategy();
	
	public override void Enter(BugCloudController context)
	{
		base.Enter(context);
		
		DoDeathPoof(context);
	}
	
	public override void Exit(BugCloudController context)
	{
		base.Exit(context);
	}
    
    
    public override void Update(BugCloudController context)
    {
	if(context.CowerTime > 0)
	{
		DoRespawnPoof(context);
	}
	
	base.Update(context);
    }
    
    private void DoDeathPoof(BugCloudController context)
    {
    }
    
    private void DoRespawnPoof(BugCloudController context)
    {
    }
}
