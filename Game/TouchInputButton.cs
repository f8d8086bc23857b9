/*
 * Implements an on-screen GUITexture button read by touch. On its first unpaused Update it
 * registers itself with TouchInputDriver for associatedAction. On each Update it hit-tests the
 * touches, tracking held state, press frame and held time, and it fades toward half its starting
 * alpha when left untouched. FixedUpdate turns the press frame into a once-per-press flag for
 * physics steps, and the driver's queries read these values through the properties.
 */
using UnityEngine;

[System.Serializable]
public class TouchBinding
{
    public GameInput.Action action = 0;
	public int touchNumber = 0;
    public int tapCount = 1;
    public float distanceThreshold = 50.0f;
}

[RequireComponent(typeof(GUITexture))]
public class TouchInputButton : ManagedCode
{
    public float TimeoutWait = 0.5f;
    public float TimeoutFade = 1.0f;
    private float fTimeoutTimer = 1.0f;
    private float fFadeTimer = 1.0f;

    // Input binding
    public GameInput.Action associatedAction;
    private GUITexture backingTexture = null;
    private bool buttonDown = false;
    private int downFrame = 0;
    private int lastFixedFrame = 0;
    private bool downThisUpdate = false;
    private bool downThisFixedUpdate = false;
    private bool bRegistered = false;
    private float fDownTime = 0f;
    private Color StartingColor;

    protected override void Start()
    {
        base.Start ();
        
        backingTexture = GetComponent<GUITexture>();

        Rect pixelInset = backingTexture.pixelInset;
        // Scales the inset from a 1024-pixel reference width: an inset 128 wide on a 2048-pixel
        // screen becomes 256. The height is then set to the width, keeping the button square.
        pixelInset.width = pixelInset.width / 1024.0f * Screen.width;
		pixelInset.height = pixelInset.width;
		backingTexture.pixelInset = pixelInset;

        StartingColor = backingTexture.color;
        fTimeoutTimer = TimeoutWait;
    }

    public void Update()
    {
        // While paused, only the Pause button keeps updating.
        if (TouchInputDriver.Instance == null || (PauseMenu.Instance.Paused && associatedAction != GameInput.Action.Pause))   // added instance checks cause sometimes we get a null instance still
            return;

        if (!bRegistered)
        {
            TouchInputDriver.Instance.RegisterTouchInputButton(this, associatedAction);
            bRegistered = true;
        }

        if (fTimeoutTimer > 0.0f)
            fTimeoutTimer -= Time.deltaTime;
        else
        {
            fFadeTimer -= Time.deltaTime;
            if (fFadeTimer < 0.0f)
                fFadeTimer = 0.0f;

            // After TimeoutWait seconds without a touch, the fraction falls from 1 to 0 over
            // TimeoutFade, which maps alpha from full to half. With TimeoutFade 1, after 0.5 s of
            // fading alpha is 0.75 of the starting alpha.
            float fAlpha = fFadeTimer / TimeoutFade;
            fAlpha = 0.5f * fAlpha + 0.5f;

            Color ObjectColor = backingTexture.color;
            ObjectColor.a = fAlpha * StartingColor.a;
            backingTexture.color = ObjectColor;
        }

        int nCount = Emulator_MouseToTouch.touchCount;
        bool bDown = false;
        downThisUpdate = false;
        for (int i = 0; i < nCount; ++i)
        {
            Touch touch = Emulator_MouseToTouch.GetTouch(i);
			if (backingTexture.HitTest(touch.position))
            {
                bDown = true;
                fDownTime += Time.deltaTime;
                fTimeoutTimer = TimeoutWait;
                fFadeTimer = TimeoutFade;
                backingTexture.color = StartingColor;

                // On the first frame of a press, the time just added is discarded and the press
                // frame is recorded for FixedUpdate.
                if (!buttonDown)
                {
                    fDownTime = 0.0f;
                    downThisUpdate = true;
                    downFrame = Time.frameCount;
                }

                buttonDown = true;
                    // The first touch that hits ends the scan, so extra touches on the same button
                    // change nothing.
                    break;
            }
        }

        if (!bDown)
            buttonDown = false;
    }

    public void FixedUpdate()
    {
        // The flag is true only in the first fixed step after a new press frame. For a press at
        // frame 100 after an earlier one at 40, the first step gives true and stores 100, and
        // later steps give false.
        downThisFixedUpdate = buttonDown && !(downFrame == lastFixedFrame);
        lastFixedFrame = downFrame;
    }

    public bool ButtonDown { get { return buttonDown; } }
    public bool DownThisUpdate { get { return downThisUpdate; } }
    public bool DownThisFixedUpdate { get { return downThisFixedUpdate; } }
    public int ButtonDownFrame { get { return downFrame; } }
    public float ButtonDownLength { get { return fDownTime; } }
    public Vector2 PixelWidth { get { Rect rect = backingTexture.pixelInset; return new Vector2(rect.width, rect.height); } }
    public GUITexture GuiTexture { get { return backingTexture; } }
}
