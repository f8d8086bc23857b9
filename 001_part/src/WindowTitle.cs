using UnityEngine;

/// <summary>
/// The title bar of a message window: a strip of the given height along the top of the window's rect, with the title
/// text centred on it.
/// </summary>
public class WindowTitle : MonoBehaviour
{
    public HintLabel titleText;
    public float height = 26.0f;

    private Rect rect;
    private bool isShow;

    public bool IsShow
    {
        get { return isShow; }
        set
        {
            isShow = value;
            if (isShow)
            {
                guiTexture.pixelInset = new Rect(rect.xMin, rect.yMax - height, rect.width, height);
                titleText.SetPosition(new Vector2((rect.xMin + rect.xMax) / 2, rect.yMax - height / 2));
            }
            else
            {
                guiTexture.pixelInset = new Rect(-1000, -1000, 0, 0);
                titleText.SetPosition(new Vector2(-1000, -1000));
            }
        }
    }

    public void SetRect(Rect windowRect)
    {
        rect = windowRect;
        IsShow = isShow;
    }

    public void SetTitle(string title)
    {
        titleText.SetText(title);
    }
}
