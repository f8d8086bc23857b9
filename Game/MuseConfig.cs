/*
 * Starts the SolraLio service when the scene loads, then reports through static flags whether
 * startup finished and whether it fell back to an offline login. Awake publishes the instance and
 * keeps it across level loads. Start sends the key and secret and waits for the reply. A
 * successful response goes to SolraLio, and when no response comes back an offline login is tried.
 * Initialized is set at the end of every path, and the login window waits for it before drawing
 * anything.
 */
using System;
using System.Collections;
using UnityEngine;
using MelbeTix;

public class MuseConfig : MelbeTix.MuseBehaviour
{
	// next level after muse initialization is complete
	public string nextLevelName = string.Empty;
	
	public BuildType editorSimulates = BuildType.Standalone;
	
	// key and secret used to initialize the service
	public string museKey = string.Empty;
	public string museSecret = string.Empty;
	
	public TextAsset basePath;
	
	public static MuseConfig Instance = null;
	
	public static bool EditorSimulatesStandalone
	{
		get { return Instance == null || Instance.editorSimulates == BuildType.Standalone; }
	}

	public static BuildType EditorSimulates
	{
		get { return Instance == null ? BuildType.Standalone : Instance.editorSimulates; }
	}
	
	public static bool IsStandalone
	{
		// True in the Windows or OSX player, or in the editor when no config exists or it is set
		// to simulate Standalone.
		get { return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || (EditorSimulatesStandalone && Application.isEditor); }
	}
	
	public static bool Initialized;
	
	private static bool offline = false;
	
	public static bool Offline
	{
		get { return offline; }
	}
	
	void Awake ()
	{
		Debug.Log("MuseConfig.Awake");
		
		Instance = this;
		
		DontDestroyOnLoad(this);
	}
	
	IEnumerator Start ()
	{
		Debug.Log("MuseConfig.Start");
		
		InitializePage();
		
		offline = false;
		
		WWW init = SolraLio.Initialize(museKey, museSecret);

		yield return init;
			
		Debug.Log(init.data);
			
		MuseResponse response = MuseResponse.Handle(init);

		if (response != null && response.Success)
		{
			SolraLio.InitializeHandler(response);
		}
		else if (response == null)
		{
			// couldn't reach Muse.
			if (SolraLio.OfflineLogin())
			{
				Debug.Log("Offline login as " + SolraLio.User);
				
				// they were able to login successfully.
				offline = true;
			}
		}
		else if (init != null)
			Debug.LogWarning(response.ErrorMessage);
		
		Initialized = true;
	}
	
	public IEnumerator LoadNextLevel ()
	{
		Debug.Log("User data confirmed, loading "+nextLevelName);
		if(nextLevelName != null && nextLevelName != String.Empty)
		{
			// Polls twice a second until the level's streamed data can be loaded, then switches to
			// that level.
			while(!Application.CanStreamedLevelBeLoaded(nextLevelName))
			{
				Debug.Log("Looping ...");
				yield return new WaitForSeconds(0.5f);
			}
			Application.LoadLevel(nextLevelName);
		}
	}
}
