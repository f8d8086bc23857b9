/*
 * Shows the chapter screen for the world in the static s_iWorldNumber, which is one-based.
 * OnEnable dims the background and picks the chapter material. It also sets each level's lock icon
 * from PrefsDB and fills the essence and mote progress bars. A release on an unlocked level button
 * builds a scene name and hands it to LoadingMenu through its static fields. Then this menu is
 * deactivated and the loading scene is loaded.
 */
using UnityEngine;

[System.Serializable]
public class LevelSelectMenu : MonoBehaviour {
    [System.Serializable]
    public class CreavuresWorld {
        /// <summary>
        /// True as soon as any one of this world's levels is unlocked in PrefsDB. An empty Levels
        /// array gives false.
        /// </summary>
        public bool Unlocked {
            get {
                bool result = false;
                for (int i = 0; i < Levels.Length; i++) {
                    if (PrefsDB.GetLevelUnlocked(Levels[i])) {
                        result = true;
                        break;
                    }
                }
                return result;
            }
        }
        public CreavuresLevel[] Levels;
    }
	public LevelSelectMenu.CreavuresWorld[] TheWorlds;
    public GameObject backMenu;
    public UIWidget backButton;
    public UIWidget level1Button;
    public UIWidget level2Button;
    public UIWidget level3Button;
    public UIWidget bossButton;
    public UIWidget chapterDisplay;
    public UIRoot theRoot;
    public Material[] chapterMaterials;

    /// <summary>
    /// One-based world number, set from outside before the menu is enabled. Every array lookup here
    /// subtracts 1, so world 1 reads TheWorlds[0] and chapterMaterials[0].
    /// </summary>
    public static int s_iWorldNumber;

    public UIWidget[] EssenceProgressBars;
    public UILabel[] EssenceProgressTexts;

    public UIWidget[] MoteProgressBars;
    public UILabel[] MoteProgressTexts;

    public UIWidget level1Lock;
    public UIWidget level2Lock;
    public UIWidget level3Lock;
    public UIWidget bossLock;
	// Use this for initialization
	void Start () {
	}

	void Awake () {
	}

    void OnEnable() {
        BlankForeground.SetAlpha(0.75f);
        chapterDisplay.renderer.material = chapterMaterials[s_iWorldNumber - 1];
        // Only worlds 2 and 5 have a boss button. For them, the boss entry is Levels[3], after the
        // three regular levels.
        if (s_iWorldNumber != 2 && s_iWorldNumber != 5) {
            bossButton.gameObject.SetActiveRecursively(false);
        } else {
            bossLock.gameObject.active = !PrefsDB.GetLevelUnlocked(TheWorlds[s_iWorldNumber-1].Levels[3]);
        }
        // The lock icons double as the unlocked flags that OnMouseButtonUpChild checks, so
        // they must be set before any click is handled.
        level1Lock.gameObject.active = !PrefsDB.GetLevelUnlocked(TheWorlds[s_iWorldNumber - 1].Levels[0]);
        level2Lock.gameObject.active = !PrefsDB.GetLevelUnlocked(TheWorlds[s_iWorldNumber - 1].Levels[1]);
        level3Lock.gameObject.active = !PrefsDB.GetLevelUnlocked(TheWorlds[s_iWorldNumber - 1].Levels[2]);

        SetProgressValues();
    }

	// Update is called once per frame
	void Update () {
	}

