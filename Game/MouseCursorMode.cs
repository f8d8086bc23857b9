/*
 * Draws a custom move or clear cursor texture at the mouse each GUI pass and forces select mode
 * while another player's nest is viewed. The static IsShow toggles every MouseModeBtn in the scene
 * on or off together.
 */
using UnityEngine;

public class MouseCursorMode : MonoBehaviour
{
    private Rect windowRect                 = new Rect(0f, 0f, 0f, 0f);
    private static float timer;
    private Vector2 cursorMoveSize          = new Vector2(48, 48);
    private Vector2 cursorClearSize         = new Vector2(48, 48);

    public Texture2D cursorMove;
    public Texture2D cursorClear;

    // Use this for initialization
    void Start()
    {
        // The stored sizes come from the assigned textures, so both textures must be set before
        // Start runs.
        cursorMoveSize.x = cursorMove.width;
        cursorMoveSize.y = cursorMove.height;
        cursorClearSize.x = cursorClear.width;
        cursorClearSize.y = cursorClear.height;
    }

    // Update is called once per frame
    void Update()
    {
        // While viewing a neighbour's nest, the cursor mode is pushed back to SELECT and the
        // system cursor is shown again.
        if (MuseSingleton<AccountSystem>.Instance.IsInitialized && MuseSingleton<AccountSystem>.Instance.selfId != MuseSingleton<AccountSystem>.Instance.viewingNeighborId)
        {
            if(NestMenu.Instance.cursorMode != NestMenu.CursorMode.SELECT)
            {
                NestMenu.Instance.cursorMode = NestMenu.CursorMode.SELECT;
                Screen.showCursor = true;
            }
        }
    }

    public static void ShowMenu()
    {
        MouseModeBtn[] objects = FindObjectsOfType(typeof(MouseModeBtn)) as MouseModeBtn[];
        foreach (MouseModeBtn obj in objects)
        {
            obj.IsShow = true;
        }
    }

    public static void HideMenu()
    {
        MouseModeBtn[] objects = FindObjectsOfType(typeof(MouseModeBtn)) as MouseModeBtn[];
        foreach (MouseModeBtn obj in objects)
        {
            obj.IsShow = false;
        }
    }

    private static bool isShow = true;
    public static bool IsShow
    {
        get { return MouseCursorMode.isShow; }
        // Setting IsShow resets timer and immediately pushes the new state to every MouseModeBtn
        // found in the scene.
        set
        {
            MouseCursorMode.isShow = value;
            timer = 0f;
            if (MouseCursorMode.isShow == true)
                MouseCursorMode.ShowMenu();
            else
                MouseCursorMode.HideMenu();
        }
    }

    void OnGUI()
    {
        if (!NeighborCareMsg.Instance.IsShow)
        {
            // GUI coordinates run from the top, so the mouse y is flipped with Screen.height, and
            // half the texture size is subtracted to centre it. For example, a 48×48 texture at
            // mouse (200, 100) on a 600-pixel screen is drawn at (176, 476).
            if (NestMenu.Instance.cursorMode == NestMenu.CursorMode.MOVE)
                GUI.Label(new Rect(Input.mousePosition.x - (int)(cursorMoveSize.x / 2), Screen.height - Input.mousePosition.y - (int)(cursorMoveSize.y / 2), (int)cursorMoveSize.x, (int)cursorMoveSize.y), cursorMove);
            else if (NestMenu.Instance.cursorMode == NestMenu.CursorMode.CLEAR)
                GUI.Label(new Rect(Input.mousePosition.x - (int)(cursorClearSize.x / 2), Screen.height - Input.mousePosition.y - (int)(cursorClearSize.y / 2), (int)cursorClearSize.x, (int)cursorClearSize.y), cursorClear);
        }
        else
        {
            // While the neighbour-care message is shown, no custom cursor is drawn.
            timer = 0;
        }
    }
}
