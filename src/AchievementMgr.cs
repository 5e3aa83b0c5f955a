/*
 * Keeps named progress counters in one dictionary, saves and restores them through a DataTable,
 * and forwards game events to the platform's Social achievement service. Game code raises counters
 * with incrementAchievement, using ids built by getAchievementUniqueId. onNpcKilled reads those
 * kill counters back to turn them into a completion percentage. Once a completed report succeeds,
 * reportAchievement stores a "SOCIAL_" marker in the same dictionary, so markers are saved and
 * loaded with everything else. No social reporting happens while the static isSocialActive flag is
 * false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementMgr : GameBehaviour
{
    /// <summary>
    /// Gate for onNpcKilled, onReputationChanged and onQuestCompleted; being static, it covers
    /// every instance at once, and it starts off.
    /// </summary>
    public static bool isSocialActive = false;

    /// <summary>
    /// DataTable key for how many entries saveData wrote; loadData reads it to know how many
    /// indexed entries to read back.
    /// </summary>
    public static string PROP_ACHIEVEMENT_COUNT = "AchieveCount";

    /// <summary>
    /// Ids sent to the Social service; the kill ones share the form getAchievementUniqueId produces
    /// for AchType.KILL, and getSocialAchievementDesc maps each of these ids to a display title.
    /// </summary>
    protected static string ACH_DEMON_LORD = "KILL_DemonLord";
    protected static string ACH_YETI = "KILL_Yeti";
    protected static string ACH_GOBLIN = "KILL_GoblinGrunt";
    protected static string ACH_BOAR = "KILL_Boar";
    protected static string ACH_CARNOSAUR = "KILL_Carnosaur";
    protected static string ACH_TROLL = "KILL_Troll";
    protected static string ACH_ORC = "KILL_OrcGuard";

    protected static string ACH_CARROWEN = "Carrowen3";
    protected static string ACH_PELLEMON = "Pellemon3";

    protected static string ACH_RESPECTED = "Respected";
    protected static string ACH_HONORABLE = "Honorable";
    protected static string ACH_NOBLE = "Noble";
    protected static string ACH_LEGENDARY = "Legendary";
    
    /// <summary>
    /// Joins the enum name and the base id with an underscore, e.g. AchType.KILL and "Boar" give
    /// "KILL_Boar".
    /// </summary>
    public static string getAchievementUniqueId(AchType type, string baseId)
    {
        return type.ToString() + "_" + baseId;
    }

    /// <summary>
    /// Scratch slot written by most lookups; each call overwrites it, so its value does not survive
    /// between calls.
    /// </summary>
    protected Achievement scratchAch;
    /// <summary>
    /// Keyed by the full id string; the same map holds gameplay counters and the "SOCIAL_" markers.
    /// </summary>
    protected Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

    public void clear()
    {
        achievements.Clear();
    }

    public void ensureAchievement(string id)
    {
        // Creates a zero counter only when none exists; createAchievement uses Dictionary.Add,
        // which throws on a duplicate key, so this check must come first.
        scratchAch = getAchievement(id);
        if (scratchAch == null)
        {
            scratchAch = createAchievement(id);
        }
    }

    public void incrementAchievement(string id)
    {
        incrementAchievement(id, 1);
    }

    public void incrementAchievement(string id, int amount)
    {
        // The entry is looked up again after ensureAchievement so the add works whether the
        // counter was found or just created; amount may be negative.
        ensureAchievement(id);
        Achievement ach = this.getAchievement(id);
        ach.nData += amount;
    }

    public bool verifyAchievement(string id)
    {
        // With quantity 0 this is an existence test: a present counter with nData of 0 or more
        // passes and a missing one fails.
        return verifyAchievement(id, 0);
    }

    public bool verifyAchievement(string id, int quantity)
    {
        // A missing id returns false; otherwise the check passes once the count reaches quantity,
        // e.g. nData 5 against quantity 5 is true.
        scratchAch = getAchievement(id);
        if (scratchAch == null) { return false; }

        if (scratchAch.nData >= quantity)
        {
            return true;
        }

        return false;
    }

    public int getAchievementQuantity(string id)
    {
        // Returns -1 for an unknown id so callers can tell a missing counter from one that holds
        // 0.
        scratchAch = getAchievement(id);
        if (scratchAch == null) { return -1; }

        return scratchAch.nData;
    }

    protected Achievement getAchievement(string id)
    {
        scratchAch = null;
        if (achievements.TryGetValue(id, out scratchAch))
        {
            return scratchAch;
        }
        return null;
    }

    protected Achievement createAchievement(string id)
    {
        // The id doubles as the entry's sData.
        Achievement ach = new Achievement(id);
        achievements.Add(id, ach);

        return ach;
    }

    protected string getBaseDataId(int index, string suffix)
    {
        // Builds per-entry DataTable keys, e.g. index 2 and "nData" give "Achieve.2.nData".
        return "Achieve." + index + "." + suffix;
    }

    public void saveData(DataTable dt)
    {
        // Writes the count first, then three keys per entry numbered 0 to count-1 in the
        // dictionary's enumeration order; loadData relies on that gap-free numbering.
        dt.setInt(PROP_ACHIEVEMENT_COUNT, achievements.Count);

        int count = 0;
        foreach (KeyValuePair<string, Achievement> pair in this.achievements)
        {
            dt.setString(getBaseDataId(count, "id"), pair.Key);
            dt.setString(getBaseDataId(count, "sData"), pair.Value.sData);
            dt.setInt(getBaseDataId(count, "nData"), pair.Value.nData);

            count++;
        }
    }

    public void loadData(DataTable dt)
    {
        // Adds to whatever the dictionary already holds, and Add throws on an id already present,
        // so clear() should run before loading into a manager that has entries. A missing count
        // key reads as 0 and loads nothing.
        int count = dt.getInt(PROP_ACHIEVEMENT_COUNT, 0);
        LogMgr.log(LogMgr.LogLevel.DEFAULT, MyGameMgr.LOG_DATA, "loading " + count + " achievements");

        for (int i = 0; i < count; i++)
        {
            string id = dt.getString(getBaseDataId(i, "id"));
            string sData = dt.getString(getBaseDataId(i, "sData"));
            int nData = dt.getInt(getBaseDataId(i, "nData"), 0);

            Achievement ach = new Achievement(sData);
            ach.nData = nData;

            achievements.Add(id, ach);
            print("loading achievement data id: " + id);
            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "loading ach" + id);
        }
    }
    #region //--------------- SOCIAL ----------------------

    public void onNpcKilled(string npcId)
    {
        // Only the listed npc ids report, and unknown ids do nothing. Boar and Troll need 5 kills,
        // GoblinGrunt and OrcGuard need 10, and DemonLord, Yeti and Carnosaur report full progress
        // on the first kill.
        if (isSocialActive == false)
        {
            return;
        }
        if (npcId == "Boar")
        {
            reportAchievement(ACH_BOAR, getSlayerPercent(npcId, 5));
        }
        else if (npcId == "GoblinGrunt")
        {
            reportAchievement(ACH_GOBLIN, getSlayerPercent(npcId, 10));
        }
        else if (npcId == "OrcGuard")
        {
            reportAchievement(ACH_ORC, getSlayerPercent(npcId, 10));
        }
        else if (npcId == "Troll")
        {
            reportAchievement(ACH_TROLL, getSlayerPercent(npcId, 5));
        }
        else if (npcId == "DemonLord")
        {
            reportAchievement(ACH_DEMON_LORD, 100);
        }
        else if (npcId == "Yeti")
        {
            reportAchievement(ACH_YETI, 100);
        }
        else if (npcId == "Carnosaur")
        {
            reportAchievement(ACH_CARNOSAUR, 100);
        }
    }

    protected int getSlayerPercent(string npcId, int totalRequired)
    {
        // Scales the KILL counter for npcId to 0-100, capped at 100. Example: 2 kills of 5
        // required gives 2/5*100 = 40. With no counter yet, the -1 from getAchievementQuantity
        // flows through, so 5 required gives -20.
        int totalKilled = this.getAchievementQuantity(AchievementMgr.getAchievementUniqueId(AchType.KILL, npcId));
        if (totalKilled >= totalRequired)
        {
            return 100;
        }

        return (int)( ((float)totalKilled / (float)totalRequired) * 100);
    }

    public void onReputationChanged(int reputation)
    {
        // The checks are independent, not else-if, so one call at 1000 or more reports all four
        // tiers; every call at or above a threshold reports that tier again.
        if (isSocialActive == false)
        {
            return;
        }
        if (reputation >= 400)
        {
            reportAchievement(ACH_RESPECTED, 100);
        }
        if (reputation >= 600)
        {
            reportAchievement(ACH_HONORABLE, 100);
        }
        if (reputation >= 800)
        {
            reportAchievement(ACH_NOBLE, 100);
        }
        if (reputation >= 1000)
        {
            reportAchievement(ACH_LEGENDARY, 100);
        }
    }

    public void onQuestCompleted(string questId)
    {
        if (isSocialActive == false)
        {
            return;
        }
        // Each quest chain reports about a third per step: 33, 67, then 100. The two chains are
        // separate if blocks.
        if (questId == "Carrowen1")
        {
            reportAchievement(ACH_CARROWEN, 33);
        }
        else if (questId == "Carrowen2")
        {
            reportAchievement(ACH_CARROWEN, 67);
        }
        else if (questId == "Carrowen3")
        {
            reportAchievement(ACH_CARROWEN, 100);
        }
        if (questId == "Pellemon1")
        {
            reportAchievement(ACH_PELLEMON, 33);
        }
        else if (questId == "Pellemon2")
        {
            reportAchievement(ACH_PELLEMON, 67);
        }
        else if (questId == "Pellemon3")
        {
            reportAchievement(ACH_PELLEMON, 100);
        }
    }

    protected string getSocialAchievementDesc(string id)
    {
        // Maps a Social id to the title shown in the new-achievement event; unknown ids give an
        // empty string.
        if (id == ACH_DEMON_LORD)
        {
            return "Demon Slayer";
        }
        else if (id == ACH_YETI)
        {
            return "Yeti Brutalizer";
        }
        else if (id == ACH_GOBLIN)
        {
            return "Goblin Master";
        }
        else if (id == ACH_BOAR)
        {
            return "Boar Hunter";
        }
        else if (id == ACH_CARNOSAUR)
        {
            return "Carnosaur King";
        }
        else if (id == ACH_TROLL)
        {
            return "Troll Slayer";
        }
        else if (id == ACH_ORC)
        {
            return "Orc Master";
        }
        else if (id == ACH_CARROWEN)
        {
            return "Knight of House Carrowen";
        }
        else if (id == ACH_PELLEMON)
        {
            return "Knight of House Pellemon";
        }
        else if (id == ACH_RESPECTED)
        {
            return "Respected Reputation";
        }
        else if (id == ACH_HONORABLE)
        {
            return "Honorable Reputation";
        }
        else if (id == ACH_NOBLE)
        {
            return "Noble Reputation";
        }
        else if (id == ACH_LEGENDARY)
        {
            return "Legendary Reputation";
        }
        return string.Empty;
    }

    protected void reportAchievement(string id, int progress)
    {
        // Local state changes only on a successful report of 100 or more. The first time, when no
        // "SOCIAL_" marker exists yet, it posts a game event and then records the marker, so later
        // reports of the same id stay silent. The verify check must come before ensureAchievement,
        // or the event would never fire.
        Social.ReportProgress(id, progress, (bool result) =>
        {
            if (result)
            {
                Debug.Log("Successfully reported achievement progress");
                if (progress >= 100)
                {
                    if (verifyAchievement("SOCIAL_" + id) == false)
                    {
                        GameEventLog.instance.onGameEvent("NEW ACHIEVEMENT\n" + getSocialAchievementDesc(id));
                    }
                    ensureAchievement("SOCIAL_" + id);
                }
            }
            else
            {
                Debug.Log("Failed to report achievement");
            }
        });
    }
    #endregion

    /// <summary>
    /// Category prefix for counter ids via getAchievementUniqueId; ToString yields the member name,
    /// e.g. "KILL".
    /// </summary>
    public enum AchType
    {
        KILL,
        DIALOG,
        LOCATION,
        GATHER
    }
}
