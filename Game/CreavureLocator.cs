/*
 * Puts an arrow at the screen edge and a head icon pointing toward the other player's creavure
 * when that creavure is out of view, and fades both widgets in and out. In each Update,
 * IsOffscreen decides per pointer whether to show it and stores a direction angle and a
 * distance-based target alpha. CalculatePosition turns that angle into normalized screen positions
 * clamped to the screen rectangle. Widgets that have just appeared start transparent, then either
 * pulse or ease toward the target alpha, while hidden ones fade quickly and are deactivated once
 * nearly invisible. Start must run first, since it caches the screen-diagonal angle used for
 * placement.
 */
using UnityEngine;

[System.Serializable]
public class CreavurePointer
{
    public Creavure eCharacter;
    public UIWidget Arrow;
    public UIWidget Head;
    /// <summary>
    /// The head's inset from the screen edge grows with this scalar, so a larger value pulls it
    /// further in than the arrow.
    /// </summary>
    public float HeadOffsetScalar = 2.0f;
    /// <summary>
    /// Value used when Arrow/Head is showing to blink off and on for attention
    /// </summary>
    public float fRadians;
}

/// <summary>
/// Locates the creavure through a point up top and a speaking head at the bottom. 
/// This assumes that the creavure is offscreen and in need of locating
/// </summary>
public class CreavureLocator : MonoBehaviour
{
    #region Public Members

    /// <summary>
    /// World distance beyond which the other creavure counts as offscreen; it also sets the fade
    /// range, with full alpha at eight times this distance.
    /// </summary>
    public float OffscreenThreshold = 4.0f;
    public CreavurePointer[] creavurePointers;
    public UIRoot root;
    #endregion

    #region Private Members

    private static CreavureLocator instance;

    /// <summary>
    /// While set, the visible pointers pulse in red rather than white.
    /// </summary>
    private bool bInDanger=false;
    /// <summary>
    /// Angle of the screen diagonal; dividing by its cosine and sine in CalculatePosition maps a
    /// direction onto the screen rectangle.
    /// </summary>
    private float fIdealAngle;
    private float fIdealCos;
    private float fIdealSin;
    private bool flashing = false;
    /// <summary>
    /// Target alpha written by IsOffscreen and shared by all pointers; the fade-out branch resets
    /// it to 0.
    /// </summary>
    private float fAlpha;
    
    #endregion

    #region Properties

    public static CreavureLocator Instance { get { return instance; } }
    public bool InDanger 
    {
        get
        {
            return bInDanger;
        }
        set
        {
            bInDanger = value;
        }
    }

    public bool Flashing
    {
        get { return flashing; }
        set { flashing = value; }
    }
    #endregion
    #region Unity Messages

    void Start()
    {
        // The singleton is only available after Start.
        instance = this;
        Vector2 scrSize;
        scrSize.x = Screen.width;
        scrSize.y = Screen.height;
        // E.g. on 1920x1080 this is about 0.51 radians, roughly 29.4 degrees.
        fIdealAngle = Mathf.Atan2(scrSize.y, scrSize.x);
        fIdealCos = Mathf.Cos(fIdealAngle);
        fIdealSin = Mathf.Sin(fIdealAngle);
    }

