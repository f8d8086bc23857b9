/*
 * Overlays a GUI texture on its parent's texture. Setting IsShow only marks a pending update; the
 * next Update either copies the parent's pixel inset or parks this texture at (-1000,-1000) at the
 * parent's size.
 */
using UnityEngine;

public class MoreMissionBtnCompleteImg : MonoBehaviour{
	
	private bool isShow;
	private bool needUpdate;
	private GameObject parentGameObj;
	public bool IsShow
	{
		get{return isShow;}
		set
		{
			isShow = value;
			needUpdate = true;
		}
	}
	
	void Start (){
		parentGameObj = transform.parent.gameObject;
	}

	// Update is called once per frame
	void Update (){
	
		if(needUpdate){
			if(isShow){
				gameObject.guiTexture.pixelInset = parentGameObj.guiTexture.pixelInset;
				needUpdate = false;
			}
			else{
				gameObject.guiTexture.pixelInset = new Rect(-1000,-1000,parentGameObj.guiTexture.pixelInset.width,
				                                            parentGameObj.guiTexture.pixelInset.height);
				needUpdate = false;
			}
		}
	}
}
