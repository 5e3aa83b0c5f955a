/*
 * Static registry of talent definitions keyed by id. Duplicates are logged and the first one is
 * kept. Lookups return null for a null, empty or unknown id.
 */
using UnityEngine;
using System.Collections.Generic;

/// db container
public class TalentDefMgr
{
    public static string[] resourceFiles = new string[] {
		"talents"
	};
    private static Dictionary<string, TalentDef> dictTalentDef = new Dictionary<string, TalentDef>();

    public static void clearDefs()
    {
        dictTalentDef.Clear();
    }

    public static void addTalentDef(TalentDef def)
    {
        if (dictTalentDef.ContainsKey(def.id))
        {
            MonoBehaviour.print("Talent definition already exists: " + def.id);
        }
        else
        {
            dictTalentDef.Add(def.id, def);
        }
    }

    public static TalentDef getTalentDef(string id)
    {
        if (id == null || id == string.Empty)
        {
            return null;
        }

        TalentDef toReturn = null;
        if (dictTalentDef.TryGetValue(id, out toReturn))
        {
            return toReturn;
        }
        Debug.Log("Talent def not found: " + id);
        return null;
    }

    /// <summary>
    /// Builds a new list on each call, matching the tag exactly. The order follows the dictionary's
    /// enumeration, which Dictionary does not guarantee.
    /// </summary>
    public static List<TalentDef> getTalentDefsByTag(string talentTag)
    {
        List<TalentDef> l = new List<TalentDef>();
        foreach (TalentDef def in dictTalentDef.Values)
        {
            if (def.talentTag == talentTag)
            {
                l.Add(def);
            }
        }
        return l;
    }
}
