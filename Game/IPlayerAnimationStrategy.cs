/// <summary>
/// A player's animation strategy, which blends the attack pose in and out.
/// </summary>
public interface IPlayerAnimationStrategy : IAnimationStrategy
{
	void StartAttackAnimation(PlayerCharacterControl context, float blendSpeed);
	void StopAttackAnimation(PlayerCharacterControl context, float blendSpeed);
}
