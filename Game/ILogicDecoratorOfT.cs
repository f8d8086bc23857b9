/// <summary>
/// A logic decorator for one context type; ContextT is not used in its members.
/// </summary>
public interface ILogicDecorator<ContextT> : ILogicDecorator
{
}
