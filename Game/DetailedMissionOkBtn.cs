using UnityEngine;

public class DetailedMissionOkBtn : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Acts exactly like the close button of the mission menu, so both share one close path.
	/// </summary>
	void OnMouseUp()
	{
		MoreMissionCloseBtn.Instance.OnMouseUp();
	}
	
	void OnMouseOver()
	{
		// Brightens the button while the mouse is over it; OnMouseExit restores the dimmer tint.
		gameObject.guiTexture.color = new Color(0.7f, 0.7f, 0.7f, 0.7f);
	}
	void OnMouseExit()
	{
		gameObject.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}
}
