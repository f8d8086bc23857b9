/// <summary>
/// Listener signature: a method that takes one SteamAvatarResolutionEvent and returns nothing.
/// </summary>
public delegate void SteamAvatarResolutionHandler (SteamAvatarResolutionEvent ev);
