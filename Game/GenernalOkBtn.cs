using UnityEngine;

public class GenernalOkBtn : GenernalBtn
{
    // Use this for initialization
	void Start () 
	{
        base.Start();
	}
	
	// Update is called once per frame
	void Update () 
	{
        base.Update();
	}

    /// <summary>
    /// Closes the shared message window, which also hands control back to the player.
    /// </summary>
    public override void OnMouseUp()
    {
        GenernalMsgWnd.Instance.IsShow = false;
    }
}
