using UnityEngine;

/// <summary>
/// Gives the player an award of either gold coins or an item, then waits certain amount of time then completes.
/// The idea here is the GuiInventoryLoot will already have been shown, and after this event, the GuiInventoryLoot will
/// continue to be shown.
/// </summary>
public class EvtReward : CutSceneEvent
{
	protected int gold;
	protected string itemId;
	protected int quantity;
	protected float duration;
	protected float timeFinished;
	
	public static EvtReward create(float duration, int gold)
	{
		EvtReward a = (EvtReward)ScriptableObject.CreateInstance(typeof(EvtReward));
		a.itemId = null;
		a.gold = gold;
		a.duration = duration;
		return a;
	}

	public static EvtReward create(float duration, string itemId, int quantity)
	{
		EvtReward a = (EvtReward)ScriptableObject.CreateInstance(typeof(EvtReward));
		a.gold = 0;
		a.itemId = itemId;
		a.quantity = quantity;
		a.duration = duration;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		// Gold takes precedence; the item branch runs only when gold is zero or less and an item
		// id was set.
		if (gold > 0) {
			RewardPanel.instance.rewardObject.setObject(ObjectPoolMgr.instance.retrieveAutoObject(GuiInventory.PREFAB_MONEYBAG));			
			RewardPanel.instance.showRewardMessage("Reward", "You receive: \n\n" + gold + " gold coins.");
			GuiInventoryLoot.instance.playCoinsSound();
		} else if (itemId != null) {
			ItemDef itemDef = ItemDefMgr.getItemDef(itemId);
			GameObject obj = ObjectPoolMgr.instance.retrieveAutoObject(ItemDefMgr.RESOURCE_GUI_BASE + itemDef.guiPrefabName);
			if (obj != null) {
				RewardPanel.instance.rewardObject.setObject(obj);
			}		
			// The item reward shows only the item name; quantity is not used here.
			RewardPanel.instance.showRewardMessage("Reward", "You receive: \n\n" + itemDef.name);
		}

		// Shows for duration seconds, then onUpdate hides the panel and returns the shown object
		// to the pool.
		timeFinished = Time.time + duration;
	}
	
	public override void onUpdate(CutScene cs)
	{
		if (Time.time >= timeFinished) {
			RewardPanel.instance.hideRewardMessage();
			// Returns whatever object the panel holds, then clears it so it is not returned twice.
			ObjectPoolMgr.instance.returnObject(RewardPanel.instance.rewardObject.myObject);
			RewardPanel.instance.rewardObject.setObject(null);
			setComplete();
		}
	}

	public override void onSkip(CutScene cs)
	{
		
	}
}
