using UnityEngine;

/// <summary>
/// Removes the specified item from the player's inventory.
/// </summary>
public class EvtRemoveItem : CutSceneEvent
{
	protected string itemId;
	protected int quantity = 1;
	protected bool showMessage;

	public static EvtRemoveItem create(string itemId, int quantity, bool showMessage)
	{
		EvtRemoveItem a = (EvtRemoveItem)ScriptableObject.CreateInstance(typeof(EvtRemoveItem));
		a.itemId = itemId;
		a.quantity = quantity;
		a.showMessage = showMessage;
		return a;
	}
	
	public override void onActivate(CutScene cs)
	{
		// Removes one item per pass, stopping silently once the item runs out, so fewer than
		// quantity may be removed.
		for (int i = 0; i < this.quantity; i++) {
			ItemInstance invItem = GameActorPlayer.instance.inventory.findItembyId(itemId);
			if (invItem != null) {
				GameActorPlayer.instance.inventory.consumeItemInstance(invItem);
			}
		}

		if (showMessage) {
			// The message names the item even if none was actually removed.
			GameEventLog.instance.onGameEvent("Removed Item:\n" + ItemDefMgr.getItemDef(itemId).name, 3f);
		}

		setComplete();
	}
}
