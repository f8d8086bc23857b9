/*
 * Slides a mission detail panel in from the left, then fills it with one mission's title,
 * description, up to three goals and its icon. Showing it through IsShow hides the surrounding
 * nest menus, freezes the player, clears the mission list and asks MissionSystem for missions.
 * Update then moves the panel a step each frame until it reaches its resting x. When the slide
 * ends, ShowMissionDetails waits for isGetMissionDone to turn true before it loads the icon and
 * writes the text, so MissionId is read only at that point. Hiding restores the other menus unless
 * MoreMissionMenu is open.
 */
using System.Collections;
using UnityEngine;

public class DetailedMissionMenu : MonoBehaviour
{
	private const string missionIdTextDefault = "Mission:";
    //------------------------------
    private bool isShow = false;
    private float timer = 0f;
    private bool needUpdate = false;
    /// <summary>
    /// Reset to false on each show; ShowMissionDetails polls it and goes no further until code
    /// elsewhere sets it true.
    /// </summary>
    public bool isGetMissionDone = false;
    public bool IsShow
    {
        get { return isShow; }
        set
        {
            isShow = value;
            this.timer = 0f;
            this.needUpdate = true;
			if(isShow)
			{
				NestMenu.Instance.cursorMode = NestMenu.CursorMode.SELECT;
				MouseCursorMode.IsShow = false;
				NeighborsMenu.IsShow = false;
				NestMissionMenu.Instance.IsShow = false;
				NestMenu.Instance.nestControl.SetPlayerActive(false);
				MoreMissionLeftArrow.Instance.IsEnable = false;
                MoreMissionRightArrow.Instance.IsEnable = false;
				// Cleared before the request below is sent, so a true value left from an earlier
				// show is not taken as the answer to this one.
				this.isGetMissionDone = false;
				NestMissionMenu.Instance.ClearAllMissions();
				MuseSingleton<MissionSystem>.Instance.GetMissions();
                NestMenu.Instance.inventoryUI.EnableUI = false;
			}
			else
			{
				// The other menus come back only when MoreMissionMenu is not open; the arrows and
				// goal icons are handled either way.
				if(MoreMissionMenu.Instance.IsShow == false)
				{				
					MouseCursorMode.IsShow = true;
					NeighborsMenu.IsShow = true;
					NestMissionMenu.Instance.IsShow = true;
					NestMenu.Instance.nestControl.SetPlayerActive(true);
                    NestMenu.Instance.inventoryUI.EnableUI = true;
				}
				MoreMissionLeftArrow.Instance.IsEnable = true;
                MoreMissionRightArrow.Instance.IsEnable = true;
				foreach(GoalIcon goalIcon in this.goalIcons)
				{
					goalIcon.IsShow = false;
				}
			}
			MuseLog.Log("[Info] DetailedMissionMenu isShow called");
        }
    }
	public int MissionId { get; set; }

    //------------------------------
	
	public float speed = 150f;
    /// <summary>
    /// Panel margins as fractions of the screen size; the width is Screen.width * (1 -
    /// leftEdgeRatio - rightEdgeRatio), e.g. 1008 - 108 - 96 = 804 pixels on a 1008-wide screen.
    /// </summary>
    public float upperEdgeRatio = 0.072916664f;
    public float bottomEdgeRatio = 66f / 990f;
    public float leftEdgeRatio = 108f / 1008f;
    public float rightEdgeRatio = 96f / 1008f;
	public float titleTop = 60f;
	public float goalsTop = 100f;
	public HintLabel[] goalTexts;
	public GoalIcon[] goalIcons;
	public int goalsVerEdge = 50;
	public int descriptionLeftEdge = -100;
	public float descriptionTopEdge = 50f;
	public int goalsIconLeftEdge = 20;
	public int goalsIconTopOffset = 11;
	public int goalsTextTopOffset = -8;
    public GUITexture titleTexture;
    public int titleBarShrink = 1;
    public int menuTitleHeight = 27;
	public GUITexture titleSeperator;
	public int titleSepLeftEdge = 30;
	public HintLabel titleText;
	public HintLabel descriptionText;
    public GUIText missionNameText;
    public GUITexture missionIcon;
	private GameObject iconPrefab;
	public GUITexture okBtnTexture;
	public HintLabel okBtnText;
	private static DetailedMissionMenu instance = null;