    void Update()
    {
        for (int i = 0, iMax = creavurePointers.Length; i < iMax; i++)
        {
            CreavurePointer creavure = creavurePointers[i];
            // Pointers missing either widget are skipped entirely.
            if (creavure.Arrow == null || creavure.Head == null)
            {
                continue;
            }
            // IsOffscreen also sets fRadians and fAlpha, which CalculatePosition and the fading
            // below read, so it has to run first.
            if (this.IsOffscreen(creavure))
            {
                this.CalculatePosition(creavure);
                // On first appearance both widgets are activated at alpha 0 so they fade in, and
                // OnLayoutChanged makes them lay out against the root.
                if (!creavure.Arrow.gameObject.active || !creavure.Head.gameObject.active)
                {
                    creavure.Arrow.gameObject.active = true;
                    creavure.Head.gameObject.active = true;
                    if (creavure.Arrow.ActiveMaterial && creavure.Head.ActiveMaterial)
                    {
                        Color color = creavure.Arrow.ActiveMaterial.color;
                        Color clr2 = creavure.Head.ActiveMaterial.color;
                        color.a = clr2.a = 0.0f;
                        creavure.Arrow.ActiveMaterial.color = color;
                        creavure.Head.ActiveMaterial.color = clr2;
                    }
                    creavure.Arrow.SendMessage("OnLayoutChanged", root);
                    creavure.Head.SendMessage("OnLayoutChanged", root);                    
                }
                if (creavure.Arrow.gameObject.active && creavure.Head.gameObject.active)
                {
                    Color color = creavure.Arrow.ActiveMaterial.color;
                    Color clr2 = creavure.Head.ActiveMaterial.color;
                    float alpha;
                    // The pulse maps sin(time*10) onto 0..1, one cycle about every 0.63 seconds;
                    // it is red when in danger and white when only flashing.
                    if (flashing || bInDanger)
                    {
                        alpha = (Mathf.Sin(Time.time * 10) + 1.0f) * 0.5f;
                        color.a = clr2.a = alpha;
                        if(bInDanger)
                        {
                            color.r = clr2.r = 1.0f;
                            color.g = clr2.g = 0;
                            color.b = clr2.b = 0;
                        }
                        else
                        {
                            color.r = clr2.r = 1.0f;
                            color.g = clr2.g = 1.0f;
                            color.b = clr2.b = 1.0f;
                        }
                    }
                    else
                    {
                        color.r = clr2.r = 1.0f;
                        color.g = clr2.g = 1.0f;
                        color.b = clr2.b = 1.0f;
                        // Otherwise the alpha closes the fraction deltaTime of the gap to fAlpha
                        // each frame, e.g. about 1/60 of it at 60 fps.
                        color.a += (fAlpha - color.a) * Time.deltaTime;
                        clr2.a += (fAlpha - clr2.a) * Time.deltaTime;
                    }
                  
                    creavure.Arrow.ActiveMaterial.color = color;
                    creavure.Head.ActiveMaterial.color = clr2;
                }
            }
            else if ((creavure.Arrow.gameObject.active || creavure.Head.gameObject.active))
            {
                if (creavure.Arrow.ActiveMaterial && creavure.Head.ActiveMaterial)
                {
                    Color color = creavure.Arrow.ActiveMaterial.color;
                    Color clr2 = creavure.Head.ActiveMaterial.color;
                    this.fAlpha = 0.0f;
                    // Fades five times faster than the fade-in, e.g. with deltaTime 0.02 each
                    // frame removes 10% of the remaining alpha.
                    color.a += (fAlpha - color.a) * (Time.deltaTime * 5.0f);
                    clr2.a += (fAlpha - clr2.a) * (Time.deltaTime * 5.0f);
                    
                    creavure.Arrow.ActiveMaterial.color = color;
                    creavure.Head.ActiveMaterial.color = clr2;

                    // Widgets stay active until both alphas drop below 0.01, and only then are
                    // switched off.
                    if (color.a < 0.01f && clr2.a < 0.01f)
                    {
                        creavure.Arrow.gameObject.active = false;
                        creavure.Head.gameObject.active = false;
                    }
                    
                }
            }
        }
    }

    #endregion

    #region Private Methods

