/*
 * Main menu for a player who has a save. New Game and Options hand control to their menus just as
 * NewGameMenu does, setting s_BackMenu first. Resume loads the last level through the loading
 * scene. Chapter opens the chapter menu without hiding this one, and Quit exits.
 */
using UnityEngine;

public class ResumeNewGameMenu : MonoBehaviour {
    public UIWidget newGameButton;
    public UIWidget optionsButton;
    public UIWidget resumeButton;
    public UIWidget chapterButton;
    public UIWidget quitButton;
    public GameObject difficultyMenu;
    public GameObject optionsMenu;
    public GameObject chapterMenu;
    public UIRoot theRoot;

	void Start() {
	}

	void Awake () {
	}

	// Update is called once per frame
	void Update () {
	}

    void OnMouseButtonDownChild(UIWidget btn) {
	}
    void OnMouseButtonChild(UIWidget btn) {
	}
    void OnMouseButtonUpChild(UIWidget btn) {
        if (newGameButton == btn) {
            DifficultyMenu.s_BackMenu = gameObject;
            gameObject.SetActiveRecursively(false);
            difficultyMenu.gameObject.SetActiveRecursively(true);
            difficultyMenu.BroadcastMessage("OnLayoutChanged", theRoot);
            return;
        }
        if (optionsButton == btn) {
            OptionsMenu.s_BackMenu = gameObject;
            gameObject.SetActiveRecursively(false);
            optionsMenu.gameObject.SetActiveRecursively(true);
            optionsMenu.BroadcastMessage("OnLayoutChanged", theRoot);
            return;
        }

        if ( resumeButton == btn) {
            gameObject.SetActiveRecursively(false);

            // LevelToLoad is cleared so LoadingMenu resolves PrefsDB.LastLevel by scene name.
            // GameResumed is set before the scene change, so it is already in place when the next
            // scene starts.
            LoadingMenu.LevelToLoad = null;
            LoadingMenu.LevelString = PrefsDB.LastLevel;

            LevelManager.GameResumed = true;
            Application.LoadLevel(LoadingMenu.LOAD_MENU_NAME);
            return;
        }
        if (chapterButton == btn) {
            // This menu stays active underneath, unlike the other buttons, which hide it first.
            chapterMenu.gameObject.SetActiveRecursively(true);
            chapterMenu.BroadcastMessage("OnLayoutChanged", theRoot);
            return;
        }
        if (quitButton == btn) {
            Application.Quit();
        }
    }
}
