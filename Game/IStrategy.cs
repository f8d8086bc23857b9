/// <summary>
/// A strategy a character control enters and exits as it switches behaviour.
/// </summary>
public interface IStrategy
{
	void Enter(NuevoCharacterControl context);
	void Exit(NuevoCharacterControl context);
}
