/*
 * Draws one goal marker for the detail panel each frame from values DetailedMissionMenu writes
 * into it: a 40-pixel square at iconPosition, topped either by a completion check offset 6 right
 * and 10 up, or by the rank number 20 pixels right of textPosition.
 */
using UnityEngine;

public class GoalIcon : MonoBehaviour {

    private bool isShow = false;
    public string rankText { get; set; }
    public bool completed { get; set; }
    public Vector2 iconPosition { get; set; }
    public Vector2 textPosition { get; set; }
    public HintLabel rankNumGuiText;
    public GUITexture completeGuiTexture;
	
    public bool IsShow
    {
        get { return isShow; }
        set
        {
            isShow = value;
        }
    }

    // Use this for initialization
    void Start () 
    {
	    if(this.rankNumGuiText == null)
		{
			MuseLog.LogError("[Error] rankNumGuiText is null, please check GoalRankNum is assign to the prefab or not");
		}
		
		if(this.completeGuiTexture == null)
		{
			MuseLog.LogError("[Error] completeGuiTexture is null, please check GoalCompleteCheck is assign to the prefab or not");
		}
	}
	
	// Update is called once per frame
	void Update () {
	    if(isShow == true)
		{
			gameObject.guiTexture.pixelInset = new Rect(
				iconPosition.x,
				iconPosition.y,
				40,
				40);
			if(completed == true)
			{
				this.completeGuiTexture.pixelInset = new Rect(iconPosition.x + 6, iconPosition.y + 10, 40, 40);
			}
			else
			{
				this.rankNumGuiText.SetText(rankText);
				this.rankNumGuiText.SetPosition(
					this.textPosition + new Vector2(20f, 0f)
				);	
			}
		}
		else
		{
			// Hiding clears the rank and moves both textures off screen with zero size, again on
			// every frame while hidden.
			this.rankNumGuiText.SetText(string.Empty);
			gameObject.guiTexture.pixelInset = new Rect(-1000, -1000, 0, 0);
			this.completeGuiTexture.pixelInset = new Rect(-1000, -1000, 0, 0);
		}
		
	}    
}
