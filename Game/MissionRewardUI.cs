/*
 * Shows the rewards of finished missions one mission at a time from RewardQueue. Setting IsShow
 * true freezes the player and hides the nest menus; Update then slides the panel in from the left.
 * On arrival it shows the close button, sets the title, dequeues one mission and fills up to four
 * MissionRewardItem rows from its rewards. Each row positions itself from GetRewardUiRect, the
 * panel's pixelInset, and hiding clears the rows and restores the other menus.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class MissionRewardUI : MonoBehaviour {
	private static MissionRewardUI instance = null;
    //-----------------------
    private bool needUpdate = false;
    private bool isShow = false;
    private float timer = 0f;
    public float speed = 500f;
	
	/// <summary>
	/// Missions waiting for their reward screen; each completed slide-in consumes one.
	/// </summary>
	public Queue<Mission> RewardQueue = new Queue<Mission>();
	public MissionRewardItem[] AllRewardItems;
	private string rewardTitleStrDefault = "Rewards";
	
    public float upperEdgeRatio = 0.072916664f;
    public float bottomEdgeRatio = 66f / 990f;
    public float leftEdgeRatio = 108f / 1008f;
    public float rightEdgeRatio = 96f / 1008f;
    public GUITexture titleTexture;
    public int titleBarShrink = 1;
    public int menuTitleHeight = 27;
	public GUITexture titleSeperator;
	public int titleSepLeftEdge = 30;
	public HintLabel titleText;
	public int titleTextTopOffset = 6;
	
	public Texture2D noImgRewardItem;

	private bool isOk = false;
	
	public static MissionRewardUI Instance
	{
	    get 
		{ 
			if (instance == null)
			{
				GameObject[] tagObjects = GameObject.FindGameObjectsWithTag ("Nest");
				foreach (GameObject obj in tagObjects) 
				{
					instance = obj.GetComponent<MissionRewardUI>();
					if(instance != null)
						return instance;
				}
			}
			return instance; 
		}
	}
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
				MouseCursorMode.HideMenu();
				NestMenu.Instance.nestControl.SetPlayerActive(false);
				NeighborsMenu.IsShow = false;
				NestMissionMenu.Instance.IsShow = false;
                NestMenu.Instance.inventoryUI.EnableUI = false;
			}
			else
			{
				SetAllItemShow(value);
				RewardUiCloseBtn.Instance.IsShow = false;
				MouseCursorMode.ShowMenu();
				NestMenu.Instance.nestControl.SetPlayerActive(true);
				NeighborsMenu.IsShow = true;
				NestMissionMenu.Instance.IsShow = true;
                NestMenu.Instance.inventoryUI.EnableUI = true;
			}
        }
    }

    // Use this for initialization
    void Start()
    {
		// If the title texture or the three required rows are missing, Update never runs its
		// layout.
		isOk = CheckElement();
    }

    // Update is called once per frame
    void Update()
    {
        if (this.needUpdate && isOk)
        {
            // With the panel shown but the queue empty, the hide branch runs and the timer stays
            // at zero, so once a mission is queued the slide starts again from one screen width to
            // the left.
            if (isShow && RewardQueue.Count > 0)
            {
                // With speed 500 on a 1008-wide screen, left moves from -1008 to 108 in about 2.23
                // s.
                int left = -Screen.width + (int)(this.timer * speed);
                int newLeft = (int)(Screen.width * leftEdgeRatio);
                if (left >= newLeft)
                {
                    left = newLeft;
                    needUpdate = false;
					
					RewardUiCloseBtn.Instance.IsShow = true;
					
					titleText.SetPosition(new Vector2(Screen.width / 2f, 
							Screen.height * (1 - upperEdgeRatio) - titleText.guiText.fontSize + 
							this.titleTextTopOffset));
					
					string resultTitle = string.Empty;
					// The title comes from the text lookup for ui_mission_reward_title, with
					// "Rewards" when the lookup fails.
					if(MuseSingleton<QuerySystem>.Instance.AllTextsProxy("ui_mission_reward_title", out resultTitle))
					{
						titleText.guiText.text = resultTitle;
					}
					else
					{
						titleText.guiText.text = rewardTitleStrDefault;
					}
					
					// Icon names from the previous mission are cleared first, so a reward without
					// an icon entry shows the no-image texture instead of an old icon.
					this.ClearIconNames();

					// All rows are hidden and reordered before the new rewards switch some back
					// on; rows past the reward count stay hidden.
					SetAllItemShow(false);
					Mission mission = RewardQueue.Dequeue();
					int i = 0;
					foreach(MissionReward reward in mission.rewards)
					{				
						JsonData data = MuseSingleton<QuerySystem>.Instance.
							GetItemDataFromId(reward.itemTypeId);
						
						string itemName = string.Empty;
						// A reward whose item data has no nameText still gets a row, e.g. "1.
						// Reward: 3  " with the name left empty.
						if(data.Contains("nameText"))
						{
							itemName = data["nameText"].ToString();
						}
												
						AllRewardItems[i].RewardItemText = (i+1).ToString() + ". Reward: " + reward.count + "  " +
							itemName;
						AllRewardItems[i].order = i;
                        AllRewardItems[i].IsShow = true;
						
						string iconName = string.Empty;
						if(data.Contains("icon") && data["icon"] != null)
						{
							iconName = data["icon"].ToString();
							AllRewardItems[i].iconName = iconName;
						}
						
						++i;
						// Stops after four rewards, or when AllRewardItems has no row left. CheckElement
						// only guarantees three rows, so a fourth reward needs a fourth row.
						if(i > 3 || i >= AllRewardItems.Length)
							break;
					}
                }
                else this.timer += Time.deltaTime;

                gameObject.guiTexture.pixelInset = new Rect(
                    left,
                    Screen.height * upperEdgeRatio,
                    Screen.width * (1 - leftEdgeRatio - rightEdgeRatio),
                    Screen.height * (1 - upperEdgeRatio - bottomEdgeRatio));

                titleTexture.pixelInset = new Rect(
                        left + titleBarShrink,
                        Screen.height * upperEdgeRatio + Screen.height * (1 - upperEdgeRatio - bottomEdgeRatio) - menuTitleHeight - titleBarShrink,
                        Screen.width * (1 - leftEdgeRatio - rightEdgeRatio) - titleBarShrink*2,
                        menuTitleHeight);
				
				// Same title-bar and separator layout as the detail panel, recomputed every frame
				// of the slide.
				this.titleSepLeftEdge = (int)this.titleTexture.pixelInset.width - 30;
				titleSeperator.pixelInset = new Rect(
                        left + titleSepLeftEdge,
                        Screen.height * upperEdgeRatio + Screen.height * (1 - upperEdgeRatio - bottomEdgeRatio) - menuTitleHeight - titleBarShrink,
                        2,
                        26);
					
            }
            else
            {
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
				
				titleSeperator.pixelInset = new Rect(-1000, -1000, 0, 0);
				titleText.guiText.text = string.Empty;
				
            }
        }
        else
        {
        }
    }

	/// <summary>
	/// The rect each shown reward row is positioned against on every frame.
	/// </summary>
	public Rect GetRewardUiRect()
	{
		return gameObject.guiTexture.pixelInset;
	}
	
	private void ClearIconNames()
	{
		foreach(MissionRewardItem item in AllRewardItems)
		{
			item.iconName = string.Empty;
		}
	}
	
	/// <summary>
	/// Sets each row's order to its array index as well as its visibility.
	/// </summary>
	private void SetAllItemShow(bool show)
	{
		int i = 0;
		foreach(MissionRewardItem item in AllRewardItems)
		{
			item.order = i;
			item.IsShow = show;
			++i;
		}
	}
	
	/// <summary>
	/// Stops at the first failed check; returning false leaves the panel inert.
	/// </summary>
	private bool CheckElement()
	{
		if(this.titleTexture == null)
		{
			MuseLog.LogError("[Error] The title texture in MissionRewardUI is null, please check it.");
			return false;
		}
		if(AllRewardItems.Length < 3)
		{
			MuseLog.LogError("[Error] There should be 3 MissionRewardItem items, please check the prefab " +
				"MissionRewardUI and MissionRewardItem");
			return false;
		}
		return true;
	}
}
