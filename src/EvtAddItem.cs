/*
 * Cut scene event that credits the player's inventory at once and completes within the same
 * activation.
 */
using UnityEngine;

/// <summary>
/// Gives the player gold and/or a quantity of an item, optionally equipping it.
/// </summary>
public class EvtAddItem : CutSceneEvent
{
	protected int giveGold;
	protected string itemId;
	protected int quantity = 1;
	protected bool autoEquip;
	protected bool showMessage;

	public static EvtAddItem create(int giveGold, string itemId, int quantity, bool autoEquip, bool showMessage)
	{
		EvtAddItem a = (EvtAddItem)ScriptableObject.CreateInstance(typeof(EvtAddItem));
		a.giveGold = giveGold;
		a.itemId = itemId;
		a.quantity = quantity;
		a.autoEquip = autoEquip;
		a.showMessage = showMessage;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		Inventory inventory = GameActorPlayer.instance.inventory;
		// Zero or negative gold is skipped, so a grant of only an item passes 0 here.
		if (giveGold > 0) {
			inventory.modifyGold(giveGold);
			if (showMessage) {
				GameEventLog.instance.onGameEvent("Received Gold: " + giveGold, 3f);
			}
		}

		// When getItemDef finds no definition, no item is added, though the gold above was already
		// given.
		ItemDef def = ItemDefMgr.getItemDef(itemId);
		if (def != null) {
			ItemInstance item = null;
			// One instance is added per unit: with quantity 3, three calls run, and only the last
			// returned instance is equipped.
			for (int i = 0; i < quantity; i++) {
				item = inventory.addItemInstance(def);
			}
			if (autoEquip && item != null) {
				GameActorPlayer.instance.equipItem(item);
			}
			if (showMessage) {
				GameEventLog.instance.onGameEvent("Received Item:\n" + def.name + (quantity > 1 ? " (" + quantity + ")" : string.Empty), 3f);
			}
		}
		setComplete();
	}
}
