/*
 * Difficulty picker. Releasing a difficulty button stores that difficulty in PrefsDB and loads the
 * loading scene with FirstLevel as its target. The back button hides this menu and reactivates the
 * static s_BackMenu, which other code must assign first.
 */
using UnityEngine;

public class DifficultyMenu : MonoBehaviour {
	public UIWidget easyButton;
	public UIWidget normalButton;
	public UIWidget hardButton;
	
	public UIWidget		backButton;
	public static GameObject		s_BackMenu;
	
	public UIRoot		theRoot;
	
	public CreavuresLevel	FirstLevel;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void Awake()
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	private void OnMouseButtonDownChild( UIWidget btn )
	{
	}
	
	private void OnMouseButtonChild( UIWidget btn )
	{
	}
	
	private void OnMouseButtonUpChild( UIWidget btn )
	{
		if (backButton == btn)
		{
			gameObject.SetActiveRecursively(false);
			s_BackMenu.gameObject.SetActiveRecursively(true);
			s_BackMenu.BroadcastMessage("OnLayoutChanged", theRoot);
			return;
		}
		
		if (easyButton == btn)
		{
			PrefsDB.GameDifficulty = Difficulty.Easy;
		}
		else if (normalButton == btn)
		{
			PrefsDB.GameDifficulty = Difficulty.Medium;
		}
		else if (hardButton == btn)
		{
			PrefsDB.GameDifficulty = Difficulty.Hard;
		}
		
		// Any release that is not the back button reaches here, even if it matches no difficulty
		// button. In that case the stored difficulty stays unchanged.
		gameObject.SetActiveRecursively(false);
		LoadingMenu.LevelToLoad = FirstLevel; 
		Application.LoadLevel(LoadingMenu.LOAD_MENU_NAME);
	}
}
