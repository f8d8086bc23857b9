/*
 * Runs a full-screen loading overlay made of this object's GUITexture plus two HintLabels for the
 * percentage and a description. Setting IsShow to true resets the fade timer and arms needUpdate.
 * Update then stretches the texture to the screen and centers the labels each frame. Once
 * Percentage reaches 100 and Start's element check has passed, it fades everything out over about
 * 255 / 80 ≈ 3.2 seconds. At the end of the fade it instantiates and selects the player from the
 * inventory's creature list, then shows or keeps hidden the nest menus depending on
 * NeighborCareMsg. FinalLoading is a coroutine that raises Percentage toward a limit, and Instance
 * finds the page lazily by the "Nest" tag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NestLoadingPage : MonoBehaviour
{
    private int percentage;
    public int Percentage
    {
        get
        {
            return percentage;
        }
        set
        {
            // Every assignment also refreshes the label, which is how FinalLoading's step-by-step
            // count becomes visible.
            percentage = value;
            percentageText.SetText(percentage.ToString());
        }
    }

    public HintLabel percentageText;
    public HintLabel descriptionText;

    private bool isOk;
    /// <summary>
    /// Only set to true once the load is complete. Nothing in this class clears it again, so
    /// hasShownBefore stays true after the first fade begins.
    /// </summary>
    private bool okToFadeOut; 

    private float timer = 0f;

    public bool hasShownBefore
    {
        get
        {
            return okToFadeOut;
        }
    }



    private bool isShow;
    public bool IsShow 
    {
        get
        {
            return isShow;
        }
        set
        {
            isShow = value;
            // Restarting the timer means a later show starts its fade from full opacity.
            timer = 0f;
            if (value)
            {
                needUpdate = true;
            }
        }
    }
    /// <summary>
    /// Cleared when the fade finishes or the page is hidden, so the visible branch of Update runs
    /// only after IsShow is set to true again.
    /// </summary>
    private bool needUpdate;

    private static NestLoadingPage instance;
    public static NestLoadingPage Instance
    {
        get
        {
            // Caches the first "Nest"-tagged object that carries this component. If none is found,
            // null is returned and the search repeats on the next access.
            if (instance == null)
            {
                GameObject[] objs = GameObject.FindGameObjectsWithTag("Nest");
                foreach (GameObject obj in objs)
                {
                    NestLoadingPage instanceAtTag;
                    instanceAtTag = (NestLoadingPage)obj.GetComponent(typeof(NestLoadingPage));
                    if (instanceAtTag != null)
                    {
                        instance = instanceAtTag;
                        return instance;
                    }
                }
            }
            return instance;
        }
    }


    // Use this for initialization
    void Start()
    {
        // A false result blocks the fade for good, because okToFadeOut requires isOk.
        isOk = CheckElement();
    }

    // Update is called once per frame
    void Update()
    {
        ///Show load page
        if (isShow && needUpdate)
        {
            ///Update the size
            this.gameObject.guiTexture.pixelInset = new Rect(0, 0, Screen.width, Screen.height);

            percentageText.SetPosition(new Vector2(Screen.width / 2, Screen.height / 2));
            descriptionText.SetPosition(new Vector2(Screen.width / 2, Screen.height / 2 - 30));
            
            // Percentage is not capped, so values above 100 also start the fade.
            if (isOk && (percentage >= 100))
            {
                okToFadeOut = true;
            }
            
            ///Execute fade out
            if (okToFadeOut)
            {
                // Alpha is (255 - timer) / 255. At timer 0 it is 1, and at 127.5 it is 0.5.
                this.gameObject.guiTexture.color = new Color(0, 0, 0, (255 - timer) / 255);
                percentageText.TextColor = new Color((255 - timer) / 255, (255 - timer) / 255, (255 - timer) / 255, (255 - timer) / 255);
                descriptionText.TextColor = new Color((255 - timer) / 255, (255 - timer) / 255, (255 - timer) / 255, (255 - timer) / 255);
                
                // Rising by 80 per second, the timer reaches 200 after 2.5 s and 255 after about
                // 3.19 s.
                timer += Time.deltaTime * 80;
                
                // Blanks both labels during the last part of the fade, before it fully ends.
                if (timer >= 200 && timer < 255)
                {
                    percentageText.SetText(string.Empty);
                    descriptionText.SetText(string.Empty);
                }
                
                if (timer >= 255)
                {
                    // Clearing both flags sends the next frame into the hidden branch, which parks
                    // everything off-screen.
                    needUpdate = false;
                    isShow = false;
                    
                    string itemDescription = string.Empty;
                    
                    // Failure text comes back through itemDescription. On success, player 0
                    // becomes the active player.
                    if (LevelManager.Instance.InstantiatePlayer(MuseSingleton<InventorySystem>.Instance.creavureList, out itemDescription))
                    {
                        LevelManager.Instance.SetPlayer(0);
                    }
                    else
                    {
                        MuseLog.LogError("[Error] " + itemDescription);
                    }

                    // While the neighbor care message is up, the neighbor menu and cursor mode
                    // stay hidden, and the mission menu is left as it is.
                    if (NeighborCareMsg.Instance.IsShow)
                    {
                        NeighborsMenu.IsShow = false;
                        MouseCursorMode.IsShow = false;
                    }
                    else
                    {
                        NeighborsMenu.IsShow = true;
                        MouseCursorMode.IsShow = true;
                        NestMissionMenu.Instance.IsShow = true;
                    }
                }
            }
        }
        else
        {
            // Hides by pushing the texture and both labels to -1000 rather than disabling them.
            // This runs every frame while not shown.
            this.gameObject.guiTexture.pixelInset = new Rect(-1000, -1000, 0, 0);
            percentageText.guiText.pixelOffset = new Vector2(-1000, -1000);
            descriptionText.guiText.pixelOffset = new Vector2(-1000, -1000);
            percentageText.SetText(string.Empty);
            
            needUpdate = false;
        }
    }

    #region Function

    /// <summary>
    /// Logs and reports the first missing label. Both labels must be assigned for the page ever to
    /// fade out.
    /// </summary>
    private bool CheckElement()
    {
        if (percentageText == null)
        {
            MuseLog.LogError("[Error] The percentageText is null, please check it.");
            return false;
        }
        
        if (descriptionText == null)
        {
            MuseLog.LogError("[Error] The descriptionText is null, please check it.");
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// Adds 1 every 0.1 s. Going from 40 to 100 takes 60 steps, about 6 s. If Percentage is already
    /// at or above the limit, the loop is skipped and Percentage is set to the limit.
    /// </summary>
    public IEnumerator FinalLoading(int limit)
    {
        while (Percentage < limit)
        {
            Percentage++;
            yield return new WaitForSeconds(0.1f);
        }
        
        Percentage = limit;
    }

    #endregion
}
