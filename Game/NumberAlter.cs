/*
 * Displays an item's change as a floating label. SetAlter makes the UILabel opaque, writes the
 * signed number and puts it at initPos, then Update slides it toward targetPos along one axis at
 * speed units per second. Once sliding starts, ShowTime waits showTime seconds and turns on
 * fading, which lowers alpha at fadoutSpeed per second until it reaches zero and clears show.
 * Initialize resets the label to invisible and idle.
 */
using UnityEngine;
using System.Collections;

public class NumberAlter : MonoBehaviour {
    [SerializeField]
    private float initPos;
    [SerializeField]
    private bool horizontalSlide = true;
    [SerializeField]
    private float targetPos = 1.0f;
    [SerializeField]
    private float speed = 0.5f;
    [SerializeField]
    private float showTime = 3.0f;
    [SerializeField]
    private float fadoutSpeed = 0.2f;

    protected bool move;
    protected bool fadout;

    public bool show { get; set; }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
        if (move)
        {
            UILabel label = GetComponent<UILabel>();
            if (label == null)
            {
                MuseLog.LogWarning("There is not UILabel");
                move = false;
                return;
            }

            // Each frame steps at most speed times deltaTime toward targetPos and snaps onto it
            // when the step would overshoot, which ends the move. Example: speed 0.5 at 60 fps
            // steps about 0.0083 per frame, so moving from 0 to 1 takes about two seconds.
            float ori = horizontalSlide ? label.Position.x : label.Position.y;
            float leftDistance = targetPos - ori;
            float pos = (leftDistance > 0) ? Time.deltaTime * speed : -Time.deltaTime * speed;
            if (Mathf.Abs(pos) > Mathf.Abs(leftDistance))
            {
                pos = leftDistance;
                move = false; // make ui fadout;
            }

            ori += pos;
            label.Position = horizontalSlide ? new Vector2(ori, label.Position.y) : new Vector2(label.Position.x, ori);
            // A coroutine is started on every moving frame, so fading begins showTime seconds
            // after the move starts, and each pending coroutine sets fadout again when it fires.
            StartCoroutine(ShowTime());
        }

        if (fadout)
        {
            UILabel label = GetComponent<UILabel>();
            if (label == null)
            {
                MuseLog.LogWarning("There is not UILabel");
                move = false;
                return;
            }

            float alter = label.TextColor.a;
            float leftDistance = 0.0f - alter;
            // Alpha only goes down. At fadoutSpeed 0.2 an opaque label takes five seconds to
            // vanish, and the last step lands exactly on zero.
            float pos = -Time.deltaTime * fadoutSpeed;
            if (Mathf.Abs(pos) > Mathf.Abs(leftDistance))
            {
                pos = leftDistance;
                fadout = false;
                show = false;
            }

            alter += pos;
            label.TextColor = new Color(label.TextColor.r, label.TextColor.g, label.TextColor.b, alter);
            label.SendMessage("OnLayoutChanged", label.Root);
        }
    }

    public virtual void Initialize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label == null)
        {
            MuseLog.LogWarning("There is not UILabel");
            return;
        }

        label.TextColor = new Color(label.TextColor.r, label.TextColor.g, label.TextColor.b, 0.0f);
        label.SendMessage("OnLayoutChanged", label.Root);
        show = false;
        move = false;
        fadout = false;
    }

    /// <summary>
    /// Matches the inventory update handler signature, and itemId is not used. Negative values
    /// print with their own minus sign, while zero and positive values get a plus: -3 shows "-3"
    /// and 0 shows "+0". Clearing fadout stops a running fade, but coroutines from the last move
    /// still fire later.
    /// </summary>
    public virtual void SetAlter(int itemId, int alter)
    {
        if (this == null) return;
        UILabel label = GetComponent<UILabel>();
        if (label == null)
        {
            MuseLog.LogWarning("There is not UILabel");
            return;
        }

        label.TextColor = new Color(label.TextColor.r, label.TextColor.g, label.TextColor.b, 1.0f);

        // set the prefix "+" char which will call OnLayoutChanged()
        label.Text = (alter < 0) ? (string.Empty + alter) : ("+" + alter);

        // set UILabel position:
        label.Position = horizontalSlide ? new Vector2(initPos, label.Position.y) : new Vector2(label.Position.x, initPos);

        show = true;
        move = true;
        fadout = false;
    }

    private IEnumerator ShowTime()
    {
        yield return new WaitForSeconds(showTime);
        fadout = true;
    }
}
