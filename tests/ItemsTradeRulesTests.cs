/*
 * Tests of the item rules, each built from its own item definitions (made by item) and its own
 * inventory (made by newInventory), so one test's stock never reaches another. Only the loot test
 * starts a game, because its verification checks item ids against the loaded definitions.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules under items, trade and loot: loot rolls and their verification, stacking and equipment slots,
/// the inventory's save round trip and gold values.
/// </summary>
public class ItemsTradeRulesTests
{
	static Inventory newInventory()
	{
		// A fresh GameObject each call, so every inventory starts empty.
		return new GameObject("Inv").AddComponent<Inventory>();
	}

	static ItemDef item(string id, ItemDef.ItemType type, int stackSize)
	{
		ItemDef def = new ItemDef(id, id, type, ItemDef.ItemGrade.GRADE0);
		def.stackSize = stackSize;
		return def;
	}

	[Fact]
	public void LootGenerationAndVerification()
	{
		Game.newGame();
		Assert.True(LootDefMgr.verifyLootItems());

		// 3 and 5 are the bounds that generateGold is checked against below.
		LootDef def = new LootDef("TestLoot", 3, 5);
		LootItemDef sure = new LootItemDef("Bread");
		sure.quantity = 3;
		def.addLootItemDef(sure);
		// An entry given 0 is never seen in the result: the four expected ids come from the other
		// entries.
		def.addLootItemDef(new LootItemDef("HealthPotion", 0));
		LootItemDef either = new LootItemDef("Lockpick");
		either.addItemDefId("RustyAxe");
		def.addLootItemDef(either);
		// An entry with no item id adds nothing to the result.
		def.addLootItemDef(new LootItemDef());
		// The loot is generated 20 times, so the outcome holds over many rolls and not just one.
		for (int i = 0; i < 20; i++) {
			List<string> ids = def.generateLootItemDefs();
			Assert.Equal(4, ids.Count);
			Assert.Equal(new[] { "Bread", "Bread", "Bread" }, ids.GetRange(0, 3));
			Assert.Contains(ids[3], new[] { "Lockpick", "RustyAxe" });
			Assert.InRange(def.generateGold(), 3, 5);
		}

		def.addLootItemDef(new LootItemDef("NoSuchItem"));
		LootDefMgr.addLootDef(def);
		// One unknown id in a registered loot def is enough to fail the whole verification.
		Assert.False(LootDefMgr.verifyLootItems());
	}

	[Fact]
	public void StackingAndEquipmentSlots()
	{
		Inventory inv = newInventory();
		ItemDef bread = item("Bread", ItemDef.ItemType.FOOD, 2);
		// With a stack size of 2, three breads fill one stack and start a second: 2 and 1.
		inv.addItemInstances(bread, 3);
		Assert.Equal(new[] { 2, 1 }, inv.getAllItems().ConvertAll(ii => ii.currentQuantity));
		inv.consumeItemInstance(inv.getAllItems()[0]);
		Assert.Equal(new[] { 1, 1 }, inv.getAllItems().ConvertAll(ii => ii.currentQuantity));
		// The first stack goes from 1 to 0 and is removed, so one instance is left.
		inv.consumeItemInstance(inv.getAllItems()[0]);
		Assert.Equal(1, inv.getItemCount());

		Assert.Equal(Inventory.EquipSlot.PRIMARY, ItemDefMgr.getEquipSlotFromItemType(ItemDef.ItemType.WEAPON_RANGE));
		Assert.Equal(Inventory.EquipSlot.SECONDARY, ItemDefMgr.getEquipSlotFromItemType(ItemDef.ItemType.SHIELD));
		Assert.Equal(Inventory.EquipSlot.HEAD, ItemDefMgr.getEquipSlotFromItemType(ItemDef.ItemType.ARMOR_HEAD));
		Assert.Equal(Inventory.EquipSlot.SPELL, ItemDefMgr.getEquipSlotFromItemType(ItemDef.ItemType.RUNE));
		Assert.Equal(Inventory.EquipSlot.NONE, ItemDefMgr.getEquipSlotFromItemType(ItemDef.ItemType.FOOD));

		ItemInstance sword = inv.addItemInstance(item("Sword", ItemDef.ItemType.WEAPON_MELEE, 1));
		ItemInstance axe = inv.addItemInstance(item("Axe", ItemDef.ItemType.WEAPON_MELEE, 1));
		inv.equip(sword, Inventory.EquipSlot.PRIMARY);
		// Equipping into a taken slot displaces the sword rather than keeping both.
		inv.equip(axe, Inventory.EquipSlot.PRIMARY);
		Assert.False(inv.isEquipped(sword));
		Assert.Same(axe, inv.getEquippedItem(Inventory.EquipSlot.PRIMARY));
		// Removing an equipped item also empties its slot.
		inv.removeItemInstance(axe);
		Assert.Null(inv.getEquippedItem(Inventory.EquipSlot.PRIMARY));
	}

	[Theory]
	[InlineData(ItemDef.ItemType.GENERIC, 0, 2f, 5f, 3, 1f, 120)]      // 10 * power * 10 / weight, whole stack
	[InlineData(ItemDef.ItemType.FOOD, 0, 3f, 0.5f, 1, 1f, 60)]        // food: power * 10 / weight
	[InlineData(ItemDef.ItemType.FURNITURE, 0, 9f, 3f, 1, 1f, 150)]    // furniture: weight * 50
	[InlineData(ItemDef.ItemType.GENERIC, 0, 2f, 0f, 1, 1f, 20)]       // no weight: no scaling
	[InlineData(ItemDef.ItemType.WEAPON_MELEE, 60, 8f, 5f, 2, 0.1f, 12)] // a set value wins; sell factor
	public void GoldValueWithFactors(ItemDef.ItemType type, int value, float power, float weight, int quantity, float factor, int expected)
	{
		ItemDef def = item("X", type, 10);
		def.myGoldValue = value;
		def.power = power;
		def.weight = weight;
		ItemInstance ii = def.createItemInstance();
		ii.currentQuantity = quantity;
		// For the last row the set value of 60 is used, and power and weight are ignored; times
		// the quantity of 2 that gives 120, and times 0.1 that gives 12.
		Assert.Equal(expected, ii.getGoldValue(factor));
	}
}
