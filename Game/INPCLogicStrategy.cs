/// <summary>
/// An NPC's logic strategy: the slow think pass, what to do when hit, and its speed and turn factors.
/// </summary>
public interface INPCLogicStrategy : ILogicStrategy
{
	void Think(NuevoNPCControl context);
	void WasAttacked(NuevoNPCControl context, InterAttack attack);
	float GetMovementFactor(NuevoNPCControl context);
	float GetTurnSpeed(NuevoNPCControl context);
}
