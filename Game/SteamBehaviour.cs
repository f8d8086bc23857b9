using UnityEngine;
using System;
using MelbeTix.Steam;

/// <summary>
/// A main game class to manage the Steam callbacks when online with http://www.steampowered.com
/// </summary>
public class SteamBehaviour : SteamUserBehaviour {
    
    /// <summary>
    /// Default constructor
    /// </summary>
    public SteamBehaviour() : base()
    {
    }
    
    /// <summary>
    /// MonoBehaviour start method.
    /// </summary>
    void Start ()
    {
        Debug.Log("Starting SteamBehaviour ... ");
        // The behaviour disables itself outside Steam builds, which also stops Update from pumping
        // callbacks.
        enabled = DistributionConfig.IsSteam;
        if (!enabled) {
            Debug.Log("Disabled. Terminating.");
            return;
        }

        // Initialize Steam here
        try {
            // Quit is only requested on failure; execution continues to PopulateLocalUser, which
            // then throws because Steam is not initialized.
            SteamAPI.Initialize();
        } catch (SteamException ex) {
            Debug.LogError("Steam failed to initialize. Cause: " + ex.Message);
            // kill the app
            Application.Quit();
        } catch (TypeInitializationException ex) {
            Debug.LogError("Type initialization error. Message: " + ex);
            // kill the app
            Application.Quit();
        }
        
        // Populate data based on logged in user
        SteamUserData.PopulateLocalUser();
        
        Debug.Log("User enabled: " + UserData.LocalUser.PersonaName);
		// The next level loads only after the local user exists, so later scenes can read
		// UserData.LocalUser.
		StartCoroutine(MuseConfig.Instance.LoadNextLevel());
    }

    /// <summary>
    /// Responds to the <see cref="PersonaStateChange" /> callback.
    /// </summary>
    /// <param name="ev">The event sent with callback.</param>
    public override void PersonaChanged (MelbeTix.Steam.User.PersonaChangeEvent ev) {
        // Only events for the local account update the cached name, and only when the avatar flag
        // is set.
        if (ev.AccountIDLong == SteamAPI.LocalAccountIDLong) {
            if(ev.ChangedAvatar) {
                UserData.LocalUser.PersonaName = SteamAPI.LocalPersonaName;
            }
        }
    }

    /// <summary>
    /// MonoBehaviour update method.
    /// </summary>
    void Update ()
    {
        // Steam callbacks such as PersonaChanged fire only from inside this per-frame pump, on the
        // main thread.
        SteamAPI.RunCallbacks();
    }

    void OnApplicationQuit () {
        SteamAPI.ShutDown();
    }
}
