using UnityEngine;

public class GeneralNoBtn : GenernalBtn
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

    public override void OnMouseUp()
    {
        // Closes the shared message window, which also hands control back to the player.
        GenernalMsgWnd.Instance.IsShow = false;
    }
}
