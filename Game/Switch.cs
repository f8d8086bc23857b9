/*
 * One switch in a group run by a SwitchMaster. Activate passes each hit to the master, which marks
 * and counts the switch. A switch with a timeout starts it when the player leaves. A timed master
 * then ticks that timeout through DecrementTimer, and the switch clears itself when it runs out.
 * The switch also answers the master's messages with audio: each hit plays a note pitched by how
 * many switches are active, and completion plays a chord at the last pitch chosen.
 */
using UnityEngine;

public class Switch : MuseBehaviour {
    private const string TIMER_NAME = "timeout";

    [SerializeField]
    protected float timeoutTime;

    private NamedTimers timers;
    private NamedTimerData timeoutTimer;

    private bool activated;
    private SwitchMaster master;

    private int activatedOrder;
    private bool justActivated;

    public bool editorActivate;
    
    [SerializeField]
    private AudioSource src;

    [SerializeField]
	private AudioSource chordSrc;

	private float pitch = 0.5f;

    protected override void Awake() {
        base.Awake();
        timers = new NamedTimers();
        timeoutTimer = timers.CreateTimer(TIMER_NAME);
    }

    public void Activate() {
        // Hits are ignored until a master has assigned itself, and again once the group is
        // complete.
        if (Master != null && !Master.Complete) {
            Master.SwitchWasHit(this);
        }
    }

    public void PlayerLeft() {

        if (activated && Timed) {
            timeoutTimer.Start(timeoutTime);
        }

        if (Master != null) {
            Master.StartCountdown(this);
        }
    }

    public void DecrementTimer(float dT) {
        if (Timed) {
            timeoutTimer.Update(dT);
            // The master reads this cleared flag as a failure in its Update.
            if (timeoutTimer.FinishedThisUpdate) {
                Activated = false;
            }
        }
    }

    public void SwitchActivated() {
        if (src != null && src.clip != null && !src.isPlaying) {
            // activeCount already includes this hit. With count 3, the first hit plays at 0.56123
            // and the second at 0.74915004, and the final hit only sets 1.0. With four or more
            // switches, only the last four hits change the pitch. Earlier hits keep this switch's
            // previous value, which starts at 0.5.
            switch (Master.count) {
                case 1:
                    pitch = 1.0f;
                    break;
                case 2:
                    if (Master.activeCount == 1) {
                        pitch = 0.74915004f;
                    } else {
                        pitch = 1.0f;
                    }
                    break;
                case 3:
                    if (Master.activeCount == 1) {
                        pitch = 0.56123f;
                    } else if (Master.activeCount == 2) {
                        pitch = 0.74915004f;
                    }  else {
                        pitch = 1.0f;
                    }
                    break;
                case 4:
                default:
                    if (Master.activeCount == Master.count-3) {
                        pitch = 0.56123f;
                    }
                    if (Master.activeCount == Master.count-2) {
                        pitch = 0.62996f;
                    } else if (Master.activeCount == Master.count-1) {
                        pitch = 0.74915004f;
                    } else if (Master.activeCount == Master.count) {
                        pitch = 1.0f;
                    }
                    break;
            }
            src.pitch = pitch;
            // The final hit plays nothing here; SwitchComplete plays the chord at that pitch
            // instead.
            if (Master.count != Master.activeCount) {
                src.Play();
            }
        }
    }

    public void SwitchComplete() {
        if (chordSrc != null && chordSrc.clip != null ) {
            chordSrc.pitch = pitch;
            chordSrc.Play();
        }
    }

    public SwitchMaster Master {
        get { return master; }
        set { master = value; }
    }

    public int ActivatedOrder {
        get { return activatedOrder; }
        set { activatedOrder = value; }
    }

    public void Reset() {
        activatedOrder = 0;
        Activated = false;
    }

    public bool Activated { 
		get { return activated; }
        set { activated = value; }
    }

    public bool Timed {
        get { return timeoutTime > 0; }
    }

    public float TimerProgress {
        get { return timeoutTimer.NormalizedProgress; }
    }

    protected override void CollectDependencies() {
        base.CollectDependencies();
    }
}
