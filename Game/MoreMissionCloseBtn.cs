/*
 * Close button shared by the detailed and list mission menus, found through a lazily cached search
 * of objects tagged "Nest". Setting IsShow flags a repositioning that Update applies: the button
 * goes near the menu's top-right corner, using MoreMissionMenu's edge ratios, or off screen. A
 * click closes the detailed menu first if it is open, and hides the button only when the list menu
 * is closed too. Otherwise it hides the list's buttons, then the list menu, then itself.
 */
using UnityEngine;

public class MoreMissionCloseBtn : MonoBehaviour {

	private bool isShow;
	private bool needUpdate;
	private static MoreMissionCloseBtn instance;
	public int edgeLeft = 10;
	public int edgeTop = 10;
	private int finalWidth = 29;
	private int finalHeight = 26;
	
	public bool IsShow
	{
		get{return isShow;}
		set
		{
			isShow = value;
			needUpdate = true;
		}
	}
	
	public static MoreMissionCloseBtn Instance
	{
		get{
			if(!instance)
			{
				GameObject[] gameObjs = GameObject.FindGameObjectsWithTag ("Nest");
				foreach (GameObject obj in gameObjs) {
					
					instance = obj.GetComponent<MoreMissionCloseBtn> ();
					if (instance) return instance;
				}	
			}
			return instance;
		}
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update (){
	
		if(needUpdate)
		{
			if(isShow)
			{
				// For example, Screen.width 800 with rightEdgeRatio 0.0952381 gives x = 800 *
				// 0.9047619 - 10, about 713.8.
				gameObject.guiTexture.pixelInset = new Rect(Screen.width * (1-MoreMissionMenu.Instance.rightEdgeRatio) - edgeLeft, 
				                                            Screen.height * (1-MoreMissionMenu.Instance.upperEdgeRatio) - edgeTop, 
				                                            finalWidth, finalHeight);
			}
			else{
				gameObject.guiTexture.pixelInset = new Rect(-1000,-1000,finalWidth,finalHeight);
			}
		}
	}
	
	void OnMouseOver() {
		gameObject.guiTexture.color = new Color (0.7f, 0.7f, 0.7f, 0.7f);
	}
	
	void OnMouseExit() {
		gameObject.guiTexture.color = new Color (0.5f, 0.5f, 0.5f, 0.5f);
	}
	
	public void OnMouseUp()
	{
		//when it is detailedmissionmenu closed
		if (DetailedMissionMenu.Instance.IsShow) 
		{
			DetailedMissionMenu.Instance.IsShow = false;
			if(!MoreMissionMenu.Instance.IsShow)
			{
				IsShow = false;
			}
		}
		//when it is moreissionmenu closed
		else{
			MoreMissionMenu.Instance.SetMoreMissionBtnsShow(false);
			MoreMissionMenu.Instance.IsShow = false;
			IsShow = false;
		}
		
	}
}
