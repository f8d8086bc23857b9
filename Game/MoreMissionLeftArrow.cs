/*
 * Left paging arrow beside the mission list menu, found through the same cached "Nest"-tag search
 * as the other menu parts. While shown, Update re-anchors it every frame to MoreMissionMenu's
 * current rect, so it follows the menu's slide-in. A click steps the menu back one page, reassigns
 * mission ids to the buttons and shows them.
 */
using UnityEngine;

public class MoreMissionLeftArrow : MonoBehaviour {

	private bool isShow;
	private bool isEnable;
	private static MoreMissionLeftArrow instance;
	private int iconWidth = 41;
	private int iconHeight = 49;
	public int iconSalient = 24;		//the length that icons go further out of the menu edge
	
	public bool IsShow
	{
		get { return isShow; }
		// Writes isEnable directly instead of going through IsEnable, so showing or hiding does
		// not change the texture color.
		set {	isShow = value;
				isEnable = value;}
	}
	
	public bool IsEnable
	{
		get{return isEnable;}
		set
		{
			isEnable = value;
			if(isEnable)
			{
				gameObject.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			}
			else{
				gameObject.guiTexture.color = new Color(0.2f, 0.2f, 0.2f, 0.2f);
			}
		}
	}
	
	public static MoreMissionLeftArrow Instance
	{
		get{
			if(!instance)
			{
				GameObject[] gameObjs = GameObject.FindGameObjectsWithTag ("Nest");
				foreach (GameObject obj in gameObjs) {
					
					instance = obj.GetComponent<MoreMissionLeftArrow> ();
					if (instance) return instance;
				}	
			}
			return instance;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isShow)
		{
			//y(height - iconHeight) / 2, where height is the height of the menu
			Rect rect = MoreMissionMenu.Instance.MenuRect ();
			// x overhangs the menu's left edge by iconSalient. y is taken from the menu height,
			// not its yMin: a height of 400 gives (400 - 49) / 2 = 175.5.
			gameObject.guiTexture.pixelInset = new Rect(rect.xMin - iconSalient, (rect.height - iconHeight) / 2f,
			                                            iconWidth,iconHeight);
		}	
		else{
			gameObject.guiTexture.pixelInset = new Rect(-1000,-1000,iconWidth,iconHeight);
		}
	}
	
	
		
	void OnMouseUp()
	{
		// Page 0 is the first page, so clicks there do nothing. The return value of
		// AssignMissionIdToButtons is not checked before the buttons are shown.
		if(MoreMissionMenu.Instance.Page > 0 && isEnable)
		{
			MoreMissionMenu.Instance.Page--;
			MoreMissionMenu.Instance.AssignMissionIdToButtons(MoreMissionMenu.Instance.Page);
			MoreMissionMenu.Instance.SetMoreMissionBtnsShow(true);
			MuseLog.Log("[Info] Left arrow clicked, page change to " + MoreMissionMenu.Instance.Page);
		}
	}
	
	void OnMouseOver() {
		if(isEnable)
			gameObject.guiTexture.color = new Color (0.8f, 0.8f, 0.8f, 0.8f);
	}
	
	void OnMouseExit() {
		if(isEnable)
			gameObject.guiTexture.color = new Color (0.5f, 0.5f, 0.5f, 0.5f);
		else
			gameObject.guiTexture.color = new Color (0.2f, 0.2f, 0.2f, 0.2f);
	}
}
