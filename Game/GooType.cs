/// <summary>
/// What a Goo does to a player caught in it while it is active.
/// </summary>
public enum GooType
{
	Sticky,
	Slippery
}
