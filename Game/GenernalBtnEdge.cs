/*
 * Draws a 10-pixel strip to the left or right of its parent button's GUITexture. It passes mouse
 * over, exit and up events on to the parent's GenernalBtn, so the edges act as part of the button.
 * The layout is recomputed only after IsShow is set.
 */
using UnityEngine;

public class GenernalBtnEdge : MonoBehaviour
{
    public enum EdgePosition
    {
        LEFT,
        RIGHT
    }

    public EdgePosition edgePosition = EdgePosition.LEFT;

    private bool isShow = false;
    public bool IsShow
    {
        get { return isShow; }
        set
        {
            isShow = value; needUpdate = true;
        }
    }

    private GameObject btnCenterObj;

    private bool needUpdate = true;

	// Use this for initialization
	void Start () 
    {
        // Requires a parent transform; its GUITexture gives the rect the strip attaches to.
        btnCenterObj = gameObject.transform.parent.gameObject;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (needUpdate && btnCenterObj != null && btnCenterObj.guiTexture!=null)
        {
            if (isShow == true)
            {
                Rect rect = btnCenterObj.guiTexture.pixelInset;
                if (edgePosition == EdgePosition.LEFT)
                {
                    // E.g. a parent xMin of 100 places the left strip from x 90 to 100, matching
                    // the parent's height.
                    gameObject.guiTexture.pixelInset = new Rect(rect.xMin - 10, rect.yMin,
                        10, rect.height);
                }
                else
                {
                    gameObject.guiTexture.pixelInset = new Rect(rect.xMax, rect.yMin,
                        10, rect.height);
                }
            }
            else
            {
                gameObject.guiTexture.pixelInset = new Rect(-1000, -1000, 0, 0);
            }
            // Cleared only after a layout has happened, so while the parent lacks a GUITexture the
            // layout is tried again each frame.
            needUpdate = false;
        }	
	}

    void OnMouseOver()
    {
        // call the parent's onmouseover
        GenernalBtn parentBtn = btnCenterObj.GetComponent<GenernalBtn>();
        if (parentBtn != null)
        {
            parentBtn.OnMouseOver();
        }
    }
    void OnMouseExit()
    {
        // call the parent's onmouseexit
        GenernalBtn parentBtn = btnCenterObj.GetComponent<GenernalBtn>();
        if (parentBtn != null)
        {
            parentBtn.OnMouseExit();
        }
    }
    
    void OnMouseUp()
    {
        // call the parent's onmouseup
        GenernalBtn parentBtn = btnCenterObj.GetComponent<GenernalBtn>();
        if (parentBtn != null)
        {
            parentBtn.OnMouseUp();
        }
    }
   
}