	/// <summary>
	/// Searches the objects tagged Nest on first use; if none carries the component the result is
	/// null and the search runs again on the next access.
	/// </summary>
	public static DetailedMissionMenu Instance
	{
	    get 
		{ 
			if (instance == null)
			{
				GameObject[] tagObjects = GameObject.FindGameObjectsWithTag ("Nest");
				foreach (GameObject obj in tagObjects) 
				{
					instance = obj.GetComponent<DetailedMissionMenu>();
					if(instance != null)
						return instance;
				}
			}
			return instance; 
		}
	}

    // Use this for initialization
    void Start()
    {
		// These checks only log; the component keeps running with whatever reference is missing.
		// ShowDetailText fills at most three goal rows, hence the minimum of three.
		if(this.goalTexts.Length < 3)
		{
			MuseLog.LogError("[Error] The number of goal text is not enough, please check it.");
		}
		
		if(this.titleTexture == null)
		{
			MuseLog.LogError("[Error] The title texture is null, please check it.");
		}
		
		if(this.titleText == null)
		{
			MuseLog.LogError("[Error] The title text is null, please check it.");
		}
		
		if(this.descriptionText == null)
		{
			MuseLog.LogError("[Error] The description text is null, please check it.");
		}
		
		if(this.missionNameText == null)
		{
			MuseLog.LogError("[Error] The mission name text is null, please check it.");
		}
		
		if(this.missionIcon == null)
		{
			MuseLog.LogError("[Error] The mission icon texture is null, please check it.");
		}
	
		if(this.titleSeperator == null)
		{
			MuseLog.LogError("[Error] The title Seperator Texture is null, please check it.");
		}
		
		if(this.okBtnTexture == null)
		{
			MuseLog.LogError("[Error] The Ok button Texture is null, please check it.");
		}
		
		if(this.okBtnText == null)
		{
			MuseLog.LogError("[Error] The Ok button Text is null, please check it.");
		}
    }
	
	    // Update is called once per frame
    void Update()
    {
        // needUpdate is cleared only when the slide-in finishes; while hidden it stays true, so
        // the off-screen placement and HideDetailText repeat every frame.
        if (this.needUpdate == true)
        {
            if (isShow == true)
            {
                // The panel starts one screen width to the left and moves speed pixels per second:
                // on a 1008-wide screen with speed 150, left starts at -1008 and reaches 108 after
                // about 7.44 s of timer.
                int left = -Screen.width + (int)(this.timer * speed);
                int newLeft = (int)(Screen.width * leftEdgeRatio);
                // On arrival the position is clamped and the one-time work runs: the detail
                // coroutine starts and the close button, mission icon and OK button are placed.
                if (left >= newLeft)
                {
                    left = newLeft;
                    needUpdate = false;
					
					StartCoroutine(ShowMissionDetails());
					MoreMissionCloseBtn.Instance.IsShow = true;
				
					// Uses MoreMissionMenu's layout for order 0 and column 0 at the full 121-pixel
					// size, the slot the first mission button takes.
					float missionIconLeft = 
						MoreMissionMenu.Instance.leftEdgeRatio * Screen.width + MoreMissionMenu.Instance.btnLeftEdge;
            		float missionIconTop = 
						Screen.height * (1 - MoreMissionMenu.Instance.upperEdgeRatio) - 
						MoreMissionMenu.Instance.menuTitleHeight - 
						MoreMissionMenu.Instance.menuTopEdge - 
						MoreMissionMenu.Instance.btnVerEdge;
					missionIcon.guiTexture.pixelInset = new Rect(missionIconLeft, missionIconTop, 121, 121);
                    // The 168-wide button starts 83 pixels left of centre; its label sits at the
                    // centre, 20 pixels up, half the button's 40-pixel height.
                    okBtnTexture.guiTexture.pixelInset = new Rect((Screen.width/2 - 83), Screen.height * 0.1f, 168, 40);
                    okBtnText.SetPosition(new Vector2(Screen.width/2, Screen.height * 0.1f + 20));
                    okBtnText.guiText.text = "okay!";
					needUpdate = false;
                }
                else this.timer += Time.deltaTime;

                gameObject.guiTexture.pixelInset = new Rect(
                    left,
                    Screen.height * upperEdgeRatio,
                    Screen.width * (1 - leftEdgeRatio - rightEdgeRatio),
                    Screen.height * (1 - upperEdgeRatio - bottomEdgeRatio));
				
                // The title bar sits against the panel's far y edge (y + height -
                // menuTitleHeight), inset by titleBarShrink on each side.
                titleTexture.pixelInset = new Rect(
                        left + titleBarShrink,
                        Screen.height * upperEdgeRatio + Screen.height * (1 - upperEdgeRatio - bottomEdgeRatio) - menuTitleHeight - titleBarShrink,
                        Screen.width * (1 - leftEdgeRatio - rightEdgeRatio) - titleBarShrink*2,
                        menuTitleHeight);
				
				// Recomputed from the title bar width set just above, so the inspector value is
				// overwritten each frame and the separator keeps the same distance from the bar's
				// right end at any screen width.
				this.titleSepLeftEdge = (int)this.titleTexture.pixelInset.width - 30;
				titleSeperator.pixelInset = new Rect(
                        left + titleSepLeftEdge,
                        Screen.height * upperEdgeRatio + Screen.height * (1 - upperEdgeRatio - bottomEdgeRatio) - menuTitleHeight - titleBarShrink,
                        2,
                        26);
					
            }
            else
            {
                // Hiding moves every piece to -1000,-1000 with zero size instead of disabling it.
                gameObject.guiTexture.pixelInset = new Rect(
                    -1000,
                    -1000,
                    0,
                    0);
			  	
                titleTexture.pixelInset = new Rect(
                        -1000,
                        -1000,
                        0,
                        0);
				
				missionIcon.guiTexture.pixelInset = new Rect(-1000, -1000, 0, 0);
				titleSeperator.pixelInset = new Rect(-1000, -1000, 0, 0);
                okBtnTexture.guiTexture.pixelInset = new Rect(-1000, -1000, 0, 0);
                okBtnText.guiText.text = string.Empty;
				HideDetailText();
            }
        }
        else
        {
        }
    }
	
