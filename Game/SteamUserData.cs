using UnityEngine;
using System;
using MelbeTix.Steam;
using MelbeTix.Steam.User;

/// <summary>
/// A data class to represent data received from a Steam query for data
/// </summary>
public class SteamUserData : UserData {

    /// <summary>
    /// Create a steam user data model based on their id and data received from Steam
    /// </summary>
    public SteamUserData () : base(new UserKey(UserKey.STEAM_UNIVERSE_KEY, SteamAPI.LocalAccountIDLong))
    {
        // This constructor reads the logged-in account, so it is only meaningful after
        // SteamAPI.Initialize succeeded.
        IsLocalUser = true;
        PersonaName = SteamAPI.LocalPersonaName;
    }
    
    /// <summary>
    /// Creates a user from the logged in Steam client, otherwise throws a <see cref="InvalidOperationException">if creation fails.</see>  
    /// </summary>
    public static void PopulateLocalUser () {
        // Guarding here turns an uninitialized Steam session into an exception instead of a user
        // with a bogus id.
        if (SteamAPI.Initialized) {
            LocalUser = new SteamUserData();
        } else {
            throw new InvalidOperationException("Could not create Steam local user. Cause: " + SteamAPI.ErrorMessage);
        }
    }

}
