/// <summary>
/// A logic strategy wrapping another one, whose inner strategy can be swapped in place.
/// </summary>
public interface ILogicDecorator
{
	bool CanEncapsulate(IPlayerLogicStrategy strategy);
	void TransitionInternal(NuevoCharacterControl context, IPlayerLogicStrategy newStrategy);
}
