using UnityEngine;

/// <summary>
/// The Yes button of the shared message window: closes it and calls mouseClickFunction with id.
/// </summary>
public class GenernalYesBtn : GenernalBtn
{
    public GenernalMsgWnd.YesFunction mouseClickFunction;
    public int id;

    public override void OnMouseUp()
    {
        GenernalMsgWnd.Instance.IsShow = false;
        if (mouseClickFunction != null)
        {
            mouseClickFunction(id);
        }
    }
}
