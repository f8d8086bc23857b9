using UnityEngine;

/// <summary>
/// The body of a message window: its GUITexture covers the rect while shown and is parked off screen while hidden.
/// </summary>
[RequireComponent(typeof(GUITexture))]
public class WindowBackground : MonoBehaviour
{
    private Rect rect;
    private bool isShow;

    public bool IsShow
    {
        get { return isShow; }
        set
        {
            isShow = value;
            guiTexture.pixelInset = isShow ? rect : new Rect(-1000, -1000, 0, 0);
        }
    }

    public void SetRect(Rect in_rect)
    {
        rect = in_rect;
        IsShow = isShow;
    }

    public Rect GetRect()
    {
        return rect;
    }
}
