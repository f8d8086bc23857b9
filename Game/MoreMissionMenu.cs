/*
 * Mission list menu that slides in from the left, splits NestMissionMenu's mission ids into pages
 * and drives the arrows and close button. Setting IsShow restarts the slide and shows or hides
 * both arrows. Opening also hides competing nest UI, clears NestMissionMenu's missions and asks
 * MissionSystem for them again. When the slide arrives, ShowMoreMissionIcons waits for
 * isGetMissionsDone, then fills PageOfMissions and shows page 0. Paging must call
 * AssignMissionIdToButtons before SetMoreMissionBtnsShow, because visibility is decided from the
 * ids the buttons hold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoreMissionMenu : MonoBehaviour {

	/// <summary>
	/// Reset to false each time the menu opens; ShowMoreMissionIcons will not build pages until it
	/// is true.
	/// </summary>
	public bool isGetMissionsDone;
	
	private bool isShow;
	private float timer;
	private bool needUpdate;
	private static MoreMissionMenu instance;
	private MoreMissionBtn[] moreMissionBtns;
	public GUITexture titleTexture;
	public GUITexture titleSeperator;
	public GUIText titleText;
	public float speed = 1000;
	/// <summary>
	/// These are fractions of the screen kept empty around the menu. MoreMissionCloseBtn reads the
	/// upper and right ratios to place itself.
	/// </summary>
	public float upperEdgeRatio = 0.072916664f;
	public float bottomEdgeRatio = 0.06666667f;
	public float leftEdgeRatio = 0.1071429f;
	public float rightEdgeRatio = 0.0952381f;
	public int numOfBtnInOneLine = 3;
	private int numOfLines = 2;
	public int menuTitleHeight = 27;                //the height of the title texture
	public int menuTopEdge = 153;
	public int btnLeftEdge = 85;
	public int btnTextLeftEdge = 85;
	public int btnTextTopEdge = 20;
	public int btnHorEdge = 69;
	public int btnVerEdge = 62;
	/// <summary>
	/// Maps a zero-based page number to its mission ids. It is rebuilt every time the icons are
	/// shown, and page size is numOfBtnInOneLine * numOfLines, 3 * 2 = 6 by default.
	/// </summary>
	public Dictionary<int, List<int>> PageOfMissions = new Dictionary<int, List<int>>();
	public int titleBarShrink = 1;                  //the easy-to-see grey edge space around the (black) background
	public int titleSepLeftEdge = 30;				//the distance from the left edge of the menu to the title seperator
	
	public int Page//refer to the page number of missions 
	{
		get;
		set;
	}

	public bool IsShow
	{
		get { return isShow;}
		set
		{
			isShow = value;
			timer = 0;
			needUpdate = true;
			MoreMissionRightArrow.Instance.IsShow = value;
			MoreMissionLeftArrow.Instance.IsShow = value;
			if (value) 
			{
				NestMenu.Instance.cursorMode = NestMenu.CursorMode.SELECT;
				MouseCursorMode.IsShow = false;
				NeighborsMenu.IsShow = false;
				NestMissionMenu.Instance.IsShow = false;
				NestMenu.Instance.nestControl.SetPlayerActive(false);
				isGetMissionsDone = false;
				NestMissionMenu.Instance.ClearAllMissions();
				MuseSingleton<MissionSystem>.Instance.GetMissions();
				NestMenu.Instance.inventoryUI.EnableUI = false;
			}
			else
			{
				// Closing returns to the first page, so reopening always starts at page 0.
				Page = 0;
				MouseCursorMode.IsShow = true;
				NeighborsMenu.IsShow = true;
				NestMissionMenu.Instance.IsShow = true;
				NestMenu.Instance.nestControl.SetPlayerActive(true);
				NestMenu.Instance.inventoryUI.EnableUI = true;
			}
		}
	}
	
	public static MoreMissionMenu Instance
	{
		get{
			if(!instance)
			{
				GameObject[] gameObjs = GameObject.FindGameObjectsWithTag ("Nest");
				foreach (GameObject obj in gameObjs) {
					
					instance = obj.GetComponent<MoreMissionMenu> ();
					if (instance) return instance;
				}	
			}
			return instance;
		}
	}
		
	void Start () {
		// Buttons are laid out in the order FindObjectsOfType returns them. For example, i = 4
		// with 3 per line gives Column 1, Order 1 and speed 2 * 120 + 2 * 25 = 290.
		moreMissionBtns = FindObjectsOfType(typeof(MoreMissionBtn)) as MoreMissionBtn[];
		int i = 0;
		foreach (MoreMissionBtn btn in moreMissionBtns) {
			btn.Column = i / numOfBtnInOneLine;
			btn.Order = i % numOfBtnInOneLine;
			btn.speed = (btn.Column + 1) * 120 + (btn.Order + 1) * 25;
			i++;	
		}
		if(!titleTexture)
			MuseLog.LogError("[Error] The title texture is null, please check it.");
		if(!titleText)
			MuseLog.LogError("[Error] The title text is null, please check it.");
		if(!titleSeperator)
			MuseLog.LogError("[Error] The title seperator is null, please check it.");
	}
	
	// Update is called once per frame
	void Update () 
	{
	    if(needUpdate)
		{
			if(isShow)
			{
				//The menu slides in from the left, starting one screen width off screen
				int x = -Screen.width + (int)(timer * speed);
				int xFinal = (int)(Screen.width * leftEdgeRatio);
				// On arrival the slide clamps and clears needUpdate, so this block stops running.
				// It then loads the icons and shows the close button. With Screen.width 800 and
				// speed 1000, x starts at -800 and reaches xFinal 85 once timer is at least 0.885
				// s.
				if(x >= xFinal)
				{
					x = xFinal;
					needUpdate = false;
					StartCoroutine(ShowMoreMissionIcons());
					MoreMissionCloseBtn.Instance.IsShow = true;
					//Set the position of the title text
					titleText.pixelOffset = new Vector2(Screen.width/2f, 
				                                        Screen.height * (1-upperEdgeRatio) - titleText.fontSize + 6);
					 
					string content = string.Empty;
					if(MuseSingleton<QuerySystem>.Instance.AllTextsProxy("ui_more_mission_title", out content))
					{
						titleText.text = content;
					}
					else{
						titleText.text = "MISSIONS";
					}
				}
				else
				{
					timer += Time.deltaTime;
				}
				gameObject.guiTexture.pixelInset = new Rect(x, Screen.height * upperEdgeRatio, 
				                                            Screen.width * (1 - leftEdgeRatio - rightEdgeRatio), 
				                                            Screen.height * (1 - upperEdgeRatio - bottomEdgeRatio));
				titleTexture.pixelInset = new Rect(x + titleBarShrink, 
				                                   Screen.height * upperEdgeRatio + Screen.height * (1 - upperEdgeRatio - bottomEdgeRatio) - menuTitleHeight - titleBarShrink, 
				                                   Screen.width * (1 - leftEdgeRatio - rightEdgeRatio) - titleBarShrink * 2, 
				                                   menuTitleHeight);
				// Recomputed every frame so the separator sits about 30 pixels left of the title
				// bar's right end, whatever the screen width.
				titleSepLeftEdge = (int)titleTexture.pixelInset.width - 30;
				titleSeperator.pixelInset = new Rect(x + titleSepLeftEdge,Screen.height * upperEdgeRatio + Screen.height * (1 - upperEdgeRatio - bottomEdgeRatio) - menuTitleHeight - titleBarShrink,
				                                     2, 26);
			}
			else
			{
				gameObject.guiTexture.pixelInset = new Rect(-Screen.width, 
           		                                            -Screen.height, 
					                                        Screen.width * (1 - leftEdgeRatio - rightEdgeRatio), 
					                                        Screen.height * (1 - upperEdgeRatio - bottomEdgeRatio));
				titleTexture.pixelInset = new Rect(-Screen.width, 
           		                                            -Screen.height, 
					                                        Screen.width * (1 - leftEdgeRatio - rightEdgeRatio), 
				                                   27);
				titleSeperator.pixelInset = new Rect(-Screen.width, 
           		                                            -Screen.height, 
					                                         2, 26);
				
				titleText.text = string.Empty;
			}
		}
		
	}
	
	IEnumerator ShowMoreMissionIcons()
	{
		// Polls every 0.2 s. If the menu closes before missions arrive, the coroutine ends without
		// touching PageOfMissions.
		while(isShow && !isGetMissionsDone)
		{
			yield return new WaitForSeconds(0.2f);
		}
		if(!isShow)
			yield break;
		//separate more missions to pages
		PageOfMissions.Clear();
		int missionNumInOnePage = numOfBtnInOneLine * numOfLines;
		int i = 0;
		//temporary mission list cache in one page
		List<int> tempMissionList = null;
		foreach(int missionId in NestMissionMenu.Instance.AllMissions.Keys)
		{
			// Pages are filled by position. With 6 per page, index 5 (5 % 6 == 5) copies the list
			// into page 0 and clears it for page 1.
			if(i % missionNumInOnePage == 0)
			{
				tempMissionList = new List<int>();
				tempMissionList.Clear();
			}
			if(tempMissionList != null)
				tempMissionList.Add(missionId);			
			if(i % missionNumInOnePage == missionNumInOnePage - 1)
			{
				int tempPage = i / missionNumInOnePage;
				List<int> listCopy = new List<int>(tempMissionList);
				PageOfMissions.Add(tempPage, listCopy);
				tempMissionList.Clear();
			}
			i ++;
		}
		//for the last few missions
		if(tempMissionList != null && tempMissionList.Count > 0)
		{
			int tempPage = i / missionNumInOnePage;
			PageOfMissions.Add(tempPage, tempMissionList);
		}		
		AssignMissionIdToButtons(0);
		SetMoreMissionBtnsShow (true);	
	}
	
	/// <summary>
	/// Sets every button to -1 first, so buttons past the page's last mission are later hidden. Ids
	/// beyond the button count are dropped. An unknown page logs an error, returns false and leaves
	/// all ids as they were.
	/// </summary>
	public bool AssignMissionIdToButtons(int page)
	{
		if(PageOfMissions.ContainsKey(page))
		{
			for(int i = 0; i < moreMissionBtns.Length; i++)
			{
				moreMissionBtns[i].missionId = -1;
			}
			
			int btnIndex = 0;
			foreach(int id in PageOfMissions[page])
			{
				if(moreMissionBtns[btnIndex] != null)
					moreMissionBtns[btnIndex].missionId = id;
				
				btnIndex ++;
				
				if(btnIndex >= moreMissionBtns.Length)
					break;
			}
			return true;
		}
		else
		{
			MuseLog.LogError("[Error] The page: " + page + " doesn't exist.");
			return false;
		}
	}
	
	public void SetMoreMissionBtnsShow(bool show)
	{
		foreach(MoreMissionBtn btn in moreMissionBtns)
		{
			
			// -1 marks an unused button. Only buttons with an id request their icon and take the
			// requested visibility.
			if(btn.missionId != -1)
			{
				Mission mission = NestMissionMenu.Instance.GetMissionById(btn.missionId);
				if(mission != null)
					btn.DownloadIcon(mission.icon);
				btn.IsShow = show;
			}
			else
			{
				btn.IsShow = false;
			}
		}
	}
	
	/// <summary>
	/// Returns the live inset, which moves during the slide; both arrows anchor to it each frame.
	/// </summary>
	public Rect MenuRect()
	{
		return guiTexture.pixelInset;
	}
}
