/// <summary>
/// How an NPC moves toward its goal (walk, fly, climb, jump or idle), and which one it moves by next.
/// </summary>
public interface IMovementStrategy : IStrategy
{
	IMovementStrategy SelectNextStrategy(NuevoNPCControl context);
	IAnimationStrategy SelectAnimationStrategy(NuevoNPCControl context);
	void CalculateVelocity(NuevoNPCControl context);
	void DoEdgeStick(NuevoNPCControl context);
	MovementMode Mode { get; }
}
