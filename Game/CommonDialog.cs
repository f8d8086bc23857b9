/*
 * Queues messages and draws the one at the front as a centred 300 by 200 immediate-mode GUI box.
 * The box holds a text area or a picture and a row of buttons chosen by the dialog type. SetDialog
 * adds a message and makes the dialog visible. OnGUI redraws the head of the queue on every GUI
 * pass until a button is pressed, then calls the message's callback with the decision and its
 * params, dequeues it, and hides the dialog once the queue is empty. ShowDialog can also switch
 * the active player's object and controls off or on when the visible state changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CommonMessage
{
    public string message;
    public CommonDialog.Type dialogType;
    public Texture showPic;//only for dialogType = OK_PICTURE
    public Action<CommonDialog.Decision, object[]> callback;//property = null if no callback
    /// <summary>
    /// Handed to the callback together with the decision once a button is pressed.
    /// </summary>
    public object[] param;
}

public class CommonDialog : MonoBehaviour
{
    /// <summary>
    /// NULL means no button was pressed during the current OnGUI pass; every other value names the
    /// pressed button.
    /// </summary>
    public enum Decision
    {
        NULL,
        OK,
        YES,
        NO,
        CANCEL,
        FINISH,
    };

    public enum Type
    {
        OK,
        OK_CANCEL,
        YES_NO_CANCEL,
        FINISH_CANCEL,
        CANCEL,
        OK_PICTURE,
    };

    public bool Show
    {
        get { return showDialog; }
    }

    /// <summary>
    /// Shortcut for a plain text message with a single OK button and no callback.
    /// </summary>
    public void SetDialog(string message)
    {
        CommonMessage dialog = new CommonMessage();
        dialog.message = message;
        dialog.dialogType = Type.OK;
        SetDialog(dialog);
    }

    public void SetDialog(CommonMessage dialog)
    {
        // Messages wait in turn, so a SetDialog made while one is open does not replace it but is
        // shown after it is answered.
        dialogsQueue.Enqueue(dialog);
        // ShowDialog returns at once if already visible, so repeated calls here do not toggle the
        // player again.
        ShowDialog(true);
    }

    void Start()
    {
        // SetDialog and OnGUI use this queue, so neither can work before Start has run.
        dialogsQueue = new Queue<CommonMessage>();
    }

    void Update()
    {
    }

    void OnGUI()
    {
        // The head is only peeked, not removed, so the same message is redrawn on every GUI pass
        // until a decision is made.
        if (dialogsQueue.Count > 0)
        {
            CommonMessage currentDialog = dialogsQueue.Peek();
            Decision decision = Decision.NULL;

            // Centres the box on screen, e.g. on 1280x720 its group origin is (490, 260).
            GUI.BeginGroup(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 100, 300, 200));
            GUI.Box(new Rect(0f, 0f, 300f, 200f), string.Empty);


            // The picture is drawn only for OK_PICTURE with a texture set; OK_PICTURE without one
            // falls back to the message text.
            if (currentDialog.dialogType == Type.OK_PICTURE &&
                currentDialog.showPic != null)
                GUI.Label(new Rect(3f, 2, 294f, 150), currentDialog.showPic);            
            else
                GUI.TextArea(new Rect(3f, 2, 294f, 150), currentDialog.message);            

            switch (currentDialog.dialogType)
            {
                case Type.OK:
                case Type.OK_PICTURE:
                    {
                        // Button rects are relative to the group, so x 120 with width 70 roughly
                        // centres a single button in the 300-pixel box.
                        if (GUI.Button(new Rect(120, 170, 70, 30), "OK"))
                            decision = Decision.OK;
                    }
                    break;
                case Type.OK_CANCEL:
                    {
                        if (GUI.Button(new Rect(70, 170, 70, 30), "OK"))
                            decision = Decision.OK;
                        if (GUI.Button(new Rect(150, 170, 70, 30), "CANCEL"))
                            decision = Decision.CANCEL;
                    }
                    break;
                case Type.FINISH_CANCEL:
                    {
                        if (GUI.Button(new Rect(70, 170, 70, 30), "FINISH"))
                            decision = Decision.FINISH;
                        if (GUI.Button(new Rect(150, 170, 70, 30), "CANCEL"))
                            decision = Decision.CANCEL;
                    }
                    break;
                case Type.CANCEL:
                    {
                        if (GUI.Button(new Rect(120, 170, 70, 30), "CANCEL"))
                            decision = Decision.CANCEL;
                    }
                    break;
                case Type.YES_NO_CANCEL:
                    {
                        // Three 70-wide buttons at x 40, 120 and 200 spread across the box.
                        if (GUI.Button(new Rect(40, 170, 70, 30), "YES"))
                            decision = Decision.YES;
                        if (GUI.Button(new Rect(120, 170, 70, 30), "NO"))
                            decision = Decision.NO;
                        if (GUI.Button(new Rect(200, 170, 70, 30), "CANCEL"))
                            decision = Decision.CANCEL;
                    }
                    break;
            }

            GUI.EndGroup();


            {
                // The callback runs before the dequeue, so a dialog queued from inside the
                // callback lands behind the current one, which is then removed.
                if (decision != Decision.NULL)
                {
                    if (currentDialog.callback != null)
                    {
                        if (currentDialog.param == null)
                            currentDialog.callback(decision, null);
                        else
                            currentDialog.callback(decision, currentDialog.param);
                    }
                    dialogsQueue.Dequeue();
                    // The dialog is hidden, and the player possibly restored, only when no
                    // messages remain.
                    if (dialogsQueue.Count == 0)
                        ShowDialog(false);
                }
            }
        }    
    }

    void ShowDialog(bool show)
    {
        // The player is toggled only when the visible state actually changes.
        if (showDialog == show)
            return;

        showDialog = show;

        InterPlayer interPlayerTemp = LevelManager.Instance.ActivePlayer;
        // The active flag of the player's first child is taken as whether the player is currently
        // shown.
        bool bPlayerActive = interPlayerTemp.gameObject.transform.GetChild(0).gameObject.active;

        // && binds tighter than ||, so CanActivePlayer only gates the case of hiding the dialog
        // while the player is inactive; showing it while the player is active switches the player
        // off regardless.
        if ((show && bPlayerActive) || (!show && !bPlayerActive) && NestMenu.Instance.nestControl.CanActivePlayer)
        {
            // Flips the player's whole object tree and its controls to the opposite of their
            // current state.
            interPlayerTemp.gameObject.SetActiveRecursively(!bPlayerActive);
            interPlayerTemp.ActiveControl(!bPlayerActive);
        }
    }

    /// <summary>
    /// Logs a decision and queues an OK dialog whose text is the decision's name.
    /// </summary>
    void TestDecision(Decision decision)
    {
        Debug.Log(decision);
        CommonMessage testMessasge = new CommonMessage();
        testMessasge.message = decision.ToString();
        testMessasge.dialogType = Type.OK;
        SetDialog(testMessasge);
    }

    Queue<CommonMessage> dialogsQueue;
    /// <summary>
    /// Tracks whether the dialog is currently counted as visible; ShowDialog compares against it.
    /// </summary>
    bool showDialog = false;
}
