/*
 * Manages the player's quests as a list of QuestInstance objects and saves them to and loads them
 * from a DataTable. It registers with GameMgr in Awake and subscribes to the player's inventory at
 * init level THREE, so item pickups can repeat the goal text of matching quests. Each game tick
 * outside cutscenes advances every quest and posts an update message when a step moves on. One
 * tracked quest id drives sorting and the marker object for that quest's current step.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestMgr : GameBehaviour, InventoryListener
{
    public static string PROP_QUEST_COUNT = "QuestCount";
    public static string PROP_TRACK_QUEST = "TrackQuestId";

    protected QuestInstance scratchQuestInstance;
    protected List<QuestInstance> listQuests = new List<QuestInstance>();
    protected string trackQuestId = "Main";

    /// <summary>
    /// Comparison for List.Sort. It reads the tracked id from the player's questMgr, not from this
    /// instance. Order: tracked quest, then "Main", then incomplete before complete, then by name.
    /// Example: with "Aven" tracked, "Aven" sorts before "Main".
    /// </summary>
    public static int CompareQuests(QuestInstance qi1, QuestInstance qi2)
    {
        string trackedId = GameActorPlayer.instance.questMgr.getTrackedQuestId();
        if (trackedId != null)
        {
            if (qi1.def.id == trackedId)
            {
                return -1;//track quest always first
            }
            if (qi2.def.id == trackedId)
            {
                return 1;//track quest always first
            }
        }
        if (qi1.def.id == "Main")
        {
            return -1;//main quest always first
        }
        if (qi2.def.id == "Main")
        {
            return 1;//main quest always first
        }

        //completed quests after incomplete
        if (qi2.isComplete && !qi1.isComplete)
        {
            return -1;
        }
        if (qi1.isComplete && !qi2.isComplete)
        {
            return 1;
        }

        return qi1.def.name.CompareTo(qi2.def.name);
    }
    private void Awake()
    {
        GameMgr.registerGameBehaviour(this);
    }

    public override void onGameInit(GameBehaviour.InitLevel initLevel)
    {
        if (initLevel == GameBehaviour.InitLevel.THREE)
        {
            GameActorPlayer.instance.inventory.addListener(this);
        }
    }

    public void clear()
    {
        listQuests.Clear();
    }

    /// <summary>
    /// Looks up the index of stepName in the definition, then stores the definition's own name at
    /// that index. A quest that has already started is ignored.
    /// </summary>
    public void addQuest(string id, string stepName)
    {
        if (isStarted(id))
        {
            return;
        }
        QuestInstance qi = new QuestInstance(id);
        qi.addActiveStep(qi.getStepNameAtIndex(qi.def.getStepIndex(stepName)));
        addQuestInstance(qi);
    }

    /// <summary>
    /// Starts the quest at the definition's first step, index 0; a quest that has already started
    /// is ignored.
    /// </summary>
    public void addQuest(string id)
    {
        if (isStarted(id))
        {
            return;
        }

        QuestInstance qi = new QuestInstance(id);
        qi.addActiveStep(qi.getStepNameAtIndex(0));
        addQuestInstance(qi);
    }

    /// <summary>
    /// When Util.isValid rejects the current tracked id, the newly added quest becomes tracked.
    /// </summary>
    protected void addQuestInstance(QuestInstance qi)
    {
        print("Adding quest id: " + qi.def.id);
        GameEventLog.instance.onGameEvent("[New Quest]\n" + qi.def.name, 3f);
        listQuests.Add(qi);
        if (!Util.isValid(trackQuestId))
        {
            trackQuest(qi.def.id);
        }
    }

    public bool isStepActive(string questId, string stepName)
    {
        if (isStarted(questId))
        {
            QuestInstance qi = getQuestInstance(questId);
            if (qi.getListActiveQuestSteps().Contains(stepName))
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// trackQuestId is left unchanged, so after the tracked quest is abandoned
    /// getTrackedQuestMarker returns null until another quest is tracked.
    /// </summary>
    public void abandonQuest(string id)
    {
        QuestInstance qi = getQuestInstance(id);
        if (qi == null)
        {
            return;
        }

        listQuests.Remove(qi);
    }

    /// <summary>
    /// Unknown or completed quests are refused, and the previous tracked id stays in place.
    /// </summary>
    public bool trackQuest(string id)
    {
        QuestInstance qi = getQuestInstance(id);
        if (qi == null)
        {
            print("cant track quest: " + id);
            return false;
        }
        if (qi.isComplete)
        {
            print("cant track completed quest");
            return false;
        }

        trackQuestId = id;
        return true;
    }

    public string getTrackedQuestId()
    {
        return trackQuestId;
    }

    /// <summary>
    /// Returns null when the tracked id is not valid, the quest is not started, the quest is
    /// complete, or it has no current step; otherwise it returns the current step's marker for the
    /// player's current scene.
    /// </summary>
    public GameObject getTrackedQuestMarker()
    {
        if (!Util.isValid(trackQuestId))
        {
            return null;
        }
        QuestInstance qi = getQuestInstance(trackQuestId);
        if (qi == null)
        {
            return null;
        }
        if (qi.isComplete)
        {
            return null;
        }
        QuestStep qs = qi.getCurrentStep();
        if (qs == null)
        {
            return null;
        }

        return qs.getMarkerObject(GameActorPlayer.instance.currentScene);
    }

    /// <summary>
    /// Linear search over the list by definition id; the first match wins.
    /// </summary>
    public QuestInstance getQuestInstance(string id)
    {
        foreach (QuestInstance qi in listQuests)
        {
            if (qi.def.id == id)
            {
                return qi;
            }
        }
        return null;
    }

    public override void onGameTick()
    {
        if (!CutScene.cutSceneIsRunning)//cutscene causes some problems w/ objective marker updates, just dont worry about quest updates during cutscene
        {
            onUpdateQuests();
        }
    }

    /// <summary>
    /// Each quest moves on at most one step per call, because QuestInstance.onUpdate appends a
    /// single step.
    /// </summary>
    public void onUpdateQuests()
    {
        foreach (QuestInstance qi in listQuests)
        {
            if (qi.onUpdate())//steps have advanced
            {                
                showQuestUpdateMsg(qi);
            }
        }
    }

    public void showQuestUpdateMsg(QuestInstance qi)
    {
        if (qi == null)
        {
            return;
        }
        GameEventLog.instance.onGameEvent("[Quest Update: " + qi.def.name + "]\n" + qi.getCurrentStep().getGoalText());
    }

    public List<QuestInstance> getQuests()
    {
        return listQuests;
    }

    public bool isStarted(string questId)
    {
        if (getQuestInstance(questId) != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only when the quest is not yet marked complete, sits at its last step, and that step's
    /// conditions are met. It only reports this; setting the flag is setComplete's job.
    /// </summary>
    public bool isEnded(string questId)
    {
        scratchQuestInstance = getQuestInstance(questId);

        if (scratchQuestInstance == null)
        {
            return false;
        }

        if (scratchQuestInstance.isComplete == true)
        {
            return false;
        }
        if (scratchQuestInstance.isAtEndingStep() && scratchQuestInstance.getCurrentStep().isConditionsMet())
        {
            return true;
        }
        return false;
    }

    public bool isComplete(string questId)
    {
        scratchQuestInstance = getQuestInstance(questId);

        if (scratchQuestInstance == null)
        {
            return false;
        }

        return scratchQuestInstance.isComplete;
    }


    /// <summary>
    /// The flag guard makes a repeat call do nothing, so the completion event and the achievement
    /// notice each happen once.
    /// </summary>
    public void setComplete(string questId)
    {
        scratchQuestInstance = getQuestInstance(questId);

        if (scratchQuestInstance == null)
        {
            return;
        }

        if (!scratchQuestInstance.isComplete)
        {
            scratchQuestInstance.isComplete = true;
            GameEventLog.instance.onGameEvent("[Quest Complete]\n" + scratchQuestInstance.def.name);
            GameActorPlayer.instance.achievementMgr.onQuestCompleted(questId);
        }
    }

    /// <summary>
    /// Only posts the current goal text for quests whose current step has a kill condition on this
    /// NPC. The step itself advances in onUpdate.
    /// </summary>
    public void onNpcKilled(string npcId)
    {
        foreach (QuestInstance qi in listQuests)
        {
            if (qi.getCurrentStep().hasKillCondition(npcId))
            {
                GameEventLog.instance.onGameEvent("Quest: " + qi.def.name + "\n" + qi.getCurrentStep().getGoalText());
            }
        }
    }

    /// <summary>
    /// Inventory callback: posts the goal text of each quest whose current step has a condition on
    /// the added item's definition id.
    /// </summary>
    public void onItemAdded(ItemInstance itemInstance)
    {
        foreach (QuestInstance qi in listQuests)
        {
            if (qi.getCurrentStep().hasItemCondition(itemInstance.def.id))
            {
                GameEventLog.instance.onGameEvent("Quest: " + qi.def.name + "\n" + qi.getCurrentStep().getGoalText());
            }
        }
    }

    public void onItemRemoved(ItemInstance itemInstance)
    {
    }

    public void onEquipped(ItemInstance itemInstance, Inventory.EquipSlot slot)
    {
    }

    public void onUnequipped(ItemInstance itemInstance)
    {
    }

    public void onEquipmentChanged()
    {
    }

    /** PERSISTENCE **/
    protected string getDataId(int index, string suffix)
    {
        // Example: index 2 with suffix "id" gives "Quest.2.id".
        return "Quest." + index + "." + suffix;

    }
    protected string getStepDataId(int questIndex, int listIndex)
    {
        // Example: quest 2, list position 0 gives "Quest.2.Step.0".
        return "Quest." + questIndex + ".Step." + listIndex;
    }

    /// <summary>
    /// Writes the tracked id and the count, then for each quest in list order its id, step count,
    /// each step name and the completion flag. Keys depend on list position, so loadData must read
    /// the same indices back.
    /// </summary>
    public void saveData(DataTable dt)
    {
        dt.setString(PROP_TRACK_QUEST, trackQuestId);
        dt.setInt(PROP_QUEST_COUNT, listQuests.Count);

        LogMgr.log(LogMgr.LogLevel.DEFAULT, MyGameMgr.LOG_DATA, "saving " + listQuests.Count + " quests");
        int cnt = 0;
        foreach (QuestInstance qi in listQuests)
        {
            dt.setString(getDataId(cnt, "id"), qi.def.id);
            List<string> l = qi.getListActiveQuestSteps();
            dt.setInt(getDataId(cnt, "stepCount"), l.Count);
            int stepCnt = 0;
            foreach (string stepName in l)
            {
                dt.setString(getStepDataId(cnt, stepCnt), stepName);
                stepCnt++;
            }
            dt.setBool(getDataId(cnt, "isComplete"), qi.isComplete);

            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "saving quest: " + qi.def.id);
            cnt++;
        }
    }

    public void loadData(DataTable dt)
    {
        // A table without a tracked id falls back to "Main".
        trackQuestId = dt.getString(PROP_TRACK_QUEST, "Main");
        int count = dt.getInt(PROP_QUEST_COUNT, 0);
        LogMgr.log(LogMgr.LogLevel.DEFAULT, MyGameMgr.LOG_DATA, "loading " + count + " quests");
        for (int i = 0; i < count; i++)
        {
            string id = dt.getString(getDataId(i, "id"));
            int stepCount = dt.getInt(getDataId(i, "stepCount"), 0);
            print("loading quest data id: " + id);

            // addQuestInstance posts a New Quest event for each loaded quest. Unlike addQuest, no
            // isStarted check is made here.
            QuestInstance qi = new QuestInstance(id);
            addQuestInstance(qi);

            // Steps are restored in saved order, so the last saved name becomes the current step
            // again. addActiveStep only skips duplicates and does not apply setActiveStep's
            // backward check.
            for (int j = 0; j < stepCount; j++)
            {
                string stepName = dt.getString(getStepDataId(i, j));
                qi.addActiveStep(stepName);
            }
            qi.isComplete = dt.getBool(getDataId(i, "isComplete"), false);

            LogMgr.log(LogMgr.LogLevel.DEBUG, MyGameMgr.LOG_DATA, "loading quest" + id);
        }
    }

}
