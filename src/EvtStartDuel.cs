using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves the player's items into the specified LootChest and removes all the player items.
/// Player is equipped with a dagger.
/// </summary>
public class EvtStartDuel : CutSceneEvent
{
	public LootChest chest;

	public static EvtStartDuel create(LootChest chest)
	{
		EvtStartDuel a = (EvtStartDuel)ScriptableObject.CreateInstance(typeof(EvtStartDuel));
		a.chest = chest;
		return a;
	}
	
	public override void onActivate(CutScene cs)
	{
		List<ItemInstance> invItems = GameActorPlayer.instance.inventory.getAllItems();
		// Items are handed to the chest before the inventory is cleared, so they survive the duel.
		chest.addContents(invItems);

		GameActorPlayer.instance.inventory.clearItems();
		// The dagger must exist under this item id; it goes into the primary slot.
		ItemInstance invItem = GameActorPlayer.instance.inventory.addItemInstance(ItemDefMgr.getItemDef("ElvenDagger"));
		GameActorPlayer.instance.inventory.equip(invItem, Inventory.EquipSlot.PRIMARY);
		GameActorPlayer.instance.recordAttackTime();
		setComplete();
	}

}
