using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Transfers the contents of the specified LootChest to the player's inventory.
/// With reverseTransfer, moves the player's inventory into the chest instead.
/// </summary>
public class EvtTransferChestContents : CutSceneEvent
{
	protected LootChest chest;
	protected bool reverseTransfer;

	public static EvtTransferChestContents create(LootChest chest, bool reverseTransfer)
	{
		EvtTransferChestContents a = (EvtTransferChestContents)ScriptableObject.CreateInstance(typeof(EvtTransferChestContents));
		a.chest = chest;
		a.reverseTransfer = reverseTransfer;
		return a;
	}
	
	public override void onActivate(CutScene cs)
	{
		if (reverseTransfer) {
			List<ItemInstance> invItems = GameActorPlayer.instance.inventory.getAllItems();
			chest.addContents(invItems);
			// Contents go to the chest before clearing, so no items are lost.
			GameActorPlayer.instance.inventory.clearItems();
		} else {
			chest.transferContents(GameActorPlayer.instance.inventory);
		}
		setComplete();
	}

}
