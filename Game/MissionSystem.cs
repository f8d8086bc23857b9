/*
 * Turns the server's mission list and later pushed mission updates into Mission objects and hands
 * them to the mission menus. Initialize registers OnGetMissions under the "getMissions" name once,
 * and GetMissions then sends that request. OnGetMissions parses each returned mission and its
 * goals and rewards with GoalsParser and RewardParser. It then fills NestMissionMenu and marks
 * MoreMissionMenu and DetailedMissionMenu as loaded. MissionJsDataHandler reuses the same parsers
 * for pushed batches and, depending on its mode string, adds, completes or progresses missions in
 * NestMissionMenu.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using LitJson;
using UnityEngine;


/// <summary>
/// Data for one mission as built by the parsers below; missionId stays 0 when no parsable id
/// arrives, and no code here sets completed.
/// </summary>
public class Mission
{
    public int                  missionId = 0;
    public string               icon;
    public string               nameText;
    public string               descriptionText;
    public string               deadline;
    public bool                 completed = false;
    public List<MissionGoal>    goals = new List<MissionGoal>();
    public List<MissionReward>  rewards = new List<MissionReward>();
}

public class MissionSystem : SystemBase<MissionSystem>
{
    private const string        ServerSysName = "MissionHandler";
    /// <summary>
    /// The same name is used both to send the request and to register the reply callback, so the
    /// two must match.
    /// </summary>
    private const string        ServerFuncGetMissions = "getMissions";

    public MissionSystem()
    {
    }

    public override void Initialize()
    {
        MuseLog.Log("[Enter] MissionSystem::Initialize()");
        // Guard so that a second call does not register OnGetMissions twice.
        if (isInitialize)
        {
            MuseLog.Log("[Info] MissionSystem is Initialized.");
            return;
        }
        systemName = ServerSysName;

        RegisterCallback(ServerFuncGetMissions, new MessageHandler(this.OnGetMissions));
        MuseLog.Log("[Info] Regist callback OnGetMissions.");

        isInitialize = true;
        MuseLog.Log("[Leave] MissionSystem::Initialize()");
    }

    private void OnGetMissions(string action, bool success, JsonData data, string error)
    {
        MuseLog.Log("[Enter] MissionSystem::OnGetMissions()");
        // On failure nothing reaches the menus and the "done" flags stay unset, so those menus
        // keep waiting.
        if (!success)
        {
            MuseLog.LogError("[Error] Connection failed from server");
            MuseLog.LogError("Error msg: " + error);
        }
        else
        {
            // The reply is iterated as an array in which each element is one mission object.
            foreach(JsonData mission in data)
            {
                Mission temp = new Mission();
                int IntParser = -1;
                // A missing, null or non-numeric id leaves missionId at 0, so such missions all
                // share key 0 when added below.
                if (mission.Contains("id") && mission["id"] != null)
                {
                    if (int.TryParse(mission["id"].ToString(), out IntParser))
                    {
                        temp.missionId = IntParser;
                    }
                }             
                if (mission.Contains("icon") && mission["icon"]!=null)
                {   
                    temp.icon = mission["icon"].ToString();       
                }
                else
                {
                    // Missions without an icon get a fixed fallback icon name.
                    temp.icon = "DefaultMissionIcon";
                }
                if (mission.Contains("nameText") && mission["nameText"]!=null)
                {   
                    temp.nameText = mission["nameText"].ToString();       
                }
                if (mission.Contains("descriptionText") && mission["descriptionText"]!=null)
                {   
                    temp.descriptionText = mission["descriptionText"].ToString();       
                }
                if (mission.Contains("goals"))
                { 
                    // The out argument replaces the Mission's default empty list with a freshly
                    // parsed one.
                    GoalsParser(mission["goals"], out temp.goals);
                }
                if (mission.Contains("rewards"))
                { 
                    RewardParser(mission["rewards"], out temp.rewards);
                }
                if (mission.Contains("deadline") && mission["deadline"]!=null)
                {   
                    temp.deadline = mission["deadline"].ToString();
                }

                NestMissionMenu.Instance.AddNewMissionWhenLogin(temp.missionId, temp);
            } //end of foreach

            // Only on the first reply after login does the menu decide whether to open itself,
            // opening when at least one mission was added; clearing the flag keeps later refreshes
            // from changing its visibility.
            if (NestMissionMenu.Instance.IsFirstLogin)
            {
                NestMissionMenu.Instance.IsShow = (NestMissionMenu.Instance.NumOfMissions() > 0);
                NestMissionMenu.Instance.IsFirstLogin = false;
            }
            // These flags tell the other two menus that mission data has arrived.
            MoreMissionMenu.Instance.isGetMissionsDone = true;
            DetailedMissionMenu.Instance.isGetMissionDone = true;
        }
        MuseLog.Log("[Leave] MissionSystem::OnGetMissions()");
    }

    public void GetMissions()
    {
        // Before Initialize the call is ignored silently and no request is sent.
        if (!isInitialize) return;
        SendRequest(ServerFuncGetMissions, null);
        MuseLog.Log("[Info] MissionSystem::GetMissions() called");
    }

    /// <summary>
    /// Builds a new goal list from a JSON array; each field is set only when its key is present,
    /// non-null and, for numbers, parses as an int, otherwise the MissionGoal default stays.
    /// </summary>
    private void GoalsParser(JsonData in_data, out List<MissionGoal> out_goals)
    {
        out_goals = new List<MissionGoal>();
        out_goals.Clear();
        int IntParser = -1;

        foreach(JsonData goal in in_data)
        {
            MissionGoal temp = new MissionGoal();

            if (goal.Contains("nameText") && goal["nameText"]!=null)
            {   
                temp.nameText = goal["nameText"].ToString();
            }   
            // IntParser is shared across the checks; it is assigned to a field only when its own
            // TryParse succeeded in the same condition.
            if (goal.Contains("achieved") && goal["achieved"] != null && int.TryParse(goal["achieved"].ToString(), out IntParser))
            {   
                temp.achieved = IntParser;
            }
            // The goal's item type id is nested as goal["item"]["id"].
            if (goal.Contains("item") && goal["item"]!=null && goal["item"].Contains("id") && int.TryParse(goal["item"]["id"].ToString(), out IntParser))
            {   
                temp.itemTypeId = IntParser;
            }
            if (goal.Contains("quantity") && goal["quantity"] != null && int.TryParse(goal["quantity"].ToString(), out IntParser))
            {   
                temp.quantity = IntParser;
            }
            if (goal.Contains("type") && goal["type"] != null)
            {   
                temp.actionType = goal["type"].ToString();
            }
            if (goal.Contains("stage") && goal["stage"] != null && int.TryParse(goal["stage"].ToString(), out IntParser))
            {   
                temp.stage = IntParser;
            }
            out_goals.Add(temp);
       }
    }

    /// <summary>
    /// Parses rewards the same way as goals, and adds an icon looked up from item data when
    /// possible.
    /// </summary>
    public void RewardParser(JsonData in_data, out List<MissionReward> out_rewards)
    {
        int IntParser = -1;
        out_rewards = new List<MissionReward>();
        out_rewards.Clear();
        foreach (JsonData reward in in_data)
        {
            MissionReward temp = new MissionReward();
            if (reward.Contains("count") && reward["count"] != null && int.TryParse(reward["count"].ToString(), out IntParser))
            {
                temp.count = IntParser;
            }
            if (reward.Contains("item") && reward["item"] != null && reward["item"].Contains("id") && int.TryParse(reward["item"]["id"].ToString(), out IntParser))
            {
                temp.itemTypeId = IntParser;
            }

            // The icon lookup runs only for a positive item type id and once QuerySystem is
            // initialized; otherwise the reward keeps its default icon.
            if (temp.itemTypeId > 0 && MuseSingleton<QuerySystem>.Instance.IsInitialized)
            {
                JsonData itemJson = MuseSingleton<QuerySystem>.Instance.GetItemDataFromId(temp.itemTypeId);
                if (itemJson.Contains("icon") && itemJson["icon"] != null)
                {
                    temp.icon = itemJson["icon"].ToString();
                }
            }
            out_rewards.Add(temp);
        }
    }

    /// <summary>
    /// Handles a pushed batch of missions; mode picks the action: "newMissions",
    /// "completedMissions" or "progressMissions".
    /// </summary>
    public void MissionJsDataHandler(JsonData in_data, string mode)
    {
        MuseLog.Log("[Enter] MissionSystem::MissionJsDataHandler()");
        int index = 0;
        if (mode == "newMissions")
        {
            // The menu's counter grows by the batch size and index starts at the new total. For
            // example, a counter of 2 with 3 new missions becomes 5, and the missions are added
            // with indexes 5, 4 and 3.
            NestMissionMenu.Instance.newAddedCounter += in_data.Count;
            index = NestMissionMenu.Instance.newAddedCounter;
            MuseLog.Log("[Info] There is(are) " + NestMissionMenu.Instance.newAddedCounter + " new added mission(s).");
 
        }
        // Parsing matches OnGetMissions except that description and deadline are not read here.
        foreach(JsonData mission in in_data)
        {
            Mission temp = new Mission();

            int IntParser = -1;
            if (mission.Contains("id") && mission["id"] != null)
            {
                if (int.TryParse(mission["id"].ToString(), out IntParser))
                {
                    temp.missionId = IntParser;
                }
            }
            if (mission.Contains("icon") && mission["icon"]!=null)
            {   
                temp.icon = mission["icon"].ToString();       
            }
            else
            {
                temp.icon = "DefaultMissionIcon";
            }
            if (mission.Contains("nameText") && mission["nameText"]!=null)
            {   
                temp.nameText = mission["nameText"].ToString();       
            }
            if (mission.Contains("rewards"))
            { 
                RewardParser(mission["rewards"], out temp.rewards);
            }
            if (mission.Contains("goals"))
            {
                GoalsParser(mission["goals"], out temp.goals);
            }
            
            if (mode == "newMissions")
            {
                NestMissionMenu.Instance.AddNewMission(temp.missionId, temp, index);
                MuseLog.Log("[Info] Get new mission, ID: " + temp.missionId);
                index--;
            }
            else if (mode == "completedMissions")
            {
                // Completion and progress use only the parsed missionId; the rest of the parsed
                // mission is discarded.
                NestMissionMenu.Instance.CompleteMission(temp.missionId);
                MuseLog.Log("[Info] Complete mission, ID: " + temp.missionId);
            }
            else if (mode == "progressMissions")
            {
                NestMissionMenu.Instance.ProgressMission(temp.missionId);
                MuseLog.Log("[Info] New mission progress, ID: " + temp.missionId);
            }
            else
            {
                // An unknown mode is logged once per mission in the batch, and nothing else
                // happens.
                MuseLog.Log("[Info] Unknown mode of MissionJsDataHandler(), mode string: " + mode);
            }
        } //end of foreach

        MuseLog.Log("[Leave] MissionSystem::MissionJsDataHandler()");
    }   
}
