/*
 * One icon in the nest's vertical mission column, animated each frame by its MissionBtnMoveMode
 * while enableToShow is set. Setting IsShow picks RIGHT, a slide in from a random offset, or LEFT,
 * a slide out to hideX. MoveMode restarts the timer and random state, and DOWN also marks the
 * addition as unfinished. In DOWN mode icons shift one slot lower as a mission is added. When
 * NestMissionMenu holds more than five missions, slot 4 shows a "more missions" image that opens
 * MoreMissionMenu; other icons open DetailedMissionMenu for unfinished missions, and hovering
 * fills a shared hint label.
 */
using UnityEngine;

public class NestMissionBtn : MonoBehaviour {

	public bool isNewAddMissionBtn;
	private bool isAddingFinish = true;
	private bool isShow;
	private float timer;
	private bool randomGenerated;
	/// <summary>
	/// Slot index counted from the top, 0 to 4. A new icon starts at -1, one slot above the column,
	/// and fades in from there.
	/// </summary>
	public int order = -1;
	public float speed = 50f;
	public float downSpeed = 10f;
	private int finalX = 20;
	private int hideX = -70;
	private int initX = -50;
	private int randomInitPosx;
	public bool enableToShow;
	public int upperY = 140;
	private int btnHeight = 56;
	private int btnWidth = 56;
	private int btnEdge = 12;
	private int missionId = -1;
	private MissionBtnMoveMode moveMode;
	public bool isMouseOver;
	private GameObject missionHintTextGameObj;
	private HintLabel missionHintLabel;
	private bool isFadeout;
	public bool IsAddingFinish
	{
		get{return isAddingFinish;}
		set{isAddingFinish = value;}
	}
	
	public bool IsShow
	{
		get{return isShow;}
		set{
			isShow = value;
			if(isShow)
			{
				IsFadeout = true;
				MoveMode = MissionBtnMoveMode.RIGHT;
			}
			else{
				IsFadeout = true;
				MoveMode = MissionBtnMoveMode.LEFT;
			}			
		}	
	}

	public void SetIsShow(bool setValue)
	{
		isShow = setValue;
	}

	public int MissionId
	{
		get{ return missionId;}
		set { missionId = value;}
	}
	
	/// <summary>
	/// A new mode restarts its animation: timer goes back to 0, and a fresh random offset or speed
	/// is drawn on the next frame.
	/// </summary>
	public MissionBtnMoveMode MoveMode
	{
		get{return moveMode;}
		set {
			moveMode = value;
			timer = 0;
			randomGenerated = false;
			if(value == MissionBtnMoveMode.DOWN)
				isAddingFinish = false;
		}
	}
	
	private const string checkMoreMissionTextDefault = "Check More Missions";
	private const string MissionIdTextDefault = "Mission:";
	private const string MissionCompleteTextDefault = "Completed";
	
	void Start () {
		missionHintTextGameObj = GameObject.Find ("MissionHintText");

		if(missionHintTextGameObj != null)
		{
			missionHintLabel = missionHintTextGameObj.GetComponent (typeof(HintLabel)) as HintLabel;
		}
	}
	
	GameObject iconPrefab;
	// Update is called once per frame
	void Update () 
	{
		
		if(enableToShow)
		{
			
			// Layout follows the screen each frame. For example, height 700 gives upperY 185,
			// btnHeight and btnWidth (700 - 200) / 5 = 100, and btnEdge 20.
			upperY = (int)(Screen.height * 0.265f);			
			btnHeight = (Screen.height - 200) / 5;
			btnWidth = btnHeight;
			btnEdge = (int)(btnHeight * 0.2f);
			switch(moveMode)
			{
			case MissionBtnMoveMode.DOWN: 
				if(!isAddingFinish)
				{
					// This count decides whether slot 4 is the "more" icon (LastOrder 4) or a
					// regular slot (LastOrder 5). LastOrder is the wrap value MoveDown applies to
					// order.
					if (NestMissionMenu.Instance.NumOfMissions () - (NestMissionMenu.Instance.newAddedCounter - 1) > 5) {
						NestMissionMenu.Instance.LastOrder = 4;
						if (order == 4) {
							guiTexture.texture = NestMissionMenu.Instance.moreMissionImg;
							isAddingFinish = true;
							MuseLog.Log ("[Info] This icon's order is 4, and the number of missions is more than the icon, no need to move");
						}
						else if (order == 3)
						{
							// Moving down from slot 3 would land on the reserved slot 4. Instead
							// this icon restarts at -1 and fades in at the top with its mission's
							// icon.
							order = -1;
							Mission mission = NestMissionMenu.Instance.GetMissionById(missionId);					
							if(mission != null)
								DownloadIcon(mission.icon);	
							MoveDown(order, order + 1, false, true);	
						}
						else{							
							MoveDown (order, order + 1, false, false);
						}
					}
					else {
						NestMissionMenu.Instance.LastOrder = 5;
						// With five or fewer missions, only the new icon at -1 loads its icon and
						// fades in; the others slide down at full color.
						if (order == -1) 
						{
							Mission mission = NestMissionMenu.Instance.GetMissionById(missionId);
							if(mission != null)
								DownloadIcon(mission.icon);
							MoveDown (order, order + 1, false, true);
						}	
						else {							
							MoveDown (order, order + 1, false, false);
						}
					}
				}
				break;
			
			case MissionBtnMoveMode.RIGHT:
				if (NestMissionMenu.Instance.NumOfMissions () > 5 && order == 4)
					guiTexture.texture = NestMissionMenu.Instance.moreMissionImg;
				else {
					Mission m = NestMissionMenu.Instance.GetMissionById(missionId);
					if(m != null)
						DownloadIcon(m.icon);
				}			
				MoveRight ();
				break;
			
			case MissionBtnMoveMode.LEFT:
				MoveLeft();
				break;
			default:
				break;
			}		
			// A found or downloaded icon replaces the texture every frame, except on slot 4 while
			// it serves as the "more" icon.
			if(iconPrefab != null)
				if(!(NestMissionMenu.Instance.LastOrder == 4 && order == 4))
					guiTexture.texture = iconPrefab.guiTexture.texture;
		}
		else
		{
			gameObject.guiTexture.color = new Color(0,0,0,0);
		}
	}
	
