using UnityEngine;

/// <summary>
/// One test on the player's progress: a game flag, items held, kills or a quest's state. Dialog,
/// NPC and quest data add them from XML; scene objects hold them in their inspector arrays.
/// </summary>
[System.Serializable]
public class ConditionDef
{
	/// <summary>
	/// In XML the type is the name with or without underscores, in any case: "HasGameFlag" or
	/// "HAS_GAME_FLAG".
	/// </summary>
	public enum ConditionType
	{
		HAS_GAME_FLAG,		// sData: flag id
		HAS_ITEM,			// sData: item id, nData: quantity (at least 1); the item is in the inventory
		KILL,				// sData: npc id, nData: kills needed (0 means any)
		QUEST_STARTED,		// sData: quest id
		QUEST_STEP,			// sData: quest id, sData2: the step the quest is on now
		QUEST_ENDED,		// sData: quest id; on its last step with the goals met, not yet complete
		QUEST_COMPLETE		// sData: quest id
	}

	public ConditionType type;
	public string sData;
	public string sData2;
	public int nData;
	// The result isMet wants: false turns the test around ("has not started the quest").
	public bool testValue = true;

	public ConditionDef(ConditionType type, string sData, string sData2, int nData)
	{
		this.type = type;
		this.sData = sData;
		this.sData2 = sData2;
		this.nData = nData;
	}

	/// <summary>
	/// Unknown names are logged and read as HAS_GAME_FLAG.
	/// </summary>
	public static ConditionType convertConditionType(string s)
	{
		for (ConditionType t = ConditionType.HAS_GAME_FLAG; t <= ConditionType.QUEST_COMPLETE; t++)
		{
			if (string.Compare(s.Replace("_", string.Empty), t.ToString().Replace("_", string.Empty), true) == 0)
			{
				return t;
			}
		}
		Debug.Log("Unknown condition type: " + s);
		return ConditionType.HAS_GAME_FLAG;
	}

	public void setTestValue(bool b)
	{
		testValue = b;
	}

	public bool isMet()
	{
		return test() == testValue;
	}

	/// <summary>
	/// Flags and kill counts live in the player's achievements (see ActionDef "SetFlag" and
	/// GameActorNpc's kill count).
	/// </summary>
	protected bool test()
	{
		GameActorPlayer player = GameActorPlayer.instance;
		switch (type)
		{
		case ConditionType.HAS_GAME_FLAG:
			return player.achievementMgr.verifyAchievement(sData);
		case ConditionType.HAS_ITEM:
			int count = 0;
			foreach (ItemInstance item in player.inventory.getAllItems())
			{
				if (item.def.id == sData)
				{
					count += item.currentQuantity;
				}
			}
			return count >= Mathf.Max(1, nData);
		case ConditionType.KILL:
			return player.achievementMgr.verifyAchievement(AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.KILL, sData), nData);
		case ConditionType.QUEST_STARTED:
			return player.questMgr.isStarted(sData);
		case ConditionType.QUEST_STEP:
			QuestInstance qi = player.questMgr.getQuestInstance(sData);
			return qi != null && !qi.isComplete && qi.getCurrentStep().stepName == sData2;
		case ConditionType.QUEST_ENDED:
			return player.questMgr.isEnded(sData);
		case ConditionType.QUEST_COMPLETE:
			return player.questMgr.isComplete(sData);
		}
		return false;
	}

	public override string ToString()
	{
		return type + " " + sData + (sData2 != null ? " " + sData2 : string.Empty) + (nData > 0 ? " x" + nData : string.Empty);
	}
}
