/*
 * Idle camper state: entering sets the idle animation, and the shared camper logic moves it into
 * attack when a player enters.
 */
using UnityEngine;

public class CamperWaitStrategy<ContextT> : CamperLogicStrategy<ContextT>
    where ContextT : CamperControl
{
    protected CamperWaitStrategy ()
    {
    }

	public static readonly CamperWaitStrategy<ContextT> Instance = new CamperWaitStrategy<ContextT>();
	
    public override void Enter(ContextT context)
    {
	base.Enter(context);

        context.animationStrategy = IdleAnimationStrategy<ContextT>.Instance;
    }
}
