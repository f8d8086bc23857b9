/*
 * Bridges the non-generic IActivatedLogicStrategy player callbacks to typed virtual no-op
 * overloads by casting the context to ContextT, and when the NPC is attacked it switches the NPC's
 * logic to its hitStrategy.
 */
using UnityEngine;

public abstract class ActivatedLogicStrategy<ContextT> :
	NonOperationalLogicStrategy<ContextT>, IActivatedLogicStrategy
	where ContextT : NuevoNPCControl
{
	#region IActivatedLogicStrategy implementation
	public void PlayerEntered (NuevoNPCControl context, InterPlayer player)
	{
		Debug.Log("ActivatedLogicStrategy::PlayerEntered()");
		// The as-cast passes null rather than throwing when the context is not a ContextT.
		PlayerEntered(context as ContextT, player);
	}
	
	public virtual void PlayerEntered (ContextT context, InterPlayer player)
	{
	}
	
	public void PlayerExited (NuevoNPCControl context, InterPlayer player)
	{
		PlayerExited(context as ContextT, player);
	}

	public virtual void PlayerExited (ContextT context, InterPlayer player)
	{
	}
	#endregion
	public override void WasAttacked(ContextT context, InterAttack attack)
	{
		context.logicStrategy = context.hitStrategy;
	}
}
