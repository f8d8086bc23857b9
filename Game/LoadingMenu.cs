using UnityEngine;


public class LoadingMenu : MonoBehaviour {
	public const string LOAD_MENU_NAME = "LoadingMenu";
	
	// You can set these to tell the loading menu which level to
	// load when it's done. If it's just a sublevel/section of the
	// pack, the LevelString should suffice. If the CreavuresLevel
	// is not in your level pack (level pack is for UI/level select)
	// or you don't feel like setting up a level pack (maybe you
	// just want to use the helper functions below), set LevelToLoad
	// directly to the CreavuresLevel object you want to load.
	public static CreavuresLevel LevelToLoad = null;
	/// <summary>
	/// Matched against CreavuresLevel.sceneName by ResolveLevelFromName; only used when LevelToLoad
	/// is null.
	/// </summary>
	public static string LevelString;
	
	// For when this level is loaded additively
	private static bool LoadedAdditively;
	
	public GameObject Bitey, Pokey, Rolly, Glidey, Zappy;
    public UIWidget ProgressBar;
    public UIRoot theRoot;
	
	public CreavuresLevel[] AllTheLevels;
	
	private AsyncOperation loadingOperation;
	
	private float fLoadTime;
	/// <summary>
	/// Seconds the loading screen is held before the async load starts.
	/// </summary>
	private float fLoadDelayTime;

	public GameObject BiteyImage, PokeyImage, RollyImage, GlideyImage, ZappyImage;
	
	public UILabel WorldText;
	public UILabel LevelText;
	
	// Use this for initialization
	void Start () {
		// First, disable all the object animators till we
		// figure out which one we need.
        Bitey.SetActiveRecursively(false);
        Pokey.SetActiveRecursively(false);
        Rolly.SetActiveRecursively(false);
        Glidey.SetActiveRecursively(false);
        Zappy.SetActiveRecursively(false);

		BiteyImage.SetActiveRecursively(false);
		PokeyImage.SetActiveRecursively(false);
		RollyImage.SetActiveRecursively(false);
		GlideyImage.SetActiveRecursively(false);
		ZappyImage.SetActiveRecursively(false);

		// Look for the level to load
		if(LevelToLoad == null)
		{
			// Didn't have any static level object passed in, so
			// try to find one from our Levels database
			LevelToLoad = ResolveLevelFromName(LevelString);
		}

		// If we still couldn't find the CreavuresLevel to load, error out.
		if(LevelToLoad == null)
		{
			// When neither a level object nor a resolvable name is present, Start returns early
			// and Update skips all work because LevelToLoad stays null.
			if(LevelString != null)
				Debug.LogError("Unable to load level with name: " + LevelString);
			else
				Debug.LogError("No level object or name provided to load!");
			
			// If we were loading additively, then we just remove ourselves.
			// If we weren't, well, then we're kinda hosed.
			if(LoadedAdditively)
				RemoveAdditivelyLoadedLevel();
			
			return;
		}
		
		// Now that we've loaded the CreavuresLevel object we'll need,
		// activate the proper Object
		switch(LevelToLoad.loadingMenuCreavure)
		{
			case Creavure.Bitey:
				Bitey.SetActiveRecursively(true);
				BiteyImage.SetActiveRecursively(true);
				break;
			case Creavure.Pokey:
				Pokey.SetActiveRecursively(true);
				PokeyImage.SetActiveRecursively(true);
				break;
			case Creavure.Rolly:
				Rolly.SetActiveRecursively(true);
				RollyImage.SetActiveRecursively(true);
				break;
			case Creavure.Glidey:
				Glidey.SetActiveRecursively(true);
				GlideyImage.SetActiveRecursively(true);
				break;
			case Creavure.Zappy:
				Zappy.SetActiveRecursively(true);
				ZappyImage.SetActiveRecursively(true);
				break;
		}
		
		// Set the world/level text
		WorldText.Text = LevelToLoad.LoadingWorldText;
		LevelText.Text = LevelToLoad.LoadingLevelText;

        // The three-second hold is counted down in Update; the scene load begins only when it runs
        // out.
        fLoadDelayTime = 3.0f;
        Screen.showCursor = false;
	}
	
	// Update is called once per frame
	void Update () {

		// If we don't have a CreavuresLevel to load, we should
		// just try and ignore the fact that we're loading the
		// menu. Can happen due to startup.
		if(LevelToLoad == null)
			return;
		
        if ( fLoadDelayTime > 0 ) {
            fLoadDelayTime -= Time.deltaTime;
            // The load is only started on the frame the countdown crosses below zero; an exact
            // landing on 0 would never start it.
            if ( fLoadDelayTime < 0 ) {
                fLoadDelayTime = 0;
                this.loadingOperation = Application.LoadLevelAsync(LevelToLoad.sceneName);
            }
        }
		// Oh my, another imperfect estimation of time... (gosh)
        fLoadTime = MathLib.Clamp ( fLoadTime + Time.deltaTime, 0, LevelToLoad.EstimatedLoadTime + fLoadDelayTime );
        Vector2 val = ProgressBar.myTransform.localScale;
        // Scale runs from 1 up to 1 + Screen.width. For example, at 1024 pixels wide and halfway
        // through, x is 1 + 512 = 513.
        val.x = 1f + Screen.width * ( fLoadTime / (LevelToLoad.EstimatedLoadTime + fLoadDelayTime) );
        ProgressBar.myTransform.localScale = val;
		
		CheckScreenOrientation();
	}
	
	// Load a level via the loading menu.
    public static void TransitionToLoadMenu(string levelName) {
		
		// Both transition helpers reset LevelToLoad so that the name passed in is what gets
		// resolved.
		LoadedAdditively = false;
		LevelToLoad = null;
		LevelString = levelName;
		
		Application.LoadLevel(LOAD_MENU_NAME);
	}
	
	// Load a level via the loading menu (additively)
    public static void TransitionToLoadMenuAdditive(string levelName) {
		
		LoadedAdditively = true;
		LevelToLoad = null;
		LevelString = levelName;
		
		Application.LoadLevelAdditive(LOAD_MENU_NAME);
	}
	
	/// <summary>
	/// Does a linear search and returns the first level whose sceneName matches exactly; a null or
	/// unmatched name gives null.
	/// </summary>
	private CreavuresLevel ResolveLevelFromName(string levelName)
	{
		foreach(CreavuresLevel postCurCheck in AllTheLevels)
		{
			if(postCurCheck.sceneName == levelName)
			{
				return postCurCheck;
			}
		}
		
		return null;
	}
	
	private void RemoveAdditivelyLoadedLevel()
	{
		Destroy(this.gameObject);
	}
	
	private void CheckScreenOrientation()
	{
	}
}