    private bool IsOffscreen(CreavurePointer creavure)
    {
        // No pointer is shown while full-motion video plays.
        if (LevelManager.Instance.FmvRunning)
        {
            return false;
        }
        InterPlayer interPlayerTemp = LevelManager.Instance.ActivePlayer;

        // if this is our current character, don't draw the pointer
        if (creavure.eCharacter == interPlayerTemp.CurrentCreavure)
        {
            return false;
        }
        // if we don't have a second player, return
        InterPlayer otherPlayer = LevelManager.Instance.GetOtherPlayer(interPlayerTemp);
        if (otherPlayer == null)
        {
            return false;
        }
        if (creavure.eCharacter == otherPlayer.CurrentCreavure)
        {
            // A creavure whose skinned mesh is being rendered by any camera counts as on screen.
            if (otherPlayer.CurrentControl.skinnedMesh.isVisible)
            {
                return false;
            }
            Vector3 otherPosition = otherPlayer.CurrentControl.position;
            // we need an x position that's relative to the player.
            Vector3 playerPosition = Camera.main.transform.position;
            // Copying the target's x into the camera position zeroes the offset's x, so distance
            // and angle depend only on y and z.
            playerPosition.x = otherPosition.x;
            // since this is your shoulder, the z offset is pretty fixed
            Vector3 offset = (otherPosition-playerPosition);
            float delta = offset.magnitude;
            // With threshold 4, a distance of 18 gives fAlpha (18 - 4) / 28 = 0.5, and 32 or more
            // gives 1.
            if (delta >= OffscreenThreshold)
            {
                // given our current orientation, we only care about y and z
                creavure.fRadians = Mathf.Atan2(offset.y, offset.z);
                if (creavure.Arrow.ActiveMaterial && creavure.Head.ActiveMaterial)
                {
                    Color color = creavure.Arrow.ActiveMaterial.color;
                    Color clr2 = creavure.Head.ActiveMaterial.color;
                    // will range from 0-1
                    fAlpha = (delta - OffscreenThreshold) / (OffscreenThreshold * 7.0f);
                    fAlpha = MathLib.Clamp01(fAlpha);
                    color.a = clr2.a = fAlpha;
                }
                return true;
            }
            return false;
        }
        return false;
    }

    private void CalculatePosition(CreavurePointer creavure)
    {
        // Places the arrow and head from the angle stored by IsOffscreen and rotates the arrow to
        // match it.
        float radians = creavure.fRadians;
        Transform transform = creavure.Arrow.transform;
        Vector2 scrSize;
        scrSize.x = Screen.width;
        scrSize.y = Screen.height;
        // Radians of the one we want
        float fTarget = radians;
        float fSin = Mathf.Sin(fTarget);
        float fCos = Mathf.Cos(fTarget);

        // Part 2
        Vector3 p;
        // Dividing by the diagonal's cosine and sine makes the axis that reaches the edge first
        // hit ±1, e.g. on 1920x1080 an angle of 0 gives p.x about 1.15, clamped to 1, and p.y 0.
        p.x = fCos / fIdealCos;
        p.y = fSin / fIdealSin;

        if (p.x > 1)
        {
            p.x = 1;
        }
        else if (p.x < -1)
        {
            p.x = -1;
        }
		
        if (p.y > 1)
        {
            p.y = 1;
        }
        else if (p.y < -1)
        {
            p.y = -1;
        }

        // Part 3
        float fWidth = creavure.Arrow.myTransform.localScale.x;
        Vector3 result;
        // Maps p from -1..1 onto positions half a widget width in from each edge, then normalises
        // to 0..1, e.g. width 1920, fWidth 64 and p.x 1 give (32 + 928 + 928) / 1920 = 0.983.
        result.x = fWidth * 0.5f + 0.5f * (scrSize.x - fWidth) * p.x + 0.5f * (scrSize.x - fWidth);
        result.y = fWidth * 0.5f + 0.5f * (scrSize.y - fWidth) * p.y + 0.5f * (scrSize.y - fWidth);
        result.x /= scrSize.x;
        result.y /= scrSize.y;
        result.z = 0f;

        // save the scale. Sigh.
        Vector3 temp = creavure.Arrow.myTransform.localScale;
        // Assign the rotation
        Vector3 rotation = transform.eulerAngles;
        // The arrow turns about z to match the pointing angle in degrees.
        rotation.z = radians * Mathf.Rad2Deg;
        transform.eulerAngles = rotation;
        creavure.Arrow.Position = result;
        // Restores the scale saved before the Position assignment, so the arrow keeps the scale it
        // had.
        creavure.Arrow.myTransform.localScale =  temp;

        // The head uses the same mapping with a wider inset, set by HeadOffsetScalar.
        fWidth = creavure.Head.myTransform.localScale.x * creavure.HeadOffsetScalar;
        Vector3 head;
        head.x = fWidth * 0.5f + 0.5f * (scrSize.x - fWidth) * p.x + 0.5f * (scrSize.x - fWidth);
        head.y = fWidth * 0.5f + 0.5f * (scrSize.y - fWidth) * p.y + 0.5f * (scrSize.y - fWidth);
        head.x /= scrSize.x;
        head.y /= scrSize.y;
        head.z = 0f;
        creavure.Head.Position = head;
    }

    #endregion
}
