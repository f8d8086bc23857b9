/*
 * Right paging arrow for the mission list menu, found through the cached "Nest"-tag search.
 * Setting IsShow also sets the enabled flag. While shown, Update places the arrow each frame
 * against MoreMissionMenu's current rect, so it follows the slide. A click advances to the next
 * page only if one exists, then shows that page's buttons.
 */
using UnityEngine;

public class MoreMissionRightArrow : MonoBehaviour {

	private bool isShow;
	private bool isEnable;
	private static MoreMissionRightArrow instance;
	private int iconWidth = 41;
	private int iconHeight = 49;
	public int iconSalient = 20;			//the length that icons go further out of the menu edge
	
	public bool IsShow
	{
		get { return isShow; }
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

	public static MoreMissionRightArrow Instance
	{
		get{
			if(!instance)
			{
				GameObject[] gameObjs = GameObject.FindGameObjectsWithTag ("Nest");
				foreach (GameObject obj in gameObjs) {
					
					instance = obj.GetComponent<MoreMissionRightArrow> ();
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
			Rect rect = MoreMissionMenu.Instance.MenuRect ();
			// The arrow overhangs the menu's right edge by iconSalient. For example, xMin 85 and
			// width 639 give 85 + 639 - 41 + 20 = 703. As with the left arrow, y is centered on
			// the menu height, not offset by yMin.
			gameObject.guiTexture.pixelInset = new Rect(rect.xMin + rect.width - iconWidth  + iconSalient, 
			                                            (rect.height - iconHeight) / 2f,
			                                            iconWidth,iconHeight);
		}	
		else{
			gameObject.guiTexture.pixelInset = new Rect(-1000,-1000,iconWidth,iconHeight);
		}
	}
	
		
	void OnMouseUp()
	{
		// Page + 1 must be below the page count, so the last page ignores clicks. Page is advanced
		// before the ids are reassigned, and the refresh and log run only when that page exists.
		if(MoreMissionMenu.Instance.Page + 1 < MoreMissionMenu.Instance.PageOfMissions.Count)
		{
			MoreMissionMenu.Instance.Page ++;
			if(MoreMissionMenu.Instance.AssignMissionIdToButtons(MoreMissionMenu.Instance.Page))
			{
				MoreMissionMenu.Instance.SetMoreMissionBtnsShow(true);
				MuseLog.Log("[Info] Right arrow clicked, page change to " + MoreMissionMenu.Instance.Page);
			}	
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
