/*
 * Keeps the current missions in a dictionary keyed by mission id and drives the scene's mission
 * buttons from it. Start collects the buttons, and setting IsShow hands them missions in
 * dictionary order. AddNewMission stores a mission and runs a coroutine that moves the buttons
 * down and gives waiting ids to free slots, while CompleteMission passes a mission to the reward
 * UI. ProgressMission queues ids that some button holds, and Update shows one queued id at a time
 * as a line and a label beside its button, for newProgressPeriod seconds of shown time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NestMissionMenu : MonoBehaviour
{
    // Init missions:
    private Dictionary<int, Mission> curMissions = new Dictionary<int, Mission>(); // mission id: mission

    private bool isFirstLogin = true;

    private bool isAddingNewMission = false;
    public bool IsAddingNewMission
    {
        get { return isAddingNewMission; }
        set { isAddingNewMission = value; }
    }

    private static NestMissionMenu instance;
    public static NestMissionMenu Instance
    {
        get
        {
            // The lookup takes the first object tagged Nest that carries this component. If none
            // does, the last GetComponent result leaves instance null, and the search runs again
            // on the next access.
            if (instance == null)
            {
                GameObject[] objs = GameObject.FindGameObjectsWithTag("Nest");
                foreach (GameObject obj in objs)
                {
                    instance = obj.GetComponent<NestMissionMenu>();
                    if (instance != null)
                    {
                        return instance;
                    }
                }
            }
            return instance;
        }
    }

    public MoreMissionMenu moreMissionMenu { get; set; }
    /// <summary>
    /// Filled once in Start. ProgressMission, MoveMissionIcons, Update and IsMouseOverButton loop
    /// over it without a null check, so Start must run before them.
    /// </summary>
    private NestMissionBtn[] AllMissionBtns;

    public Texture moreMissionImg;  // the image of "more mission..."

    private bool isShow;

    public Dictionary<int, Mission> AllMissions { get { return curMissions; } }
    public bool IsShow
    {
        get { return isShow; }
        set
        {
            isShow = value;

            if (AllMissionBtns != null)
            {
                // first disable AllMissionBtns for resetting the properties:
                foreach (NestMissionBtn tempBtn in AllMissionBtns)
                {
                    tempBtn.enableToShow = false;
                }

                // according curMissions to write new AllMissionBtns:
                int i = 0;
                // Example: with three missions and five buttons, buttons 0 to 2 get orders 0 to 2
                // and a mission id, and buttons 3 and 4 keep enableToShow false. A null slot still
                // uses up its index, so the mission for that key gets no button.
                foreach (int key in curMissions.Keys)
                {
                    if (i < AllMissionBtns.Length && AllMissionBtns[i] != null)
                    {
                        AllMissionBtns[i].order = i;
                        AllMissionBtns[i].IsShow = isShow;
                        AllMissionBtns[i].enableToShow = true;

                        AllMissionBtns[i].MissionId = curMissions[key].missionId;
                    }
                    else if (i >= AllMissionBtns.Length)
                    {
                        // Missions beyond the number of buttons are left without one.
                        break;
                    }
                    i++;
                }
            }

            MuseLog.Log("[Info] Set NestMissionMenu.IsShow to: " + isShow);
        }
    }

    /// <summary>
    /// Lowered by one at the end of each MoveMissionIcons run.
    /// </summary>
    public int newAddedCounter;
    /// <summary>
    /// Ids added by AddNewMission that still wait for a button slot. MoveMissionIcons takes the
    /// first one each time and removes it.
    /// </summary>
    public List<int> newAddedIds = new List<int>();

    public bool IsFirstLogin
    {
        get { return isFirstLogin; }
        set { isFirstLogin = value; }
    }

    private int lastOrder = 5;
    public int LastOrder
    {
        get { return lastOrder; }
        set { lastOrder = value; }
    }

    // add new mission when user login
    public void AddNewMissionWhenLogin(int missionId, Mission in_mission)
    {
        if (!curMissions.ContainsKey(missionId))
        {
            curMissions.Add(missionId, in_mission);

            MuseLog.Log("[Info] Add mission ID: " + missionId + ", now there is(are) " + curMissions.Count + " mission(s)");
        }
    }

    /// <summary>
    /// Unlike the login path, a new id is also queued in newAddedIds and starts its own
    /// MoveMissionIcons coroutine, while a duplicate id does neither. index is only logged.
    /// </summary>
    public void AddNewMission(int missionId, Mission in_mission, int index)
    {
        MuseLog.Log("[Enter] NestMissionMenu::AddNewMission(), mission id: " + missionId);

        if (!curMissions.ContainsKey(missionId))
        {
            curMissions.Add(missionId, in_mission);

            newAddedIds.Add(missionId);
            StartCoroutine(MoveMissionIcons(index));

            MuseLog.Log("[Info] Add mission ID: " + missionId + ", now there is(are) " + curMissions.Count + " mission(s)");
        }

        MuseLog.Log("[Leave] NestMissionMenu::AddNewMission()");
    }

    /// <summary>
    /// The completed mission stays in curMissions and is handed to the reward UI, which is then
    /// shown. Unknown ids only log.
    /// </summary>
    public void CompleteMission(int missionId)
    {
        MuseLog.Log("[Enter] NestMissionMenu::CompleteMission(), mission Id: " + missionId);

        if (curMissions.ContainsKey(missionId))
        {
            curMissions[missionId].completed = true;

            MissionRewardUI.Instance.RewardQueue.Enqueue(GetMissionById(missionId));
            MissionRewardUI.Instance.IsShow = true;

            MuseLog.Log("[Info] Complete mission ID: " + missionId);
        }

        MuseLog.Log("[Leave] NestMissionMenu::CompleteMission()");
    }

    /// <summary>
    /// Ids waiting for the progress indicator. Update moves one into newProgressId and sets gotMid
    /// until that indicator has run.
    /// </summary>
    private Queue<int> newProgressQueue = new Queue<int>();
    private int newProgressId = -1;
    public HintLabel NewProgressText;
    public LineRenderer LineIndicator;
    /// <summary>
    /// Used when the text table has no entry for the new-progress key.
    /// </summary>
    private string newProgressStrDefault = "New Progress!";
    public float newProgressPeriod = 10.0f;
    private float lineIndicatorTimer;
    private bool gotMid;
    /// <summary>
    /// Only an id currently held by a button is queued. An id held by two buttons is queued twice,
    /// and an id held by none is dropped.
    /// </summary>
    public void ProgressMission(int missionId)
    {
        MuseLog.Log("[Enter] NestMissionMenu::ProgressMission(), mission Id: " + missionId);

        foreach (NestMissionBtn tempBtn in AllMissionBtns)
        {
            if (missionId == tempBtn.MissionId)
            {
                MuseLog.Log("[Info] Show new progress bar beside the icon with mission ID: " + missionId);
                newProgressQueue.Enqueue(missionId);
            }
        }

        MuseLog.Log("[Leave] NestMissionMenu::ProgressMission()");
    }

    /// <summary>
    /// Called every frame while an indicator runs, with time being the seconds it has run. Places a
    /// three-point line in front of the button's world position and a label bobbing 10 pixels above
    /// and below an offset of 65, 28 from the button's screen corner.
    /// </summary>
    void ShowNewProgress(Vector2 btnPos2D, Vector3 btnPos, int btnOrder, float time)
    {
        if(!LineIndicator.renderer.enabled)
        {
            LineIndicator.renderer.enabled = true;
        }

        // Example: at time 0.3, sin(1.5) is about 1.0, so the label sits near 65, 38. The bob
        // repeats about every 1.26 seconds, and the texture scroll drifts slowly within plus or
        // minus 0.15.
        float sinTime = time * 5.0f;
        float sinTime2 = Mathf.Sin(time * 0.25f);
        float textOffset = Mathf.Sin(sinTime);

        LineIndicator.SetPosition(0, btnPos + new Vector3(0.0f, 0.5f, 0.9f));
        LineIndicator.SetPosition(1, btnPos + new Vector3(0.0f, 0.5f, 2.9f));
        LineIndicator.SetPosition(2, btnPos + new Vector3(0.0f, 0.5f, 4.5f));

        NewProgressText.SetPosition(btnPos2D + new Vector2(65.0f, 28.0f + textOffset * 10.0f));
        LineIndicator.renderer.material.mainTextureOffset = new Vector2(0.15f * sinTime2, 0.0f);

        string label;
        // The text is looked up on every call, with the default string used when the key is
        // missing.
        if (MuseSingleton<QuerySystem>.Instance.AllTextsProxy("ui_left_mission_new_progress", out label))
        {
            NewProgressText.guiText.text = label;
        }
        else
        {
            NewProgressText.guiText.text = newProgressStrDefault;
        }
    }

    void HideNewProgress()
    {
        // Update calls this every frame when no indicator is running or the menu is hidden.
        LineIndicator.renderer.enabled = false;
        NewProgressText.guiText.text = string.Empty;
    }

    /// <summary>
    /// With more than five missions, this first polls every 0.2 seconds until buttons holding a
    /// mission finish moving right. It then starts every button moving down, gives the first button
    /// with order -1 the first waiting id, and, with more than five missions, gives the next
    /// waiting id to the button of order 3. It ends once all buttons report adding finished.
    /// </summary>
    IEnumerator MoveMissionIcons(int index)
    {
        MuseLog.Log("[Enter] MoveMissionIcons(), index: " + index);

        // if there are more than 5 missions
        if (NumOfMissions() > 5)
        {
            // wait for moving complete ...
            while (IsBtnMovingRight())
            {
                yield return new UnityEngine.WaitForSeconds(0.2f);
            }
        }

        // Only the first button with order -1 is handled. Later ones with order -1 are skipped, so
        // their move mode, color and id stay unchanged.
        bool changeNewAddedOrder = false;

        foreach (NestMissionBtn tempBtn in AllMissionBtns)
        {
            if (tempBtn.order == -1)
            {
                if (!changeNewAddedOrder)
                {
                    tempBtn.IsFadeout = false;
                    tempBtn.MoveMode = MissionBtnMoveMode.DOWN;
                    tempBtn.enableToShow = true;
                    tempBtn.gameObject.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);

                    // The loop reads just the first list element. When no id is waiting, the
                    // button keeps its current id and the Remove below does nothing.
                    foreach (int newMissionId in newAddedIds)
                    {
                        tempBtn.MissionId = newMissionId;
                        tempBtn.SetIsShow(true);
                        break;
                    }

                    newAddedIds.Remove(tempBtn.MissionId);
                }
                changeNewAddedOrder = true;
            }
            else
            {
                // change mission id for button 4:
                if (curMissions.Count > 5 && tempBtn.order == 3)
                {
                    foreach (int newMissionId in newAddedIds)
                    {
                        tempBtn.MissionId = newMissionId;
                        break;
                    }
                    newAddedIds.Remove(tempBtn.MissionId);
                }

                tempBtn.IsFadeout = false;
                tempBtn.MoveMode = MissionBtnMoveMode.DOWN;
                tempBtn.enableToShow = true;
                tempBtn.gameObject.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            }
        }

        // wait for moving complete ...
        while (IsBtnMovingDown())
        {
            yield return new UnityEngine.WaitForSeconds(0.2f);
        }

        newAddedCounter--;

        MuseLog.Log("[Leave] MoveMissionIcons(), index: " + index + ", newAddedCounter: " + newAddedCounter);
    }

    /// <summary>
    /// Buttons without a mission count too, so every button has to report IsAddingFinish.
    /// </summary>
    private bool IsBtnMovingDown()
    {
        foreach (NestMissionBtn tempBtn in AllMissionBtns)
        {
            if (tempBtn.IsAddingFinish == false)
            {
                return true;
            }
        }

        return false;
    }

    private bool IsBtnMovingRight()
    {
        foreach (NestMissionBtn tempBtn in AllMissionBtns)
        {
            // A MissionId of -1 marks an empty slot, which is not waited for.
            if (tempBtn.MissionId != (-1) && tempBtn.MovingRightFinish == false)
            {
                return true;
            }
        }

        return false;
    }

    void Start()
    {
        // The button array is collected only here, and every later loop over buttons reads this
        // array.
        AllMissionBtns = GameObject.FindObjectsOfType(typeof(NestMissionBtn)) as NestMissionBtn[];
        moreMissionMenu = GameObject.FindObjectOfType(typeof(MoreMissionMenu)) as MoreMissionMenu;
    }

    public int NumOfMissions()
    {
        return curMissions.Count;
    }

    public Mission GetMissionById(int id)
    {
        if (curMissions.ContainsKey(id))
        {
            return curMissions[id];
        }
        // Unknown ids give null, which CompleteMission never passes on since it checks the key
        // first.
        return null;
    }

    public void ClearAllMissions()
    {
        // Only the dictionary is emptied. Buttons keep their ids until IsShow is set again, and
        // newAddedIds is untouched.
        curMissions.Clear();
    }

    void Update()
    {
        // A queued id is taken only while no indicator is running.
        if (!gotMid && newProgressQueue.Count > 0)
        {
            newProgressId = newProgressQueue.Dequeue();

            lineIndicatorTimer = 0.0f;
            gotMid = true;
        }

        if (this.isShow)
        {
            // Example: with newProgressPeriod 10 and two ids queued, the second indicator starts
            // about 10 seconds of shown time after the first. While the menu is hidden the timer
            // stands still and gotMid stays set, so the same indicator resumes when it shows
            // again.
            if (gotMid && lineIndicatorTimer < newProgressPeriod)
            {
                foreach (NestMissionBtn tempBtn in AllMissionBtns)
                {
                    if (newProgressId == tempBtn.MissionId)
                    {
                        // The bottom-left corner of the button's pixel inset is its screen
                        // position. It is turned into a world point at a depth of the camera's x
                        // position minus 5.
                        Vector2 p = new Vector2(tempBtn.guiTexture.pixelInset.xMin, tempBtn.guiTexture.pixelInset.yMin);
                        Vector3 realPos = NestMenu.Instance.mainCam.ScreenToWorldPoint(new Vector3(p.x, p.y, NestMenu.Instance.mainCam.transform.position.x - 5.0f));

                        ShowNewProgress(p, realPos, tempBtn.order, lineIndicatorTimer);
                    }
                }

                // If no button holds newProgressId any more, nothing is placed but the timer still
                // runs out.
                lineIndicatorTimer += Time.deltaTime;
            }
            else
            {
                HideNewProgress();
                gotMid = false;
            }
        }
        else
        {
            HideNewProgress();
        }
    }

    public bool IsMouseOverButton()
    {
        foreach (NestMissionBtn button in AllMissionBtns)
        {
            if (button.isMouseOver)
            {
                return true;
            }
        }
        return false;
    }
}
