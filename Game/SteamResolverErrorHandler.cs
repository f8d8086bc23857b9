/// <summary>
/// Listener signature: a method that takes one SteamResolverErrorEvent and returns nothing.
/// </summary>
public delegate void SteamResolverErrorHandler (SteamResolverErrorEvent ev);
