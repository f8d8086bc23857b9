/*
 * Lays out one row of the neighbor-care list: the neighbor's name, a description of what they
 * helped with, their icon, a separator line and an accept button. Setting IsShow raises a flag,
 * and the next Update either positions every element from NeighborCareMsg's menu rectangle or
 * moves them all off screen, then clears the flag. Each row's vertical place comes from Order, and
 * PlayerId selects the data read from NestSystem and AccountSystem. Order and PlayerId are also
 * pushed into the accept and decline buttons, and the icon is filled in by a polling coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SingleNeighborCare : MonoBehaviour {

	public GUITexture SingleAcceptBtn;
	public HintLabel SingleAcceptText;
	public GUITexture DeclineLeftEndTexture;
	public GUITexture DeclineRightEndTexture;
	public HintLabel SingleNeighborName;
	public HintLabel SingleNeighborCareDesc;
	public GUITexture SingleNeighborIcon;
	public NeighborCareAcceptBtn AcceptBtn;
	public NeighborCareDeclineBtn DeclineBtn;
	public GUITexture NeighborCareSepLine;

	/// <summary>
	/// Key into NestSystem's cared-name and cared-target maps and AccountSystem's picture maps.
	/// </summary>
	private int playerId = 0;
	private bool isOk = false;
	/// <summary>
	/// Layout happens once per change of IsShow rather than every frame.
	/// </summary>
	private bool needUpdate = false;
	private bool isShow = false;
	/// <summary>
	/// Row index; each step moves the row down by eachEdge plus singleCareHeight, 90 with the
	/// defaults.
	/// </summary>
	private int order = -1;
	private string acceptBtnStrDefault = "Accept";
	private string descriptionPreStrDefault = "Helped you on ";

	//y coord of the top edge
	public float topEdge = 80.0f;
	//x coord of the left edge
	public float leftEdge = 70.0f;
	public float iconLeftEdge = 137.0f;
	public float iconSize = 50.0f;
	//each edge
	public float eachEdge = 30.0f;
	public float acceptBtnRight = 20.0f;
	public float declineBtnRight = 90.0f;
	public float acceptBtnWidth = 80.0f;
	public float declineBtnWidth = 80.0f;
	public float acceptBtnHeight = 36.0f;
	public float declineBtnHeight = 36.0f;
	public float singleCareHeight = 60.0f;
	public float sepLineRatio = 0.85f;
	public float descTopOffset = 20.0f;

	
	public int Order{
		get { return order; }
		set { 
			order = value;
			// The decline button needs the row index too, while the accept button is given only
			// the player id.
			this.DeclineBtn.Order = value;
		}
	}
	
	public int PlayerId {
		get { return playerId; }
		set { 
			// Both buttons are kept in step with the row's player id.
			playerId = value; 
			this.AcceptBtn.playerId = value;
			this.DeclineBtn.playerId = value;
		}
	}
	
	public bool IsShow {
		get { return isShow; }
		set { 
			isShow = value;
			// Raises the flag even when the value is unchanged, forcing a new layout or hide on
			// the next Update.
			needUpdate = true;
		}
	}

	// Use this for initialization
	void Start () {

		// When a required element is missing, isOk stays false and Update never lays out or hides
		// this row.
		isOk = CheckElements();
	}
	
	// Update is called once per frame
	void Update () {

		if( needUpdate == true && isOk == true ){

			if( isShow == true ){

				string outStr = string.Empty;
				Rect neighborCareRect = NeighborCareMsg.Instance.MenuRect();
				// Row baseline: yMax - topEdge - 90 * order; for order 1 with the defaults that is
				// yMax - 170.
				SingleNeighborName.SetPosition(new Vector2(iconLeftEdge+leftEdge,neighborCareRect.yMax - topEdge - (eachEdge+singleCareHeight)*order));

				string neighborName = "Unknown player";
				if( MuseSingleton<NestSystem>.Instance.IsInitialized == true ){
					if( MuseSingleton<NestSystem>.Instance.AllNeighborCaredName.ContainsKey(playerId) ){
						neighborName = MuseSingleton<NestSystem>.Instance.AllNeighborCaredName[playerId];
					}
				}
				SingleNeighborName.text = neighborName;

				SingleNeighborCareDesc.TextColor = new Color(243.0f/255.0f, 239.0f/255.0f, 202.0f/255.0f);
				SingleNeighborCareDesc.SetPosition(new Vector2(iconLeftEdge+leftEdge,neighborCareRect.yMax - topEdge - (eachEdge+singleCareHeight)*order - descTopOffset));
				SingleNeighborCareDesc.guiText.text = string.Empty;
				SingleNeighborCareDesc.guiText.text = ComposeDescription();

				// With the default widths the accept button's left edge is xMax - 20 - 80 - 90 =
				// xMax - 190, leaving room for the decline button.
				SingleAcceptBtn.pixelInset = new Rect(neighborCareRect.xMax - acceptBtnRight - declineBtnWidth - declineBtnRight, neighborCareRect.yMax - topEdge - (eachEdge+singleCareHeight)*order - acceptBtnHeight/2.0f - 5.0f, acceptBtnWidth, acceptBtnHeight );
				SingleAcceptText.SetPosition(new Vector2(neighborCareRect.xMax - acceptBtnRight - declineBtnWidth - declineBtnRight + acceptBtnWidth/2.0f, neighborCareRect.yMax - topEdge - (eachEdge+singleCareHeight)*order - 5.0f));

				if (MuseSingleton<QuerySystem>.Instance.AllTextsProxy ("ui_neighborcare_single_accept_btn", out outStr)) {
					SingleAcceptText.text = outStr;
				}else {
					SingleAcceptText.text = acceptBtnStrDefault;
				}
				
				// Started on each layout; the icon is reset to the placeholder and then polled
				// again.
				StartCoroutine(GetNeighborIcon());

				SingleNeighborIcon.pixelInset = new Rect(iconLeftEdge, neighborCareRect.yMax - topEdge - (eachEdge+singleCareHeight)*order-iconSize/2.0f - 14, iconSize, iconSize );

				// No separator line is placed for the row with order 2.
				if(order != 2){
					NeighborCareSepLine.pixelInset = new Rect(iconLeftEdge, neighborCareRect.yMax - topEdge - (eachEdge+singleCareHeight)*order - singleCareHeight, neighborCareRect.width*sepLineRatio, 5 );
				}

				DeclineBtn.IsShow = true;
				needUpdate = false;

			}else{

				// Hiding moves every element to -1000, -1000 and clears its text instead of
				// disabling it.
				SingleNeighborIcon.pixelInset = new Rect(-1000.0f, -1000.0f, 0, 0);
				SingleNeighborName.SetPosition(new Vector2(-1000.0f, -1000.0f));
				SingleNeighborName.text = string.Empty;
				SingleAcceptBtn.pixelInset = new Rect(-1000.0f, -1000.0f, 0, 0);
				SingleAcceptText.SetPosition(new Vector2(-1000.0f, -1000.0f));
				SingleAcceptText.text = string.Empty;
				SingleNeighborCareDesc.SetPosition(new Vector2(-1000.0f, -1000.0f));
				SingleNeighborCareDesc.guiText.text = string.Empty;
				NeighborCareSepLine.pixelInset = new Rect(-1000.0f, -1000.0f, 0, 0);
				DeclineBtn.IsShow = false;
				needUpdate = false;
				
			}
		
		}
	
	}

	/// <summary>
	/// Only the accept button, the name label and the accept text are checked, and the first
	/// missing one is logged.
	/// </summary>
	private bool CheckElements(){

		if( SingleAcceptBtn == null ){
			MuseLog.LogError("[Error] The SingleAcceptBtn is null, please check it in the prefab");
			return false;
		}

		if( SingleNeighborName == null ){
			MuseLog.LogError("[Error] The SingleDescription is null, please check it in the prefab");
			return false;
		}

		if( SingleAcceptText == null ){
			MuseLog.LogError("[Error] The SingleAcceptText is null, please check it in the prefab");
			return false;
		}

		return true;
	}


	private string ComposeDescription(){

		List<int> neighborHelpObjIdList = new List<int>();
		neighborHelpObjIdList.Clear();
		string description = string.Empty;

		// A player with no cared targets gets only the prefix as the description.
		if( MuseSingleton<NestSystem>.Instance.AllNeighborCaredTarget.TryGetValue(playerId, out neighborHelpObjIdList) == true ){
			foreach( int objectId in neighborHelpObjIdList ){

				string itemBriefName = string.Empty;
				string errorStr = string.Empty;
				int objTypeId = -1;

				if( MuseSingleton<NestSystem>.Instance.AllObjIdTypeIdMap.TryGetValue(objectId, out objTypeId) == true &&
				   MuseSingleton<QuerySystem>.Instance.GetItemNameTextFromTypeId(objTypeId, out itemBriefName, out errorStr) == true ){

					// Every name is followed by ", ", so two items give "A, B, " with the
					// separator left at the end.
					description += (itemBriefName+", ");
				}else{
					MuseLog.LogError ("[Error] " + errorStr);
				}

			}
		}

		string didSth = string.Empty;
		// The localized prefix, or the English default, goes in front of the item list.
		if (MuseSingleton<QuerySystem>.Instance.AllTextsProxy ("ui_neighborcare_single_preDescription", out didSth)) {
			description = didSth + description;
		} else{
			description = descriptionPreStrDefault + description;
		}

		return description;
	}

	IEnumerator GetNeighborIcon(){

		int counter = 0;
		bool loaded = false;
		// Shows the placeholder picture until a downloaded one is found.
		SingleNeighborIcon.texture = NeighborsMenu.Instance.noImgNeighborPic;
		// Polls at most 10 times, 0.5 seconds apart, so it gives up after about 5 seconds.
		while( loaded == false && counter < 10 ){
		
			MuseLog.Log("[Info] Loading the neighbor icon..." + counter);
			// TryGetValue writes loaded, so the loop ends once the picture is marked loaded, even
			// if no texture is stored for it.
			if( MuseSingleton<AccountSystem>.Instance.NeighborPicLoadedMap.TryGetValue(playerId, out loaded) == true && 
			   loaded == true ){
				if(MuseSingleton<AccountSystem>.Instance.NeighborPicTexMap.ContainsKey(playerId) == true 
				   && MuseSingleton<AccountSystem>.Instance.NeighborPicTexMap[playerId] != null){
			
					MuseLog.Log("[Info] Icon of Player Id: " + playerId + " is downloaded");
					SingleNeighborIcon.texture = MuseSingleton<AccountSystem>.Instance.NeighborPicTexMap[playerId];
				}
			}
		
			counter ++;
			yield return new WaitForSeconds(0.5f);
		
		}
	}



}
