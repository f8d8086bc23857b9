using UnityEngine;

public partial class NestObjectType
{
    /// <summary>
    /// The hover hint of object objId from its timer entry, stage and type: what a click would do, the text colour, and
    /// the outline and ready-indicator colour (readyColor when a click does something, else notReadyColor, whose red is
    /// 1); glowColorFormat is that colour as "#RRGGBB". A neighbour's object can be helped only if it is careable.
    /// </summary>
    private string ComposeHintMsgAndGlowColor(int objId, bool onNeighbor, out string glowColorFormat, out Color fontColor, out Color glowColor)
    {
        NestSystem nest = MuseSingleton<NestSystem>.Instance;
        int readyTime = 1000;
        foreach (string entry in nest.PlantsRemainingTime)
        {
            System.Collections.Generic.Dictionary<string, int> times = NestMenu.Instance.ItemNameParser(entry);
            if (times[idIndex] == objId)
            {
                readyTime = times[readyTimeIndex];
                break;
            }
        }
        int stage;
        nest.ItemStages.TryGetValue(objId, out stage);
        string type = ItemType.ToLower();
        bool withered = nest.WitheredItemIds.Contains(objId);
        bool building = type == "building" && stage == NestMenu.CONSTRUCT_STAGE;
        bool active;
        string msg;
        if (onNeighbor)
        {
            active = nest.NeighborCareableItemIds.Contains(objId) && !building;
            if (building)
                msg = neighborUnableToBuildDefault;
            else if (!active)
                msg = neighborUnableToTendDefault;
            else if (type == "obstacle")
                msg = neighborClearStrDefault;
            else
                msg = withered ? neighboReviveStrDefault : neighborTendStrDefault;
        }
        else
        {
            active = type != "decoration" && (building || readyTime == 0);
            if (type == "decoration")
                msg = string.Empty;
            else if (building)
                msg = homeItemConstructDefault;
            else if (withered)
                msg = homeItemWitheredDefault;
            else if (readyTime > 0)
                msg = homeItemReadyDefault + readyTime + homeItemSecDefault;
            else if (type == "obstacle")
                msg = homeItemClearObsDefault;
            else
                msg = stage == 1000 ? homeItemHarvestDefault : homeItemTendDefault;
        }
        fontColor = active ? Color.green : Color.red;
        glowColor = active ? readyColor : notReadyColor;
        glowColorFormat = string.Format("#{0:X2}{1:X2}{2:X2}", (int)(glowColor.r * 255), (int)(glowColor.g * 255), (int)(glowColor.b * 255));
        return msg;
    }
}
