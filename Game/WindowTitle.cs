using UnityEngine;

/// <summary>
/// The title bar of a message window: a strip of the given height along the top of the window's rect, with the title
/// text centred on it.
/// </summary>
[RequireComponent(typeof(GUITexture))]
[RequireComponent(typeof(GUIText))]
public class WindowTitle : MonoBehaviour
{
    public float height = 26.0f;

    private Rect rect;
    private bool isShow;

    public bool IsShow
    {
        get { return isShow; }
        set
        {
            isShow = value;
            guiTexture.pixelInset = isShow ? new Rect(rect.xMin, rect.yMax - height, rect.width, height) : new Rect(-1000, -1000, 0, 0);
            guiText.pixelOffset = isShow ? new Vector2((rect.xMin + rect.xMax) / 2, rect.yMax - height / 2) : new Vector2(-1000, -1000);
        }
    }

    public void SetRect(Rect windowRect)
    {
        rect = windowRect;
        IsShow = isShow;
    }

    public void SetTitle(string title)
    {
        guiText.text = title;
    }
}
