/*
 * Main menu for a player with no save. New Game and Options each record this object as the
 * target's static s_BackMenu, hide this menu and show the target. They then broadcast
 * OnLayoutChanged so the target lays itself out against theRoot. Quit exits the application.
 */
using UnityEngine;

public class NewGameMenu : MonoBehaviour {
    public UIWidget newGameButton;
    public UIWidget optionsButton;
    public UIWidget quitButton;
    public GameObject difficultyMenu;
    public GameObject optionsMenu;
    public UIRoot theRoot;
	// Use this for initialization
	void Start () {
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
            // Recorded before switching so that the difficulty menu's back button can reactivate
            // this menu.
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
        if (quitButton == btn) {
            Application.Quit();
        }
    }
}
