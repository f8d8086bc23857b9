using UnityEngine;

public partial class NestAnimalObject
{
    /// <summary>
    /// The hover hint of animal objId from its timer entry: whether it can be tended now (at home when its ready time is
    /// up, at a neighbour's when it is careable) or in how many seconds. Both colours are green when a click tends it,
    /// else red (red 1 hides the ready indicator and blocks the click); infoText is that colour as "#RRGGBB".
    /// </summary>
    private string ComposeHintMsgAndGlowColor(int objId, bool onNeighbor, out string infoText, out Color hintColor, out Color glowColor)
    {
        int readyTime = 1000;
        foreach (string entry in MuseSingleton<NestSystem>.Instance.PlantsRemainingTime)
        {
            System.Collections.Generic.Dictionary<string, int> times = NestMenu.Instance.ItemNameParser(entry);
            if (times[idIndex] == objId)
            {
                readyTime = times[readyTimeIndex];
                break;
            }
        }
        bool active;
        string msg;
        if (onNeighbor)
        {
            active = MuseSingleton<NestSystem>.Instance.NeighborCareableItemIds.Contains(objId);
            msg = active ? "Help to tend it" : "You cannot tend it";
        }
        else
        {
            active = readyTime == 0;
            msg = active ? "Ready to tend" : "Ready in " + readyTime + " Secs.";
        }
        hintColor = active ? Color.green : Color.red;
        glowColor = hintColor;
        infoText = active ? "#00FF00" : "#FF0000";
        return msg;
    }
}
