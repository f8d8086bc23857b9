using UnityEngine;

/// <summary>
/// Base for NPC strategies; the untyped overloads cast the context with "as", so a context of the
/// wrong type arrives as null.
/// </summary>
public abstract class NPCLogicStrategy<ContextT> : LogicStrategy<ContextT>, ILogicStrategy, INPCLogicStrategy
    where ContextT : NuevoNPCControl
{
    protected NPCLogicStrategy()
    {
    }

    /// <summary>
    /// Interface required for INPCLogicStrategy for managed code, forwards to the typed context method
    /// </summary>
    public void Think(NuevoNPCControl context)
    {
        Think(context as ContextT);
    }

    /// <summary>
    /// The slowest update method, must be defined by each strategy as it defines the points in the context where the
    /// logic strategy can be changed.  Think can contain costly logic.
    /// </summary>
    /// <param name="context">
    /// The context of this method is the NPC Controller
    /// </param>
    public virtual void Think(ContextT context)
    {
    }

    /// <summary>
    /// Interface required for INPCLogicStrategy for managed code, forwards to the typed context method
    /// </summary>
    public void WasAttacked(NuevoNPCControl context, InterAttack attack)
    {
        WasAttacked(context as ContextT, attack);
    }
    
    /// <summary>
    /// Every NPC strategy needs to know what to do when hit
    /// </summary>
    public virtual void WasAttacked(ContextT context, InterAttack attack)
    {
    }

	/// <summary>
	/// Multiplier on computed velocity each physics step; 1 means full speed.
	/// </summary>
	public virtual float GetMovementFactor(ContextT context)
	{
		return 1.0f;
	}
	
	
	public float GetMovementFactor(NuevoNPCControl context)
	{
		return GetMovementFactor(context as ContextT);
	}
	
    public virtual float GetCurrentDetectRadius(ContextT context)
    {
        return context.detectRadius;
    }

    public virtual float GetCurrentDetectRadiusSq(ContextT context)
    {
        return context.detectRadiusSqr;
    }

    public float GetTurnSpeed(NuevoNPCControl context)
    {
        return GetTurnSpeed(context as ContextT);
    }

    /// <summary>
    /// Subclasses override this to turn at a different rate, e.g. while attacking.
    /// </summary>
    public virtual float GetTurnSpeed(ContextT context)
    {
        return context.npcType.turnSpeed;
    }
    
}
