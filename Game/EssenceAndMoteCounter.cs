/*
 * Shows collected-over-total counts for essence and motes in a bubble that appears at full opacity
 * when a count is displayed and fades out afterwards. Each display update sets the text and
 * restarts a countdown of TimeToFadeStart plus FadeOutTime. Update counts it down and, during the
 * last FadeOutTime seconds, scales the alpha of every widget linearly to zero. LateUpdate shows
 * both counts once on the first frame, when the totals are expected to be set.
 */
using UnityEngine;

public class EssenceAndMoteCounter : MonoBehaviour
{
    #region public variables
    public UIWidget BubbleBackground;
    public UIWidget EssenceIcon;
    public UIWidget MoteIcon;
    public UILabel EssenceCountText;
    public UILabel MoteCountText;

    /// <summary>
    /// With the defaults the bubble stays fully visible for 3 seconds, then fades over 2.
    /// </summary>
    public float TimeToFadeStart = 3.0f;
    public float FadeOutTime = 2.0f;
    #endregion


    private static EssenceAndMoteCounter instance;
    private float fTimer;
    private int collectedEssence;
    private int collectedMotes;
    private bool initialDisplayShown;

    public static EssenceAndMoteCounter Instance 
    { 
        get { return instance; }
    }
    public int TotalEssence { get; set; }
    public int TotalMotes { get; set; }

    void Awake()
    {
        instance = this;
        fTimer = 0f;
        // The bubble stays hidden until a count is first displayed.
        SetAllAlpha(0f);
    }

    void Update()
    {
        if (fTimer > 0f)
        {
            fTimer -= Time.deltaTime;
            if (fTimer < 0f)
            {
                fTimer = 0f;
            }
            // E.g. fTimer 1.0 with FadeOutTime 2 gives alpha 0.5; at 0 the bubble is invisible and
            // Update stops touching it.
            if( fTimer < FadeOutTime)
            {
                SetAllAlpha(fTimer/FadeOutTime);
            }
        }
    }

    void LateUpdate()
    {
        // HACK: This is a little hacky but it's the only way to get around how the UI is handled
        // The issue is that when a level starts, we don't have a total essence/mote count available
        // to us until after the level manager processes. However, the display will override
        // the count.
        if (!initialDisplayShown)
        {
            initialDisplayShown = true;
            UpdateEssenceDisplay();
            UpdateMoteDisplay();
        }
    }

    public void IncrementEssenceCount()
    {
        collectedEssence++;
        UpdateEssenceDisplay();
    }

    public void IncrementMoteCount()
    {
        collectedMotes++;
        UpdateMoteDisplay();
    }

    public int CollectedEssence{ get { return collectedEssence; } }
    public int CollectedMotes{ get { return collectedMotes; } }

    #region private methods
    private void UpdateEssenceDisplay()
    {
        string strTemp = collectedEssence.ToString();
        strTemp += "/";
        strTemp += TotalEssence.ToString();
        EssenceCountText.Text = strTemp;

        // Any count change restarts the full visible-then-fade cycle for the whole bubble.
        fTimer = TimeToFadeStart + FadeOutTime;
       
        SetAllAlpha(1f);
    }

    private void UpdateMoteDisplay()
    {
        string strTemp = collectedMotes.ToString();
        strTemp += "/";
        strTemp += TotalMotes.ToString();
        MoteCountText.Text = strTemp;

        fTimer = TimeToFadeStart + FadeOutTime;

        SetAllAlpha(1.0f);
    }

    private void SetAllAlpha(float fAlpha)
    {
        // If any of the three widgets has no material yet, nothing is changed, including the text
        // colours.
        if (!BubbleBackground.ActiveMaterial || !EssenceIcon.ActiveMaterial || !MoteIcon.ActiveMaterial)
            return;

        Color clr = BubbleBackground.ActiveMaterial.color;
        clr.a = fAlpha;
        BubbleBackground.ActiveMaterial.color = clr;

        clr = EssenceIcon.ActiveMaterial.color;
        clr.a = fAlpha;
        EssenceIcon.ActiveMaterial.color = clr;

        clr = MoteIcon.ActiveMaterial.color;
        clr.a = fAlpha;
        MoteIcon.ActiveMaterial.color = clr;

        clr = EssenceCountText.TextColor;
        clr.a = fAlpha;
        EssenceCountText.TextColor = clr;

        clr = MoteCountText.TextColor;
        clr.a = fAlpha;
        MoteCountText.TextColor = clr;

    }

    #endregion
}
