/*
 * A radial mode button whose GUITexture slides along an arc near the screen's top-right corner.
 * Clicking it sets NestMenu's cursor mode to the button's mode. Each frame, Update greys out the
 * button while another player's nest is viewed. In the player's own nest it sets the alpha from
 * the press state and moves the button toward its shown or hidden angle according to IsShow. Hover
 * swaps the texture and places a localized hint label, and exit moves the label off screen.
 */
using UnityEngine;
using System.Timers;

public class MouseModeBtn : MonoBehaviour
{
    private const float degree90 = Mathf.PI / 2;
    private const float degree45 = Mathf.PI / 4;

    /// <summary>
    /// The button's slot index out of totalPositions; both set the target angle in ShowMenu and
    /// HideMenu.
    /// </summary>
    public int totalPositions = 3;
    public int position = 1;
    public int radius = 96;
    private float texSizeX = 64, texSizeY = 64;
    public float speed = 100;
    public float preDegree = Mathf.PI / 18f;

    public NestMenu.CursorMode mode;

    public HintLabel mouseHintLabel;
    private bool isMouseDown;

    public Vector2 mouseHintLabelOffset = Vector2.zero;

    public GUITexture mouseOverTexture;
    public GUITexture normalTexture;

    /// <summary>
    /// Alpha values applied while the button is pressed and when it is idle.
    /// </summary>
    public float mouseDownAlpha = 0.27450982f;
    public float normalAlpha = 0.5019608f;

    private bool isShow;
    public bool IsShow
    {
        get { return this.isShow; }
        set
        {
            isShow = value;
        }
    }


    /// <summary>
    /// Current arc angle in degrees; it is moved by speed degrees per second toward the shown or
    /// hidden target.
    /// </summary>
    private float tempDegree;

    void Start()
    {
        // Keeps the inset size from the scene so the repositioning below does not resize the
        // texture.
        texSizeX = base.guiTexture.pixelInset.width;
        texSizeY = base.guiTexture.pixelInset.height;
    }

    void Update()
    {
        // In a neighbour's nest the button is greyed and not moved, and the clicks below are
        // ignored.
        if (MuseSingleton<AccountSystem>.Instance.selfId != MuseSingleton<AccountSystem>.Instance.viewingNeighborId)
            this.guiTexture.color = new Color(0.3f, 0.3f, 0.3f, 0.3f);
        else
        {
            this.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            if (isMouseDown)
                this.guiTexture.color = new Color(this.guiTexture.color.r, this.guiTexture.color.g, this.guiTexture.color.b, mouseDownAlpha);
            else
                this.guiTexture.color = new Color(this.guiTexture.color.r, this.guiTexture.color.g, this.guiTexture.color.b, normalAlpha);
            if (isShow)
                this.ShowMenu();
            else
                this.HideMenu();
        }
    }

    void OnMouseUp()
    {
        if (MuseSingleton<AccountSystem>.Instance.selfId == MuseSingleton<AccountSystem>.Instance.viewingNeighborId)
        {
            isMouseDown = false;
            // The mode takes effect on release, not on press.
            NestMenu.Instance.cursorMode = mode;
        }
    }

    void OnMouseDown()
    {
        if (MuseSingleton<AccountSystem>.Instance.selfId == MuseSingleton<AccountSystem>.Instance.viewingNeighborId)
        {
            isMouseDown = true;
        }
    }

    void OnMouseOver()
    {
        if (mouseOverTexture != null)
        {
            gameObject.guiTexture.texture = mouseOverTexture.texture;
        }
        if (mouseHintLabel != null)
        {
            string tempText = string.Empty;
            switch (mode)
            {
                case NestMenu.CursorMode.SELECT:
                    // Each mode's hint text comes from the localized text table, with an English
                    // fallback when the key is missing.
                    if (MuseSingleton<QuerySystem>.Instance.AllTextsProxy("ui_mouse_select", out tempText))
                    {
                        mouseHintLabel.SetText(tempText);
                    }
                    else
                    {
                        mouseHintLabel.SetText("Care");
                    }
                    break;
                case NestMenu.CursorMode.MOVE:
                    if (MuseSingleton<QuerySystem>.Instance.AllTextsProxy("ui_mouse_move", out tempText))
                    {
                        mouseHintLabel.SetText(tempText);
                    }
                    else
                    {
                        mouseHintLabel.SetText("Move");
                    }
                    break;
                case NestMenu.CursorMode.CLEAR:
                    if (MuseSingleton<QuerySystem>.Instance.AllTextsProxy("ui_mouse_clear", out tempText))
                    {
                        mouseHintLabel.SetText(tempText);
                    }
                    else
                    {
                        mouseHintLabel.SetText("Clear");
                    }
                    break;
                default:
                    break;
            }
            mouseHintLabel.SetPosition(new Vector2(gameObject.guiTexture.pixelInset.x, gameObject.guiTexture.pixelInset.y) + mouseHintLabelOffset);
        }
    }

    void OnMouseExit()
    {
        if (normalTexture != null)
        {
            gameObject.guiTexture.texture = normalTexture.texture;
        }
        if (mouseHintLabel != null)
        {
            mouseHintLabel.SetText(string.Empty);
            // Moving the label far off screen hides it in addition to clearing its text.
            mouseHintLabel.guiText.pixelOffset = new Vector2(-1000, -1000);
        }
    }

    public void ShowMenu()
    {
        // Target angle in radians. With position 1, totalPositions 3 and preDegree π/18, this is
        // (π/4 + π/18) × 1/4 ≈ 0.24.
        float toDegree = (degree45 + preDegree) * position / (totalPositions + 1);
        float targetDegree = Mathf.PI * tempDegree / 180;
        // Below the target, the angle keeps growing; once it is reached, toDegree itself is used,
        // so the button settles exactly on it.
        if (targetDegree < toDegree)
        {
            tempDegree += Time.deltaTime * speed;
        }
        else
        {
            targetDegree = toDegree;
        }
        // The button sits radius pixels from the screen's right and top edges along the angle.
        // With radius 96 and 0.24 rad, it is about 93 px in from the right and 23 px down from the
        // top.
        Vector2 buttonPos = new Vector2(Screen.width - radius * Mathf.Cos(targetDegree), Screen.height - radius * Mathf.Sin(targetDegree));
        Rect buttonRect = new Rect(buttonPos.x, buttonPos.y, texSizeX, texSizeY);
        gameObject.guiTexture.pixelInset = buttonRect;
    }

    private void HideMenu()
    {
        // Hidden target in degrees, for example -22.5 with totalPositions 3; the frame's position
        // uses the angle from before this frame's decrement.
        float toDegree = -90f / (totalPositions + 1);
        float targetDegree = Mathf.PI * tempDegree / 180;
        if (tempDegree > toDegree)
        {
            tempDegree -= Time.deltaTime * speed;
        }
        else
        {
            tempDegree = toDegree;

        }
        Vector2 buttonPos = new Vector2(Screen.width - radius * Mathf.Cos(targetDegree), Screen.height - radius * Mathf.Sin(targetDegree));
        Rect buttonRect = new Rect(buttonPos.x, buttonPos.y, texSizeX, texSizeY);
        gameObject.guiTexture.pixelInset = buttonRect;
    }
}
