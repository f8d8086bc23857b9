/*
 * Coordinates a group of switches. It counts hits, enforces hit order when ordered, and can treat
 * a second hit on an active switch as a failure. It also ticks switch timeouts when timed, and
 * declares the group complete once every switch is active. Results are broadcast with SendMessage
 * under fixed names, and no receiver is required to handle them. After completion, an optional
 * timer resets the whole group; failures reset the group first and then announce the failure.
 */
using System.Collections.Generic;
using UnityEngine;

[MuseCopyable]
public class SwitchMaster : MuseBehaviour {
    private const string TIMER_NAME = "timeout";

    private const string AUTOTIMEOUT_NAME = "autoreset";

    [SerializeField]
    private bool ordered;

    [SerializeField]
    private bool timed;

    [SerializeField]
    private bool doubleHitCausesFailure;

    [SerializeField]
    private float autoResetTimeInSeconds;

    [SerializeField]
    private Switch[] switches;

    [SerializeField]
    private List<SwitchResponder> otherResponders;

    public bool editorCauseComplete;

    public bool editorCauseReset;

    private bool complete;
    private int _activeCount;
    private int lastOrdered;

    private NamedTimers timerStore;
    private NamedTimerData autoresetTimer;

    public Switch[] Switches {
        get { return switches; }
    }

    public void SwitchWasHit(Switch target) {
        // A repeat hit on an active switch never counts again. With neither option set, the hit is
        // ignored.
        if (target.Activated) {
            if (doubleHitCausesFailure) {
                DoubleHitFailure(target);
            }
            else if (timed) {
                // A timed group re-sends SwitchActivated for the repeat hit without changing
                // activeCount.
                SwitchSendMessage("SwitchActivated", target);
            }
        } else {
            // Records the hit order starting from 0. An ordered group must be hit in array order.
            target.ActivatedOrder = lastOrdered;
            target.Activated = true;
            lastOrdered++;
            bool needOrderReset = false;
            bool allHit = true;
            // Only activated switches are checked for order. For example, with ordered switches A,
            // B, C, hitting B first gives B order 0 at index 1, so the group resets. The loop
            // stops at the first mismatch, which can leave allHit true, but allHit is only used
            // when no reset is needed.
            for (int i = 0; !needOrderReset && i < switches.Length; i++) {
				if (!switches[i].Activated) {
                    allHit = false;
                } else if (ordered && switches[i].ActivatedOrder != i) {
                    needOrderReset = true;
                }
            }

            if (!needOrderReset) {
                // The count is raised only after the order check passes, so handlers see
                // activeCount including this hit.
                _activeCount++;
                SwitchSendMessage("SwitchActivated", target);
                if (allHit) {
                    ActivateMaster();
                }
            } else {
                OrderFailure(target);
            }
        }
    }

    public void StartCountdown(Switch s) {
        SwitchSendMessage("SwitchCountdown", s);
    }

    public bool Complete {
        get { return complete; }
    }

    public void ActivateMaster() {
        // Repeated calls do nothing until a reset clears complete.
        if (!complete) {
            complete = true;
            if (AutoResets) {
                autoresetTimer.Start(autoResetTimeInSeconds);
            }
            AllSendMessage("SwitchComplete");
        }
    }

    public int count {
        get { return switches.Length; }
    }

    public int activeCount {
        get { return _activeCount; }
    }

    public float normalizedProgress {
        // With 2 of 4 switches active this gives 0.5. An empty array gives 0/0, which is NaN.
        get { return ((float) activeCount)/((float) count); }
    }

    #region PRIVATE METHODS

    protected override void Awake() {
        base.Awake();
        timerStore = new NamedTimers();
        autoresetTimer = timerStore.CreateTimer(AUTOTIMEOUT_NAME);
        // Until this assignment runs, switches have no master and Activate ignores their hits.
        for (int i = 0; i < switches.Length; i++) {
    		switches[i].Master = this;
        }
    }

    protected void Update() {
        timerStore.Update();

        // Switch timeouts tick only while the group is incomplete and timed. After completion,
        // only the auto-reset timer matters.
        if (complete) {
            if (AutoResets && autoresetTimer.FinishedThisUpdate) {
                MuseLog.Log("System is Resetting");
                ResetSystem();
            }
        } else if (Timed) {
            float dT = Time.deltaTime;
            for (int i = 0, len = switches.Length; i < len; i++) {
                Switch hold = switches[i];
                if (hold != null && hold.Activated) {
                    hold.DecrementTimer(dT);
                    // DecrementTimer may have cleared the flag this frame, which counts as a
                    // failure and takes the switch out of activeCount.
                    if (!hold.Activated) {
                        _activeCount--;
                        SwitchSendMessage("SwitchFailed", hold);
                    }
                }
            }
        }
    }

    private void OrderFailure(Switch s) {
        // Because the reset comes first, receivers get SwitchSystemReset before SwitchFailed and
        // SwitchOrderFailed.
        ResetSystem();
        AllSendMessage("SwitchFailed", s);
        AllSendMessage("SwitchOrderFailed", s);
    }

    private void DoubleHitFailure(Switch s) {
        ResetSystem();
        AllSendMessage("SwitchFailed", s);
        AllSendMessage("SwitchDoubleHitFailed", s);
    }

    private void ResetSystem() {
        // Clearing the counters means the next hit gets order 0 again.
        complete = false;
        _activeCount = 0;
        lastOrdered = 0;

        for (int i = 0; i < switches.Length; i++) {
            switches[i].Reset();
        }

        AllSendMessage("SwitchSystemReset");
    }

    private void ActivateSwitch(Switch sw) {
    }


    private void SwitchSendMessage(string messageName, Switch target) {
        // Reaches this object, the hit switch and the extra responders, but not the other
        // switches.
        SendMessage(messageName, target, SendMessageOptions.DontRequireReceiver);
        target.SendMessage(messageName, target, SendMessageOptions.DontRequireReceiver);
        for (int i = 0, len = otherResponders.Count; i < len; i++) {
            otherResponders[i].SendMessage(messageName, target, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void AllSendMessage(string messageName) {
        // Passes the master itself as the argument; the overload below passes the switch instead.
        SendMessage(messageName, this, SendMessageOptions.DontRequireReceiver);
        for (int i = 0, len = switches.Length; i < len; i++) {
            switches[i].SendMessage(messageName, this, SendMessageOptions.DontRequireReceiver);
        }
        for (int i = 0, len = otherResponders.Count; i < len; i++) {
            otherResponders[i].SendMessage(messageName, this, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void AllSendMessage(string messageName, Switch s) {
        SendMessage(messageName, s, SendMessageOptions.DontRequireReceiver);
        for (int i = 0, len = switches.Length; i < len; i++) {
            switches[i].SendMessage(messageName, s, SendMessageOptions.DontRequireReceiver);
        }
        for (int i = 0, len = otherResponders.Count; i < len; i++) {
            otherResponders[i].SendMessage(messageName, s, SendMessageOptions.DontRequireReceiver);
        }
    }

    private bool Timed {
        get { return timed; }
    }

    private bool AutoResets {
        // A time of zero or less turns auto-reset off.
        get { return autoResetTimeInSeconds > 0; }
    }

    #endregion
}
