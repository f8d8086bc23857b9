using System;

/// <summary>
/// Why a Steam profile could not be resolved; the cause is the inner exception.
/// </summary>
public class SteamResolverException : Exception {

    public SteamResolverException (string message, Exception cause) : base(message, cause) {
    }
}
