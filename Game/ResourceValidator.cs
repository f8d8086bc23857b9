/*
 * Decides whether an action on an item is allowed by comparing player resources against rule
 * strings. The constructor turns each "id;rules" entry into a map from item id to rule text.
 * ActionCheck splits that text on '#', parses each comparison and reads the current Stamina or
 * Level from InventorySystem.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ResourceValidator
{
    /// <summary>
    /// Each entry is an item id, a ';', then one or more '#'-separated comparisons, so items 26 and
    /// 27 both need Stamina above 0.
    /// </summary>
    private string[] resourceRules = 
    {
        "26;Stamina>0",
        "27;Stamina>0"
    };

    private Dictionary<int, string> CareRuleMap = new Dictionary<int, string>();

    public ResourceValidator()
    {
        foreach (string str in resourceRules)
        {
            string[] split1st = str.Split(';');
            if (split1st.Length > 0)
            {
                int mapNo = 0;
                // A non-numeric id parses to 0, and duplicate ids make Add throw.
                int.TryParse(split1st[0], out mapNo);
                CareRuleMap.Add(mapNo, split1st[1]);                
            }
        }
    }

    /// <summary>
    /// Every rule must pass: one failure sets final to false, but the loop keeps checking. The id
    /// must be in CareRuleMap or the indexer throws, action is only logged, and rules with no '=',
    /// '&gt;' or '&lt;' are ignored.
    /// </summary>
    public bool ActionCheck(string action, int id)
    {
        MuseLog.Log("[Enter] ResourceValidator::ActionCheck()");
        MuseLog.Log("[Info] Check action: " + action + " for item: " + id);
        bool final = true;
        string[] split1st = CareRuleMap[id].Split('#');
        foreach (string rule in split1st)
        {
            MuseLog.Log("[Info] Check rule: " + rule);
            if (rule.Contains(">") || rule.Contains("<") || rule.Contains("="))
            {
                string resName = string.Empty;
                string checker = string.Empty;
                int quantity = RuleSpliter(rule, out resName, out checker);
                MuseLog.Log("[Info] Check resource name:" + resName);
                MuseLog.Log("[Info] Check resource quantity: " + quantity);
                MuseLog.Log("[Info] Check resource Checker: " + checker);

                switch (checker)
                {
                    case "=":
                        if (GetResourceQuantity(resName) != quantity)
                        {
                            final = false;
                        }
                        break;
                    case ">":
                        if (GetResourceQuantity(resName) <= quantity)
                        {
                            final = false;
                        }
                        break;
                    case "<":
                        if (GetResourceQuantity(resName) >= quantity)
                        {
                            final = false;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        MuseLog.Log("[Leave] ResourceValidator::ActionCheck()");
        return final;
    }

    /// <summary>
    /// Unknown resource names read as 0, so a rule such as "Gold&gt;0" always fails.
    /// </summary>
    private int GetResourceQuantity(string name)
    {
        switch(name)
        {
            case "Stamina":
                MuseLog.Log("Current stamina: " + MuseSingleton<InventorySystem>.Instance.energy);
                return MuseSingleton<InventorySystem>.Instance.energy;
            case "Level":
                MuseLog.Log("Current level: " + MuseSingleton<InventorySystem>.Instance.level);
                return MuseSingleton<InventorySystem>.Instance.level;
            default:
                break;
        }
        return 0;
    }

    /// <summary>
    /// Tests '=' first, then '&gt;', then '&lt;', so "Stamina&gt;0" gives resName "Stamina",
    /// checker "&gt;" and quantity 0. A non-numeric quantity yields 0, because TryParse overwrites
    /// the -1 on failure.
    /// </summary>
    private int RuleSpliter(string in_ruleStr, out string resName, out string checker)
    {
        int its = 0;
        checker = string.Empty;
        if (in_ruleStr.Contains("="))
        {
            its = in_ruleStr.IndexOf("=");
            checker = "=";
        }
        else if (in_ruleStr.Contains(">"))
        {
            its = in_ruleStr.IndexOf(">");
            checker = ">";
        }
        else if (in_ruleStr.Contains("<"))
        {
            its = in_ruleStr.IndexOf("<");
            checker = "<";
        }
        resName = in_ruleStr.Substring(0, its);
        int quantity = -1;
        int.TryParse(in_ruleStr.Substring(its + 1), out quantity);

        return quantity;
    }
}
