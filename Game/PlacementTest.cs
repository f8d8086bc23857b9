/// <summary>
/// How a placement rule compares the property it reads.
/// </summary>
public enum PlacementTest
{
}