	private IEnumerator ShowMissionDetails()
	{	
		// Polls every 0.2 s until the mission data is marked as received; the icon is located or
		// instantiated only then. If the flag is never set, the coroutine keeps running and the
		// icon and text never appear.
		while(isGetMissionDone == false)
			yield return new WaitForSeconds (0.2f);
		DownloadIcon(this.MissionId);
		// When the icon object or its texture is not there yet, missionIcon keeps the texture it
		// had before.
		if(iconPrefab != null && iconPrefab.guiTexture.texture != null)
		{
			missionIcon.guiTexture.texture = iconPrefab.guiTexture.texture;
		}
		ShowDetailText();
	}
	
	
	private void ShowDetailText()
	{
		// The mission is looked up by MissionId only now, after the data request has been flagged
		// done.
		Mission mission = NestMissionMenu.Instance.AllMissions[this.MissionId];
		
		this.titleText.SetText(mission.nameText);
		
		// An empty name falls back to the default label plus the id, e.g. "Mission:12".
		if(this.titleText.GetText() == string.Empty || this.titleText.GetText() == string.Empty)
		{
			this.titleText.SetText(missionIdTextDefault + mission.missionId);
		}
		this.titleText.SetPosition(new Vector2(Screen.width / 2f, Screen.height * (1 - upperEdgeRatio) - 14f));
		
		this.descriptionText.SetText(mission.descriptionText);
		if(this.descriptionText.GetText() == string.Empty || this.descriptionText.GetText() == string.Empty)
		{
			this.descriptionText.SetText("No description of mission: " + mission.missionId);
		}
		
		this.descriptionText.SetPosition(
			new Vector2(Screen.width / 2f + descriptionLeftEdge, (Screen.height - titleTop - descriptionTopEdge))
		);
		int i = 0;
		foreach(MissionGoal goal in mission.goals)
		{
			this.goalTexts[i].SetText((i + 1).ToString() + ". " + goal.nameText + "    " + goal.achieved.ToString() + " / " + goal.quantity.ToString() );
			// A goal without a name is shown by action type and item type id, e.g. "Action:X  Item
			// Type:7      2 / 5"; a named one as "name     2/5".
			if(goal.nameText == string.Empty || goal.nameText == string.Empty || goal.nameText == null)
			{
				this.goalTexts[i].SetText("Action:" + goal.actionType + "  Item Type:" + 
					goal.itemTypeId.ToString() + "      " + goal.achieved.ToString() + " / " + 
					goal.quantity.ToString() );
			}
			else
			{
				this.goalTexts[i].SetText(goal.nameText + "     " + 
					goal.achieved.ToString() + "/" + 
					goal.quantity.ToString() );
			}
			
			// A goal counts as done once achieved reaches quantity: 5 of 5 gives a check mark, 2
			// of 5 a rank number. The rank is written only for unfinished goals, since GoalIcon
			// draws it only then.
			this.goalIcons[i].completed = (goal.achieved >= goal.quantity);
			
			if(this.goalIcons[i].completed == false)
			{
				this.goalIcons[i].rankText = (i + 1).ToString();
			}
			
			// Rows step down by goalsVerEdge plus the font size; with the defaults and a 20-point
			// font, row 0 sits at Screen.height - 202 and row 1 at Screen.height - 272.
			this.goalTexts[i].SetPosition(
				new Vector2(Screen.width / 2f + descriptionLeftEdge , 
					Screen.height - titleTop - 
					descriptionTopEdge - goalsTop - goalsTextTopOffset -
					(goalsVerEdge + this.goalTexts[i].guiText.fontSize) * i
					)
			);
			
			this.goalIcons[i].textPosition = new Vector2(
				MoreMissionMenu.Instance.leftEdgeRatio * Screen.width +
				MoreMissionMenu.Instance.btnLeftEdge + MoreMissionMenu.Instance.btnTextLeftEdge + goalsIconLeftEdge,
				Screen.height - titleTop - 
					descriptionTopEdge - goalsTop - goalsTextTopOffset -
					(goalsVerEdge + this.goalTexts[i].guiText.fontSize) * i	
			);
			
			// Icons use a fixed step of 41 plus the font size and their own offset, so with a
			// 20-point font row 0 is at Screen.height - 221 and row 1 at Screen.height - 282.
			this.goalIcons[i].iconPosition = new Vector2(
				MoreMissionMenu.Instance.leftEdgeRatio * Screen.width +
				MoreMissionMenu.Instance.btnLeftEdge + MoreMissionMenu.Instance.btnTextLeftEdge + goalsIconLeftEdge,
				Screen.height - titleTop - 
					descriptionTopEdge - goalsTop - goalsIconTopOffset -
					(41/*HardCoded*/ + this.goalTexts[i].guiText.fontSize) * i	
			);
			
			++i;
			// At most three goals are laid out, matching the three goal rows Start checks for.
			if(i > 2)
				break;
		}
		
		i = 0;
		// Icons are switched on in array order and the count is checked after each, so with two
		// goals icons 0 and 1 are shown.
		foreach(GoalIcon goalIcon in this.goalIcons)
		{
			goalIcon.IsShow = true;
			++i;
			if(i >= mission.goals.Count)
				break;
		}
	}
	
	
	/// <summary>
	/// Clears the texts only; goal icons are hidden by the IsShow setter.
	/// </summary>
	private void HideDetailText()
	{
		this.titleText.SetText(string.Empty);
		this.descriptionText.SetText(string.Empty);
		foreach(HintLabel goalText in this.goalTexts)
		{
			goalText.SetText(string.Empty);
		}
	}
	
