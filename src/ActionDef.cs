using UnityEngine;

/// <summary>
/// What picking a dialog option does. actionId names the action; data and data2 are its
/// arguments (XML actionData/actionData2, or sData/sData2):
///   SetFlag (flag id), Quest (quest id, optional step to move to), CompleteQuest (quest id),
///   Gold (amount, negative to pay),
///   GiveItem / TakeItem (item id, optional quantity), Trade, Train, Attack (the NPC attacks).
/// </summary>
public class ActionDef : ConditionalDataDef
{
	public string actionId;
	public string data;
	public string data2;

	public ActionDef(string actionId, string data, string data2)
	{
		this.actionId = actionId;
		this.data = data;
		this.data2 = data2;
	}

	/// <summary>
	/// Runs when the option is picked, before the next dialog is chosen, so the changes to the
	/// player's state count for that choice. Returns false when the option's remaining actions
	/// must not run (the player cannot pay).
	/// </summary>
	public bool processAction(CutScene cs)
	{
		GameActorPlayer player = GameActorPlayer.instance;
		switch (actionId)
		{
		case "SetFlag":
			player.achievementMgr.ensureAchievement(data);
			break;
		case "Quest":
			// Starts the quest if needed and moves it to the step, as a quest event would.
			EvtQuest.create(data, data2).onActivate(cs);
			break;
		case "CompleteQuest":
			player.questMgr.setComplete(data);
			break;
		case "Gold":
			int gold = int.Parse(data);
			if (!player.inventory.hasGold(-gold))
			{
				GameEventLog.instance.onGameEvent("You do not have enough gold.");
				return false;
			}
			player.inventory.modifyGold(gold);
			break;
		}
		return true;
	}

	/// <summary>
	/// Runs after the listener has added the next dialog's events. Screens and item events go in
	/// before that dialog's options, so they follow its text and come back to the choice.
	/// </summary>
	public bool postProcessAction(CutScene cs)
	{
		CutSceneEvent evt = null;
		switch (actionId)
		{
		case "Trade":
			evt = EvtNpcTrade.create(cs.currentNpc);
			break;
		case "Train":
			evt = EvtNpcTrain.create(cs.currentNpc);
			break;
		case "GiveItem":
			evt = EvtAddItem.create(0, data, getQuantity(), false, true);
			break;
		case "TakeItem":
			evt = EvtRemoveItem.create(data, getQuantity(), true);
			break;
		case "Attack":
			evt = EvtNpcAttack.create(cs.currentNpc.name, false);
			break;
		}
		if (evt != null)
		{
			cs.resetAppendIndexDialogOptions();
			cs.appendEvent(evt);
		}
		return true;
	}

	/// <summary>
	/// Shown after the option's text, e.g. " (20 gold)" for an option that costs gold.
	/// </summary>
	public string getActionText()
	{
		if (actionId == "Gold" && int.Parse(data) < 0)
		{
			return " (" + (-int.Parse(data)) + " gold)";
		}
		return string.Empty;
	}

	protected int getQuantity()
	{
		if (Util.isValid(data2))
		{
			return int.Parse(data2);
		}
		return 1;
	}
}
