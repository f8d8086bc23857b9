using UnityEngine;

/// <summary>
/// The close button in the top right corner of the shared message window; a click closes the window.
/// </summary>
[RequireComponent(typeof(GUITexture))]
public class WindowCloseBtn : MonoBehaviour
{
    public float width = 30.0f;
    public float height = 26.0f;

    private Rect rect;
    private bool isShow;

    public bool IsShow
    {
        get { return isShow; }
        set
        {
            isShow = value;
            guiTexture.pixelInset = isShow ? new Rect(rect.xMax - width, rect.yMax - height, width, height) : new Rect(-1000, -1000, 0, 0);
        }
    }

    public void SetRect(Rect windowRect)
    {
        rect = windowRect;
        IsShow = isShow;
    }

    void OnMouseUp()
    {
        GenernalMsgWnd.Instance.IsShow = false;
    }
}
