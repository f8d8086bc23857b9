/// <summary>
/// How a placement rule's result combines with the rules before it.
/// </summary>
public enum PlacementBoolean
{
}
