/// <summary>
/// The kind of a collectible, set on the collectible in the level.
/// </summary>
public enum CollectibleType
{
}