	public bool IsFadeout
	{
		get{return isFadeout;}
		set{isFadeout = value;}
	}
	
	private bool movingRightFinish = true;
	
	public bool MovingRightFinish
	{
		get{return movingRightFinish;}
		set
		{
			movingRightFinish = value;
		}
	}
	
	/// <summary>
	/// Moves the icon down from one order to the next.
	/// </summary>
	/// <param name="fromOrder">From order.</param>
	/// <param name="toOrder">To order.</param>
	/// <param name="fadeout">If set to <c>true</c> fadeout.</param>
	/// <param name="fadein">If set to <c>true</c> fadein.</param>
	private void MoveDown(int fromOrder, int toOrder, bool fadeout, bool fadein)
	{
		// Slot heights count down from the top. With Screen.height 700, upperY 185 and a step of
		// 120, order -1 gives startY 635 and order 0 gives endY 515.
		int startY = Screen.height-upperY - (btnHeight + btnEdge) * fromOrder;
		int endY = Screen.height-upperY - (btnHeight + btnEdge) * toOrder;
		int y =  startY- (int)(timer * downSpeed);	
		// On arrival the icon is clamped and restored to normal color. The ++order inside the log
		// message is what advances order, so removing that log line would stop the advance. The
		// result then wraps at LastOrder: with LastOrder 5, order 4 becomes 5 % 5 = 0.
		if(y <= endY)
		{
			y = endY;
			guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			isAddingFinish = true;
			MuseLog.Log ("[Info] Change the icon order from " + order + " to " + (++order%NestMissionMenu.Instance.LastOrder));
			order = order%NestMissionMenu.Instance.LastOrder;
		}
		if(y > endY)
		{
			timer += Time.deltaTime;
			if(fadeout){
				// Alpha is 0.5 times the share of the distance still left for fade-out, or the
				// share already covered for fade-in.
				guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f*((float)(y - endY)/((float)(startY - endY))));
			}
			else if(fadein)
			{
				guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f*((float)(startY - y)/((float)(startY - endY))));
			}
		}	
		gameObject.guiTexture.pixelInset = new Rect(finalX, y, btnWidth, btnHeight);
	}
	
	private void MoveDown()
	{
		if (NestMissionMenu.Instance.NumOfMissions () > 5 && order == 3) {
			order = -1;
		}
		int startY = Screen.height-upperY - (btnHeight + btnEdge) * order;
		int endY = Screen.height-upperY - (btnHeight + btnEdge) * (order + 1);
		int y =  startY- (int)(timer * downSpeed);	
		if(y <= endY && !isAddingFinish)
		{
			y = endY;
			isAddingFinish = true;
			if(NestMissionMenu.Instance.NumOfMissions () > 5)
			{
				if(order == 4)
				{
					guiTexture.texture = NestMissionMenu.Instance.moreMissionImg;
				}
				else{
					order ++;				
				}
			}
			else{
				order ++;				
			}
			order = order % 5;
			NestMissionMenu.Instance.newAddedCounter --;
		}
		if(y > endY)
			timer += Time.deltaTime;
		if(!(NestMissionMenu.Instance.NumOfMissions() > 5 && order == 4))
			gameObject.guiTexture.pixelInset = new Rect(finalX, y, btnWidth, btnHeight);
	}
	
	private void MoveRight()
	{		
		//while starting moving to the right, make a random start position
		if(!randomGenerated)
		{
			// The random start is an int in [-50, 30) added to initX, so x begins between -100 and
			// -21. Icons therefore arrive at finalX at slightly different times.
			speed = 50;
			randomInitPosx = Random.Range (-50,30);
			randomGenerated = true;
		}
		int x = initX + randomInitPosx + (int)(timer * speed);
		if(x >= finalX)
		{
			x = finalX;
			movingRightFinish = true;
		}
		else{
			timer += Time.deltaTime;
			movingRightFinish = false;
		}
		//only when icons are shown without mouse interaction, changes the apperance
		if(!isMouseOver && isFadeout)
			gameObject.guiTexture.color = new Color(0.5f, 0.5f,0.5f,0.5f * ((float)x/(float)finalX));
		gameObject.guiTexture.pixelInset = new Rect(x, Screen.height - upperY - (btnHeight + btnEdge) * order, btnWidth, btnHeight);
	}
	
	private void MoveLeft()
	{
		//while starting moving to the left, make a random speed
		if(!randomGenerated)
		{
			speed = 50;
			randomInitPosx = Random.Range (0,50);
			// randomInitPosx / 10 is integer division, so speed is 50 times 1 to 5. For example,
			// 37 gives 50 * (1 + 3) = 200.
			speed = speed * (1 + randomInitPosx / 10);
			randomGenerated = true;
		}
		int x = finalX - (int)(timer * speed);
		if(x <= hideX)
		{
			x = hideX;
		}
		else{
			timer += Time.deltaTime;
		}		
		//only when icons are shown without mouse interaction, changes the apperance
		if(!isMouseOver && isFadeout)
			gameObject.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f*((float)(hideX-x)/(float)hideX));
		gameObject.guiTexture.pixelInset = new Rect(x, Screen.height - upperY - (btnHeight + btnEdge) * order, btnWidth, btnHeight);
	}
	 
	 void OnMouseUp()
	{
		
		//open detailed mission menu
		if(NestMissionMenu.Instance.NumOfMissions() > 5 && order == 4)
		{
			NestMissionMenu.Instance.moreMissionMenu.IsShow = true;
		}
		else if(NestMissionMenu.Instance.GetMissionById(missionId) != null && !NestMissionMenu.Instance.GetMissionById(missionId).completed){
			DetailedMissionMenu.Instance.MissionId = missionId;
			DetailedMissionMenu.Instance.IsShow = true;
		}
		
	}
	
	void OnMouseOver() {
		isMouseOver = true;
		gameObject.guiTexture.color = new Color (0.8f, 0.8f, 0.8f, 0.8f);
		// The hint is placed at the icon's right edge, vertically centered. Its text is the "more"
		// prompt on slot 4, the completed text, the mission name, or "Mission:" plus the id when
		// the name is empty.
		if (missionHintLabel != null && isShow) {
			float x = gameObject.guiTexture.pixelInset.xMin + gameObject.guiTexture.pixelInset.width;
			float y = gameObject.guiTexture.pixelInset.yMin + gameObject.guiTexture.pixelInset.height / 2;		
			missionHintLabel.SetPosition (new Vector2 (x, y));
			missionHintLabel.TextColor = new Color (0.8f, 0.6f, 0.4f, 0.5f);
			Mission mission = NestMissionMenu.Instance.GetMissionById (missionId);
			if (order == 4 && NestMissionMenu.Instance.NumOfMissions () > 5) 
			{
				string text = string.Empty;
				if(MuseSingleton<QuerySystem>.Instance.AllTextsProxy("ui_left_mission_checkmore", out text))
				{
					missionHintLabel.guiText.text = text;
				}
				else{
					missionHintLabel.guiText.text = checkMoreMissionTextDefault;
				}
			}
			else if (mission != null)
			{
				if(mission.completed)
				{
					string missionComplete = string.Empty;
					if(MuseSingleton<QuerySystem>.Instance.AllTextsProxy("ui_left_mission_mission_complete", out missionComplete))
					{
						missionHintLabel.guiText.text = missionComplete;
					}
					else{
						missionHintLabel.guiText.text = MissionCompleteTextDefault;
					}
				}
				else
				{
					string missionNameText = mission.nameText;
					if(missionNameText == null || missionNameText == string.Empty || missionNameText == string.Empty) 
						missionHintLabel.guiText.text = MissionIdTextDefault + missionId;
					else
						missionHintLabel.guiText.text = missionNameText;
				}
			}
		}
	}

	void OnMouseExit() {
		isMouseOver = false;
		gameObject.guiTexture.color = new Color (0.5f, 0.5f, 0.5f, 0.5f);
		if (missionHintLabel != null) {
			missionHintLabel.guiText.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Looks first for a scene object named after the icon, and asks PrefabInstantiater only when
	/// none exists. Update then copies iconPrefab's texture onto this icon.
	/// </summary>
	private void DownloadIcon(string iconName)
	{
		GameObject obj = GameObject.Find(iconName);
		if(obj == null)
		{
			MuseLog.Log("[Info] Unable to find the icon: " + iconName + ", try to download it.");
			PrefabInstantiater instantiater = new PrefabInstantiater ();
			object[] param = {iconName, new Vector3(0f,0f,0f), iconName};
			object downloadedObject = instantiater.InstantiateItem ("NonNestItemCreation", param);
			iconPrefab = downloadedObject as GameObject;
		}
		else{
			iconPrefab = obj;
		}
	}
}