    void OnMouseButtonDownChild(UIWidget btn) {
	}
    void OnMouseButtonChild(UIWidget btn) {
	}
    void OnMouseButtonUpChild(UIWidget btn) {
        if (backButton == btn) {
            // Back removes the dimming that OnEnable applied and hides this menu and the
            // foreground.
            BlankForeground.SetAlpha(0.0f);
            gameObject.SetActiveRecursively(false);
            BlankForeground.SetActive(false);
            return;
        }

        // A click on a locked level does nothing, because its lock icon is still active. The scene
        // name pads the world number to two digits: world 3 gives "w03lvl01", world 12 gives
        // "w12lvl01".
        if (level1Button == btn && !level1Lock.active) {
            string str = "w";
            if (s_iWorldNumber < 10)
                str += "0";
            str += s_iWorldNumber;
            str += "lvl01";
            // LevelToLoad is cleared so that LoadingMenu.Start looks up LevelString by sceneName
            // in its AllTheLevels list.
            LoadingMenu.LevelToLoad = null;
            LoadingMenu.LevelString = str;
            gameObject.SetActiveRecursively(false);
            Application.LoadLevel(LoadingMenu.LOAD_MENU_NAME);
            return;
        }
        if (level2Button == btn && !level2Lock.active) {
            string str = "w";
            if (s_iWorldNumber < 10)
                str += "0";
            str += s_iWorldNumber;
            str += "lvl02";
            LoadingMenu.LevelToLoad = null;
            LoadingMenu.LevelString = str;
            gameObject.SetActiveRecursively(false);
            Application.LoadLevel(LoadingMenu.LOAD_MENU_NAME);
            return;
        }
        if (level3Button == btn && !level3Lock.active) {
            string str = "w";
            if (s_iWorldNumber < 10)
                str += "0";
            str += s_iWorldNumber;
            str += "lvl03";
            LoadingMenu.LevelToLoad = null;
            LoadingMenu.LevelString = str;
            gameObject.SetActiveRecursively(false);
            Application.LoadLevel(LoadingMenu.LOAD_MENU_NAME);
            return;
        }

        // Boss scene names are chosen by world rather than built from the number. Worlds other
        // than 2 and 5 match neither branch.
        if (bossButton == btn && !bossLock.active){
            if (s_iWorldNumber == 2){
                string str = "boss01_intro";
                LoadingMenu.LevelToLoad = null;
                LoadingMenu.LevelString = str;
                gameObject.SetActiveRecursively(false);
                Application.LoadLevel(LoadingMenu.LOAD_MENU_NAME);
            } else if (s_iWorldNumber == 5) {
                string str = "boss02b_01";
                LoadingMenu.LevelToLoad = null;
                LoadingMenu.LevelString = str;
                gameObject.SetActiveRecursively(false);
                Application.LoadLevel(LoadingMenu.LOAD_MENU_NAME);
            }
        }
    }

    void SetProgressValues() {
        // Loops over every level of the world, boss entry included. The four progress arrays
        // therefore need at least as many entries as Levels.
        for (int i = 0; i < TheWorlds[s_iWorldNumber - 1].Levels.Length; i++) {
            // Counts are read for the current PrefsDB.GameDifficulty, so the bars show progress on
            // that difficulty only.
            int essence = PrefsDB.GetCollectedLevelEssences(PrefsDB.GameDifficulty, TheWorlds[s_iWorldNumber-1].Levels[i]);
            int mote = PrefsDB.GetCollectedLevelMotes(PrefsDB.GameDifficulty, TheWorlds[s_iWorldNumber - 1].Levels[i]);
            int totalessence = TheWorlds[s_iWorldNumber - 1].Levels[i].TotalEssenceCount;
            int totalmote = TheWorlds[s_iWorldNumber - 1].Levels[i].TotalMoteCount;

            // The bar's x scale is the collected fraction. For example, 3 of 12 essences gives
            // 0.25 and the text "3 of 12".
            float percent = (float)essence / (float)totalessence;
            Vector2 sizeval = EssenceProgressBars[i].Scale;
            sizeval.x = percent;
            EssenceProgressBars[i].Scale = sizeval;
            string sName  = essence.ToString();
            sName += " of ";
            sName += totalessence.ToString();
            EssenceProgressTexts[i].Text = sName;

            percent = (float)mote / (float)totalmote;
            sizeval = MoteProgressBars[i].Scale;
            sizeval.x = percent;
            MoteProgressBars[i].Scale = sizeval;
            sName = mote.ToString();
            sName += " of ";
            sName += totalmote.ToString();
            MoteProgressTexts[i].Text = sName;
        }
        // Sent after the scales and texts change so child widgets recompute their layout against
        // theRoot.
        base.BroadcastMessage("OnLayoutChanged", theRoot);
    }
}
