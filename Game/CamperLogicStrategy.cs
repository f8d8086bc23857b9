/*
 * Shared switching for camper strategies. A player entering the activation is marked in danger and
 * the camper attacks. A player leaving is unmarked. Whenever the activation's player list is
 * empty, the camper falls back to its wait strategy.
 */
using UnityEngine;

public abstract class CamperLogicStrategy<ContextT> : ActivatedLogicStrategy<ContextT>
    where ContextT : CamperControl
{    
    protected CamperLogicStrategy()
    {
    }

    public override void PlayerEntered(ContextT context, InterPlayer player)
    {
        player.AddToDangerSet(context);
        context.logicStrategy = context.attackStrategy;
    }

    public override void PlayerExited(ContextT context, InterPlayer player)
    {
        player.RemoveFromDangerSet(context);

	if(context.activation.players.Count == 0)
	{
		      context.logicStrategy = context.waitStrategy;
	}
    }

    public override void Update(ContextT context)
    {
        base.Update(context);

        if(context.activation.players.Count == 0)
        {
            context.logicStrategy = context.waitStrategy;
        }
    }
}
