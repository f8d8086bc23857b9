/// <summary>
/// Drives a character's animations once a frame while it is the current animation strategy.
/// </summary>
public interface IAnimationStrategy : IStrategy
{
	void DoAnimation(NuevoCharacterControl context);
}
