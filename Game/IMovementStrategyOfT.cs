/// <summary>
/// A movement strategy for one context type, combining IMovementStrategy with
/// IStrategy&lt;ContextT&gt;.
/// </summary>
public interface IMovementStrategy<ContextT> : IMovementStrategy, IStrategy<ContextT>
{
}
