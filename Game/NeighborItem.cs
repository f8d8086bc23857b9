/*
 * Turns one neighbor button of the nest's neighbor bar into a clickable slot that either opens the
 * add-neighbor tab or switches the scene to that neighbor's nest. On mouse up for a real neighbor,
 * it records the new viewing id, clears the nest system's maps, and destroys every nest item and
 * loot in the scene. It then respawns the characters, fills the general message window, shows that
 * window after a delay, and asks the nest system for the new neighbor's items. The mouse enter,
 * exit, down and over handlers only tint the texture and drive the shared hint label in
 * NeighborsMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NeighborItem : MonoBehaviour {

	/// <summary>
	/// -1 marks the add-neighbor slot; NeighborsMenu.Update resets every slot to -1 each frame and
	/// then assigns neighbor keys for the current page, so unused slots stay -1.
	/// </summary>
	private int neighborID = -1;

	/// <summary>
	/// RGB 200, 128, 0 out of 255, applied to the hint label for both the add slot and named
	/// neighbors.
	/// </summary>
	private Color textColor = new Color(200.0f/255.0f, 128.0f/255.0f, 0);
	public int NeighborId
	{
		get{ return neighborID; }
		set{ neighborID = value; }
	}

	// Use this for initialization
	void Start () {
	}


	// Update is called once per frame
	void Update () {

	}

	private void OnMouseUp()
	{
		// Clicks are ignored while the neighbor bar is hidden.
		if (NeighborsMenu.IsShow)
		{
			MuseLog.Log("[Info] Mouse up on neighbor Id: " + NeighborId);

			//reset mouse down selection
			guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

			//if add, see add
			if (neighborID == -1)
			{
				object[] theopenurl = {"neighbor"};
				// Asks the hosting web page to open its "neighbor" tab through the engine's
				// external call.
				Application.ExternalCall("viewTab", theopenurl);
			}
			else
			{
				//try loading items
				if(NeighborId != MuseSingleton<AccountSystem>.Instance.viewingNeighborId && !NestMenu.Instance.IsPlayerBlockMode()){

					// The window is hidden here and only shown again by DelayShowMsg once its
					// title and content are refilled.
					GenernalMsgWnd.Instance.IsShow = false;
					// Must be set before the mission-menu check below, which compares it against
					// selfId.
					MuseSingleton<AccountSystem>.Instance.viewingNeighborId = NeighborId;
					MuseLog.Log(string.Format("[Info] Click on neighbor: {0}, trying to load the nest items.", MuseSingleton<AccountSystem>.Instance.AllNeighbors[NeighborId].name));

					//Show the care btn only in the own nest
					NestMissionMenu.Instance.IsShow = (MuseSingleton<AccountSystem>.Instance.selfId == MuseSingleton<AccountSystem>.Instance.viewingNeighborId);

					if( MuseSingleton<NestSystem>.Instance.IsInitialized == true ){

						// Clearing maps and destroying every NestObjectType and InterLoot keeps
						// the previous nest's items from mixing with the ones GetNestItems loads.
						MuseSingleton<NestSystem>.Instance.ClearAllInternalMaps();

						//remove all spawned nest items in current scene
						NestObjectType[] list = FindObjectsOfType(typeof(NestObjectType)) as NestObjectType[];
						foreach (NestObjectType t in list)
						{
							MuseLog.Log("[Info] Try to destroy nest item:" + t.name);

							GameObject destroyGO = t.gameObject;
							Destroy (destroyGO);
						}

						//remove all loots in current scene
						InterLoot[] loots = FindObjectsOfType(typeof(InterLoot)) as InterLoot[];
						foreach (InterLoot l in loots)
						{

							MuseLog.Log("[Info] Try to destroy loot item:" + l.name);

							GameObject destroyGO = l.gameObject;
							Destroy (destroyGO);
						}


						//After clearing all items and loots, respawn players and pets
						ResetCreavuresPos();
							
						//Change the path to the neighbors' nest to visit their nest.

						//Neighbors
						string neighborConnect = string.Empty;
						// Each localized text lookup falls back to a built-in English string when
						// the key is missing.
						if (MuseSingleton<QuerySystem>.Instance.AllTextsProxy ("ui_visit_neighbor_title", out neighborConnect)) {
							GenernalMsgWnd.Instance.SetTitle (neighborConnect);
						} else {
							GenernalMsgWnd.Instance.SetTitle ("Visiting Neighbor's Nest"); 
						}

						//CONTENT
						if (NeighborId == MuseSingleton<AccountSystem>.Instance.selfId) {
							if (MuseSingleton<QuerySystem>.Instance.AllTextsProxy ("ui_visit_myhome", out neighborConnect)) {
								GenernalMsgWnd.Instance.Content = neighborConnect;
							} else {
								GenernalMsgWnd.Instance.Content = "Welcome back";
							}					
						} else {

							if (MuseSingleton<QuerySystem>.Instance.AllTextsProxy ("ui_visit_neighbor_content", out neighborConnect)) {

								//THIS IS TRICKY BUT HAS TO BE DONE: % to {}
								int replaceNumber = 1;
								// The localized text uses % as a placeholder marker, which
								// string.Format cannot read, so it is rewritten to a {0} item.
								neighborConnect = neighborConnect.Replace ('%', '{');

								///////Check any special character in the texts////////
								int count = 0;
								for(int i =0;i < neighborConnect.Length;i++){

									//Placeholder symbol
									if (neighborConnect[i] == '{') {

										// Example: "Visit %s nest" becomes "Visit {s nest", then
										// the s is dropped and 0 and } are inserted, giving "Visit
										// {0} nest".
										neighborConnect = neighborConnect.Remove (i + 1, 1);
										neighborConnect = neighborConnect.Insert (i + 1, count.ToString ());
										neighborConnect = neighborConnect.Insert (i + 2, "}" );

										count++;
										// With replaceNumber at 1 only the first placeholder is
										// converted, matching the single name argument passed to
										// string.Format.
										if (count >= replaceNumber){
											break;
										}
									}

								}

								GenernalMsgWnd.Instance.Content = string.Format (neighborConnect, MuseSingleton<AccountSystem>.Instance.AllNeighbors [NeighborId].name);
							} else {
								GenernalMsgWnd.Instance.Content = "You are now visiting " + MuseSingleton<AccountSystem>.Instance.AllNeighbors [NeighborId].name + "'s nest";
							}
						}

						// The message appears about 1.5 seconds later, while GetNestItems starts
						// loading at once.
						StartCoroutine (DelayShowMsg ());
						MuseSingleton<NestSystem>.Instance.GetNestItems(NeighborId);
					} else {
						MuseLog.LogError ("[Error] The NestSystem is not initialized.");
					}
				}else{

					MuseLog.Log(string.Format("[Info] Click on neighbor: {0}, currently is in {1}'s nest, no need to load",
					          MuseSingleton<AccountSystem>.Instance.AllNeighbors[NeighborId].name, MuseSingleton<AccountSystem>.Instance.AllNeighbors[MuseSingleton<AccountSystem>.Instance.viewingNeighborId].name));

				}

				// This runs even when no reload happened, so the inventory UI is enabled only when
				// the nest being viewed is the player's own.
				if( MuseSingleton<AccountSystem>.Instance.IsInitialized == true ){

					if( MuseSingleton<AccountSystem>.Instance.selfId != MuseSingleton<AccountSystem>.Instance.viewingNeighborId ){
					
						NestMenu.Instance.inventoryUI.EnableUI = false;
						MuseLog.Log("[Info] Viewing neighbor's nest, disable the inventory and shop UI");
					
					}else{
					
						NestMenu.Instance.inventoryUI.EnableUI = true;
						MuseLog.Log("[Info] Viewing self own nest, enable the inventory and shop UI");
					}

				}
			}
			
		}
	}

	/// <summary>
	/// Waits 10 steps of 0.15 seconds, 1.5 seconds in total, then shows the window with an OK
	/// button.
	/// </summary>
	IEnumerator DelayShowMsg(){
		int counter = 0;
		while(counter < 10) {
			yield return new WaitForSeconds (0.15f);
			counter++;
		}
		GenernalMsgWnd.Instance.genernalMsgWndType = GenernalMsgWndType.OK;
		GenernalMsgWnd.Instance.IsShow = true;
	}

	void ResetCreavuresPos()
	{
		LevelManager.Instance.RespawnCharacters(true, LevelManager.Instance.ActivePlayer);
	}
	
	void OnMouseDown()
	{
		if (NeighborsMenu.IsShow)
		{
			// Pressed state is a dimmer alpha than the 0.5 that OnMouseUp and OnMouseExit restore.
			guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.196f);
		}
	}
	
	void OnMouseOver()
	{
		// Places the shared name label at the button's inset offset by 16 right and 58 up.
		NeighborsMenu.NeighborNameHintLabel.SetPosition( new Vector2(gameObject.guiTexture.pixelInset.x + 16, gameObject.guiTexture.pixelInset.y + 52 + 6) );

		if (neighborID == -1)
		{
			//AddNeighbor UiAddNeighbor
			NeighborsMenu.NeighborNameHintLabel.TextColor = this.textColor;
			string outstr = string.Empty;

			if (MuseSingleton<QuerySystem>.Instance.AllTextsProxy ("ui_neighbor_add_neighbor", out outstr)) {
				NeighborsMenu.NeighborNameHintLabel.guiText.text = outstr;
			} else {
				NeighborsMenu.NeighborNameHintLabel.guiText.text = "Add Neighbor";
			}
		}
		else
		{
			//Set the neighbors' names with proper language settings.
			NeighborsMenu.NeighborNameHintLabel.TextColor = this.textColor;
			// Named slots show the neighbor's name straight from AllNeighbors, with no localized
			// lookup.
			NeighborsMenu.NeighborNameHintLabel.guiText.text = MuseSingleton<AccountSystem>.Instance.AllNeighbors[neighborID].name;
		}
	}

	void OnMouseEnter()
	{
		// While false, NeighborsMenu.Update empties the hint label each frame.
		NeighborsMenu.isMouseOver = true;
		guiTexture.color = new Color(0.9f, 0.9f, 0.9f, 0.5f);
	}
	
	void OnMouseExit()
	{
		NeighborsMenu.isMouseOver = false;
		guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}
}