	/// <summary>
	/// Reuses an object already named after the icon; otherwise asks PrefabInstantiater for one
	/// with that name at the origin and shrinks its inset to zero size, since only its texture is
	/// copied to missionIcon.
	/// </summary>
	private void DownloadIcon(string iconName)
	{
		GameObject obj = GameObject.Find(iconName);
		if(obj == null)
		{
			MuseLog.Log("[Info] Unable to find the icon: " + iconName + ", try to download it.");
			PrefabInstantiater instantiater = new PrefabInstantiater();
			object[] parameters = new object[]{iconName, new Vector3(0f, 0f, 0f), iconName};
			
			object resultObject = instantiater.InstantiateItem("NonNestItemCreation", parameters);	
			this.iconPrefab = resultObject as GameObject;
			iconPrefab.guiTexture.pixelInset = new Rect(100, 100, 0, 0);
		}
		else
		{
			this.iconPrefab = obj;
		}
	}
	
	/// <summary>
	/// Does nothing when GetMissionById finds no mission, leaving iconPrefab as it was.
	/// </summary>
	public void DownloadIcon(int mid)
	{
		Mission mission = NestMissionMenu.Instance.GetMissionById(mid);
		if(mission != null)
		{
			this.DownloadIcon(mission.icon);
		}
	}
	
}
