/*
 * Builds a message window from separate background, title, close button, content label and Yes/No
 * or OK button components. Setting IsShow turns the nest player off while the window is up and
 * back on when it is hidden, and marks the window for layout. Update then sizes the background
 * from screen ratios and derives the other parts from its rect, or hides them all. Buttons reach
 * the window through Instance, which looks it up on objects tagged Nest.
 */
using UnityEngine;

public class GenernalMsgWnd : MonoBehaviour
{
    // define the call back function for the yes button
    public delegate void YesFunction(int id);

    private bool isShow = false;
    public bool IsShow{
        get { return isShow;}
        set
        {
            isShow = value;
            needUpdate = true;
            if (value)
            {
                // The player is switched off while the window is shown and back on when it is
                // hidden.
                NestMenu.Instance.nestControl.SetPlayerActive(false);
            }
            else
            {
                NestMenu.Instance.nestControl.SetPlayerActive(true);
            }
        }
    }
    public string Content { get; set; }
    /// <summary>
    /// Chooses which buttons Update shows; every value other than YesNo gets the single OK button.
    /// </summary>
    public GenernalMsgWndType genernalMsgWndType;

    //For the ui
    public HintLabel contentText;
    public WindowBackground winBackground;
    public WindowTitle winTitle;
    public WindowCloseBtn winCloseBtn;
    public GenernalYesBtn yesBtn;
    public GenernalOkBtn okBtn;
    public GeneralNoBtn noBtn;

    /// <summary>
    /// Never set back to false in this class, so once the window is marked the layout repeats every
    /// frame.
    /// </summary>
    private bool needUpdate = true;

    

    // these ratio used to set the position
    public float leftRatio = 0.2f;
    public float topRatio = 0.4f;
    public float width = 200.0f;
    public float height = 150.0f;
    public float closeBtnWidth = 30.0f;
    public float titleTextureHeight = 26.0f;


	// Use this for initialization
	void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () 
    {
        // based on the isShow flag, determine whether to setup the ui or not.
        if (needUpdate == true)
        {
            if (isShow == true)
            {
                winBackground.SetRect(new Rect(Screen.width * leftRatio, Screen.height * topRatio,
                width, height));
                winBackground.IsShow = true;

                // use the rect of the window background to set the window title's rect.
                Rect backgroundRect = winBackground.GetRect();
                winTitle.SetRect(backgroundRect);
                winTitle.IsShow = true;
                // set the rect to the window close button.
                winCloseBtn.SetRect(backgroundRect);
                winCloseBtn.IsShow = true;

                // set the Content's text position
                contentText.SetText(Content);
                contentText.SetPosition(new Vector2((backgroundRect.xMax + backgroundRect.xMin) / 2,
                    (backgroundRect.yMax + backgroundRect.yMin) / 2));

                switch (genernalMsgWndType)
                {
                    case GenernalMsgWndType.YesNo:
                        {
                            // Each caption is set before IsShow because GenernalBtn.Update draws
                            // its label from Text.
                            if (yesBtn != null && noBtn != null)
                            {
                                yesBtn.Text = "Yes";
                                yesBtn.IsShow = true;
                                noBtn.Text = "No";
                                noBtn.IsShow = true;
                            }
                            break;
                        }
                    case GenernalMsgWndType.OK:
                    default:
                        {
                            if (yesBtn != null && okBtn != null)
                            {
                                okBtn.Text = "Ok";
                                okBtn.IsShow = true;
                            }
                            break;
                        }
                }

            }
            else
            {
                winBackground.IsShow = false;
                winTitle.IsShow = false;
                winCloseBtn.IsShow = false;

                // The buttons are hidden only when all three are assigned.
                if (yesBtn != null && okBtn != null && noBtn != null)
                {
                    yesBtn.IsShow = false;
                    okBtn.IsShow = false;
                    noBtn.IsShow = false;
                }

                // set the Content's text position
                contentText.SetText(string.Empty);
                contentText.SetPosition(new Vector2(-1000, -1000));
            }
        }
	}

    public void SetTitle(string in_str)
    {
        winTitle.SetTitle(in_str);
    }

    /// Get the instance
    private static GenernalMsgWnd instance;
    /// <summary>
    /// Caches the first GenernalMsgWnd found on a Nest-tagged object; if none is found it returns
    /// null and searches again on the next access.
    /// </summary>
    public static GenernalMsgWnd Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject[] navGameObjs = GameObject.FindGameObjectsWithTag("Nest");
                foreach (GameObject navObj in navGameObjs)
                {
                    instance = navObj.GetComponent<GenernalMsgWnd>();
                    if (instance != null)
                    {
                        return instance;
                    }
                }
            }
            return instance;
        }
    }
}
