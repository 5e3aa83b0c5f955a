/*
 * Keeps every quest definition in one static dictionary keyed by quest id, shared by all callers.
 * When an id is added twice, the duplicate is logged and ignored, so the first definition wins.
 * Looking up an unknown id logs an error, pauses the editor through Debug.Break, and returns null.
 */
using UnityEngine;
using System.Collections.Generic;

/// db container
public class QuestDefMgr : MonoBehaviour
{
    public static string[] resourceFiles = new string[] {
		"questMain",
        "questAven",
        "questMisc"
	};
    private static Dictionary<string, QuestDef> dictQuestDef = new Dictionary<string, QuestDef>();

    public static void clearDefs()
    {
        dictQuestDef.Clear();
    }

    public static void loadQuestDefs()
    {
    }

    public static void addQuestDef(QuestDef def)
    {
        if (dictQuestDef.ContainsKey(def.id))
        {
            print("Quest definition already exists for Quest " + def.id);
        }
        else
        {
            dictQuestDef.Add(def.id, def);
        }
    }

    public static QuestDef getQuestDef(string id)
    {
        QuestDef toReturn = null;
        if (dictQuestDef.TryGetValue(id, out toReturn))
        {
            return toReturn;
        }
        else
        {
            Debug.LogError("Quest ID not found: " + id);
            Debug.Break();
            return null;
        }
    }
}
