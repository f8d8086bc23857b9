/// <summary>
/// An animation strategy for one context type; it adds no members.
/// </summary>
public interface IAnimationStrategy<ContextT> : IAnimationStrategy, IStrategy<ContextT>
{
}
