/*
 * Places a close button for the mission reward window as a GUITexture. Setting IsShow flags a
 * refresh, and Update then puts a 29 by 26 pixel rectangle at an offset derived from
 * MissionRewardUI's edge ratios, or moves it off-screen. Clicking hides the reward window and
 * shows it again while rewards remain queued.
 */
using UnityEngine;

public class RewardUiCloseBtn : MonoBehaviour
{
    private bool isShow;
    public bool IsShow
    {
        get { return isShow; }
        set 
        {
            isShow = value;
            needUpdate = true;
        }
    }

    // pixel inset parameters
    public int edgeLeft = 10;
    public int edgeTop = 10;
    private int finalWidth = 29;
    private int finalHeight = 26;

    private bool needUpdate;

    private static RewardUiCloseBtn instance;
    /// <summary>
    /// Same lazy lookup as NestMissionMenu: the first object tagged Nest that carries this
    /// component, searched again while none is found.
    /// </summary>
    public static RewardUiCloseBtn Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject[] objs = GameObject.FindGameObjectsWithTag("Nest");
                foreach (GameObject obj in objs)
                {
                    instance = obj.GetComponent<RewardUiCloseBtn>();
                    if (instance != null)
                    {
                        return instance;
                    }
                }
            }
            return instance;
        }
    }

    void Start()
    {
    }

    void Update()
    {
        // needUpdate is never cleared, so after the first IsShow assignment the rectangle is
        // recomputed every frame and follows screen size changes.
        if (needUpdate)
        {
            if (isShow)
            {
                // Example: on a 1280 by 720 screen with both ratios 0.1, the inset starts at 1280
                // times 0.9 minus 10, which is 1142, and 720 times 0.9 minus 10, which is 638.
                gameObject.guiTexture.pixelInset = new Rect(Screen.width * (1.0f - MissionRewardUI.Instance.rightEdgeRatio) - edgeLeft, 
                    Screen.height * (1.0f - MissionRewardUI.Instance.upperEdgeRatio) - edgeTop, 
                    finalWidth, finalHeight);
            }
            else
            {
                // A zero-sized rectangle far off-screen hides the button without disabling it.
                gameObject.guiTexture.pixelInset = new Rect(-1000, -1000, 0, 0);
            }
        }
        else
        {
            // under else loop, the parameters for pixel inset already get set
        }
    }

    void OnMouseOver()
    {
        // Hovering brightens the texture from the 0.5 grey set on exit to 0.7.
        gameObject.guiTexture.color = new Color(0.7f, 0.7f, 0.7f, 0.7f);
    }

    void OnMouseExit()
    {
        gameObject.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    void OnMouseUp()
    {
        // The window always passes through false first, and is set to true again only when
        // RewardQueue still holds entries.
        MissionRewardUI.Instance.IsShow = false;

        // ckeck if there is still mission reward to get
        if (MissionRewardUI.Instance.RewardQueue.Count > 0)
        {
            MissionRewardUI.Instance.IsShow = true;
        }
    }
}
