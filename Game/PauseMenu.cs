/*
 * The scene's pause overlay, found through a tag and cached as a singleton. Pause saves and zeroes
 * Time.timeScale, then shows the UI root, the camera, and either the pause buttons or the
 * level-complete screen. Resume hides all of these and writes back the saved scale. Update toggles
 * pause on input slot 1's Pause action, but not while the level-complete screen is showing.
 */
using UnityEngine;

public class PauseMenu : MuseBehaviour
{
	private static PauseMenu instance;
	/// <summary>
	/// Looks up the object tagged PauseMenu on first access and reuses the cached component after
	/// that.
	/// </summary>
	public static PauseMenu Instance
	{
		get
		{
			if (instance == null)
				instance = GameObject.FindGameObjectWithTag("PauseMenu").GetComponent<PauseMenu>();

			return instance;
		}
	}
	
	// public params
	public UIRoot root;
	public Camera cam;
	
	// private params
	private bool pause;
	private float timeScale;
	/// <summary>
	/// The frame delta captured at the moment of pausing. Because Time.timeScale becomes zero,
	/// Time.deltaTime reads zero while paused.
	/// </summary>
	private float originalDeltaTime;
	public float deltaTime { get { return originalDeltaTime; } }
	
	public CreavuresLevel	startMenuLevel;
	
	public GameObject		PauseButtons;
	public GameObject		OptionsScreen;
	public GameObject		LevelCompleteScreen;
	
	public UIWidget		resumeButton;
	public UIWidget		optionsButton;
	public UIWidget		quitButton;
	public UIWidget		skipCutsceneButton;
	
	// properties
	public bool Paused { get { return pause; } }
	
	protected override void Awake()
	{
		base.Awake();
		root.gameObject.SetActiveRecursively(false);
		cam.gameObject.active = false;
		Screen.showCursor = false;
	}
	
	protected void Update()
	{
		if (LevelCompleteScreen.active)
		{
			return;	
		}
		
		// Hides the skip button once no FMV is running.
		if (!LevelManager.Instance.FmvRunning && skipCutsceneButton.gameObject.active)
		{
			skipCutsceneButton.gameObject.active = false;
		}
		
		if (MuseInput.Instance[1].GetButtonDown(GameInput.Action.Pause))
		{
			if (!pause)
				Pause();
			else
				Resume();
		}
	}
	
	protected void OnEnable()
	{
		Screen.showCursor = false;
	}
	
	public void Resume()
	{
		root.gameObject.active = false;
		cam.gameObject.SetActiveRecursively(false);
		OptionsScreen.SetActiveRecursively(false);
		PauseButtons.SetActiveRecursively(false);
		LevelCompleteScreen.SetActiveRecursively(false);
		Time.timeScale = timeScale;
		pause = false;
		
		Screen.showCursor = false;
	}
	
	public void Pause(bool bLevelCompletion = false)
	{
		root.gameObject.active = true;
		cam.gameObject.SetActiveRecursively(true);
		if (!bLevelCompletion)
		{
		  PauseButtons.SetActiveRecursively(true);
		  // On pause with no FMV running, the skip button is hidden. Otherwise it is left as it
		  // was.
		  if (!LevelManager.Instance.FmvRunning)
		  {
			  skipCutsceneButton.gameObject.active = false;
		  }
		}
		else
		{
		  LevelCompleteScreen.SetActiveRecursively(true);
		}
		
		// The scale is saved before being zeroed. Resume writes back whatever value the most
		// recent Pause saved here.
		timeScale = Time.timeScale;
		originalDeltaTime = Time.deltaTime;
		Time.timeScale = 0;
		pause = true;
		
		Screen.showCursor = true;
	}
	
	private void OnMouseButtonUpChild(UIWidget btn)
	{
		if (resumeButton == btn)
		{
			Resume();	
		}
		else if (optionsButton == btn)
		{
			PauseButtons.SetActiveRecursively(false);
			// Points the options menu back at the pause buttons as the screen to return to.
			OptionsMenu.s_BackMenu = PauseButtons;
			OptionsScreen.SetActiveRecursively(true);
		}
		else if (quitButton == btn)
		{
			Resume();
			LoadingMenu.LevelToLoad = startMenuLevel;
			Application.LoadLevel(LoadingMenu.LOAD_MENU_NAME);
		}
		else if (skipCutsceneButton == btn)
		{
			// The FMV is stopped before unpausing.
			LevelManager.Instance.TerminateFMV();
			Resume();
		}
	}
}
