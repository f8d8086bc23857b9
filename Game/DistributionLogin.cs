/*
 * Sets up login at startup from the scene's DistributionConfig. Steam builds turn off login
 * entirely. Builds with networking off, or that default to the full version, skip the login window
 * and load the next level. All other builds keep the window, with its serial and demo options
 * applied.
 */
using System.Collections;
using UnityEngine;

public class DistributionLogin : MonoBehaviour
{
	public void Awake ()
	{
        // Both lookups must succeed, because a null result from either one throws on first use
        // below.
        MuseLoginWindow loginWindow = GetComponent(typeof(MuseLoginWindow)) as MuseLoginWindow;
        DistributionConfig distConfig = FindObjectOfType(typeof(DistributionConfig)) as DistributionConfig;

        // The Steam release does not use SFS networking for in-game logins.
        if (distConfig.isSteam)
        {
            this.enabled = false;
            loginWindow.enabled = false;
            LoginManager.Instance.enabled = false;
            return;
        }
        
        // configure the login loginWindow
        loginWindow.serialRegistrationEnabled = distConfig.enableSerialRegistration;
        loginWindow.standaloneDemoEnabled = distConfig.enableStandaloneDemo;

        // The serial and demo options are already set by this point, even when the window is about
        // to be disabled.
        if (!distConfig.networkEnabled || distConfig.defaultFullVersion)
        {
            loginWindow.enabled = false;
            LoginManager.Instance.enabled = false;
            StartCoroutine(LoadWhenReady());
        }
	}
    
	IEnumerator LoadWhenReady()
	{
		// Checks once per frame, so loading the level waits until MuseConfig reports it is
		// initialized.
		while (!MuseConfig.Initialized)
			yield return 0;
		StartCoroutine(MuseConfig.Instance.LoadNextLevel());
	}
}
