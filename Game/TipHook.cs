/*
 * A UIButton that shows a NineGrid tip panel while the pointer is over it, optionally after
 * delayDisplayInSec. Several hooks can share one tip, and tip.tipHook records which hook last
 * filled it, so leaving one hook does not hide a tip that another has shown. With anchorMousePos
 * the tip follows the mouse every frame; otherwise it is placed once at tipPosition, and under
 * this button when the policy is InParent.
 */
using UnityEngine;

public class TipHook : UIButton
{
    // tip panel
    [SerializeField]
    private NineGrid tip;
    [SerializeField]
    private TextAnchor tipAnchor;
    [SerializeField]
    private Space tipPosSpace;
    [SerializeField]
    private bool anchorMousePos = false;
    [SerializeField]
    private PositionPolicy tipPosPolicy;
    [SerializeField]
    private Vector2 tipPosition;
    [SerializeField]
    private float delayDisplayInSec = 0;

    // tip text
    public string tipText;

    private  Transform tipParent;
    private bool showTip;

    private float countDown;

    protected override void Start()
    {
        base.Start();

        // The tip's original parent is kept so that each showing can reparent it back.
        tipParent = tip.root.transform.parent;
    }

    protected override void OnEnterButton()
    {
        base.OnEnterButton();
        // With a delay only the countdown starts. Leaving resets it to 0, so the tip appears only
        // if the pointer stays until it runs out.
        if (delayDisplayInSec > 0)
        {
            countDown = delayDisplayInSec;
            return;
        }

        ShowTip(true);
    }


    protected override void OnLeaveButton()
    {
        base.OnLeaveButton();
        ShowTip(false);
        countDown = 0;
    }

    public override void Update()
    {
        base.Update();

        if (countDown > 0)
        {
            countDown -= Time.deltaTime;
            // showTip keeps a tip that is already shown from being shown again when the countdown
            // passes zero.
            if (countDown <= 0 && !showTip)
            {
                ShowTip(true);
            }
        }
        if (showTip && anchorMousePos)
        {
            Vector2 position;
            if (tipPosSpace == Space.normalizeSpace)
            {
                // In normalizeSpace the mouse becomes a fraction of the screen, so (640, 360) on
                // 1280 by 720 gives (0.5, 0.5) before tipPosition is added as an offset.
                position = new Vector2((float)Input.mousePosition.x / Screen.width, (float)Input.mousePosition.y / Screen.height);
            }
            else
            {
                position = new Vector2((float)Input.mousePosition.x, (float)Input.mousePosition.y);
            }
            tip.root.Position = position + tipPosition;
            tip.root.BroadcastMessage("OnLayoutChanged", tip.root.Root, SendMessageOptions.DontRequireReceiver);
        }

    }

    public void ShowTip(bool show)
    {
        // Repeated calls with the same state do nothing, so leaving a hook that never showed its
        // tip cannot hide another hook's tip.
        if (showTip == show)
        {
            return;
        }

        // Showing always activates the panel. Hiding keeps it active only if it is already active
        // and was last filled by another hook.
        bool active = show ? true : (!show && tip.root.active && tip.tipHook != this) ? true : false;
        tip.root.gameObject.SetActiveRecursively(active);

        showTip = show;

        if (!show)
        {
            return;
        }

        tip.contentText = tipText;
        tip.root.Anchor = tipAnchor;
        tip.root.positionSpace = tipPosSpace;
        tip.root.positionPolicy = tipPosPolicy;
        // Resetting the parent first means a previous InParent hook's parenting does not carry
        // over.
        tip.root.transform.parent = tipParent;

        if (!anchorMousePos)
        {
            // use unity parent and scale sizing
            if (tipPosPolicy == PositionPolicy.InParent)
            {
                tip.root.transform.parent = transform;
            }

            tip.root.Position = tipPosition;
        }

        tip.root.BroadcastMessage("OnLayoutChanged", tip.root.Root, SendMessageOptions.DontRequireReceiver);

        // Records this hook as the owner, which the hide rule above checks.
        tip.tipHook = this;
    }
}
