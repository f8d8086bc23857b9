/// <summary>
/// A strategy written for one context type; the untyped members cast to it.
/// </summary>
public interface IStrategy<ContextT> : IStrategy
{
}
