/// <summary>
/// A logic strategy for one context type, combining ILogicStrategy with IStrategy&lt;ContextT&gt;.
/// </summary>
public interface ILogicStrategy<ContextT> : ILogicStrategy, IStrategy<ContextT>
{
}
