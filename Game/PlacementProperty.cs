/// <summary>
/// The property of a spot a placement rule tests.
/// </summary>
public enum PlacementProperty
{
}
