/*
 * Drives the item, trade, loot and lockpick screens of a running game with the same taps a player
 * makes, then checks the outcome on the player's Inventory, gold, attributes and world objects.
 * Most tests call play to start a game in South Aven, seed items with give, open a screen, pick an
 * entry with select and press its buttons, with confirm accepting the dialog that follows. The
 * listed helper counts only a screen's enabled entries that carry an ItemInstance, so its counts
 * are compared against Inventory instances, not quantities. Every test ends with
 * Game.noExceptions.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Items, trade and loot (J47-J57): a new game is started from the menu and the player travels from the
/// intro to South Aven, where the inventory is allowed; the screens are driven by taps on their buttons.
/// </summary>
public class ItemsTradeTests
{
	/// <summary>
	/// Both properties go through the static instance on every use instead of caching it, so each
	/// test reaches the player of the game it just started.
	/// </summary>
	static GameActorPlayer player { get { return GameActorPlayer.instance; } }
	static Inventory inv { get { return GameActorPlayer.instance.inventory; } }

	static void play()
	{
		Game.newGame();
		Game.travel("SouthAven");
	}

	/// <summary>
	/// Each id adds one unit through addItemInstance, so an id named twice can land in one stacked
	/// instance with quantity 2; an unknown id gives a null def, which addItemInstance ignores and
	/// returns null for.
	/// </summary>
	static void give(params string[] ids)
	{
		foreach (string id in ids) inv.addItemInstance(ItemDefMgr.getItemDef(id));
	}

	static SimplePushButton btn(string name) { return Game.find<SimplePushButton>(name); }

	/// The list entries of an inventory screen (the moneybag holds no item).
	static List<ItemInstance> listed(GuiInventory gui)
	{
		List<ItemInstance> l = new List<ItemInstance>();
		// Disabled elements and elements without a data object are skipped, so the count matches
		// the item instances on show.
		foreach (SimpleGUIElement e in gui.GetComponent<SimpleGUIContainer>().getChildren())
			if (e.isEnabled && e.getDataObject() != null) l.Add((ItemInstance)e.getDataObject());
		return l;
	}

	static void select(GuiInventory gui, ItemInstance item) { Game.tapItem(gui, item); }

	/// The player's tap on a shown element.
	static void press(SimpleGUIElement e)
	{
		// Asserting visibility first makes a test fail at the button that is missing, not later at
		// an unrelated state check.
		Assert.True(e.isEnabled, e.name + " not shown");
		Game.tap(e);
	}

	static void confirm()
	{
		// Without this check the test would tap an OK button that is not shown, and press would
		// fail with a less telling message.
		Assert.True(GuiConfirmDialog.instance.isDialogEnabled(), "no confirm dialog");
		press(GuiConfirmDialog.instance.btnOK);
	}

	static void openInventory()
	{
		Game.tap(btn("BtnInventory"));
		// The tap alone proves nothing; a paused game is the sign that the inventory screen really
		// opened.
		Assert.True(GameMgr.instance.isGamePaused());
	}

	static LootChest chest(bool stolen, KeyLock.LockLevel lockLevel)
	{
		// The offset is in world axes, not along the player's facing, so it lands before the
		// player only while the player faces world forward.
		GameObject go = Game.place("Chest", player.transform.position + new Vector3(0f, 0.5f, 1.5f), c => { // on the ground before the player
			c.layer = MyGameMgr.LAYER_ACTIVATABLE;
			c.AddComponent<BoxCollider>();
			c.AddComponent<LootChest>().itemsTakenAreStolen = stolen;
			if (lockLevel != KeyLock.LockLevel.Unlocked) c.AddComponent<KeyLock>().lockLevel = lockLevel;
		});
		// The Inventory is not added here but read after the steps; clear then drops whatever it
		// got, and since clear also zeroes gold, setGold follows it, so every chest holds exactly
		// 30 gold, two potions and one book.
		EngineRunner.step(5);
		Inventory content = go.GetComponent<Inventory>();
		content.clear();
		content.setGold(30);
		content.addItemInstances(ItemDefMgr.getItemDef("HealthPotion"), 2);
		content.addItemInstance(ItemDefMgr.getItemDef("AvenHistory"));
		return go.GetComponent<LootChest>();
	}

	/// The player talks to the NPC under the reticle and taps the dialog's button (Trade, Train).
	static void talk(GameActorNpc npc, string button)
	{
		Game.activate(npc);
		// Waits up to runUntil's limit of 900 for the dialog to offer the button, and fails with
		// the button's name if it never does.
		Assert.True(Game.runUntil(() => btn(button).isEnabled, 900), button + " not offered");
		press(btn(button));
	}

	/// <summary>
	/// Reads the game message label; tests compare it right after the tap that should have set it.
	/// </summary>
	static string message() { return MyGameMgr.getInstance().txtGameMessage.text; }

	[Fact]
	public void J47_ShowInventoryAndFilter()
	{
		Game.newGame();
		Game.tap(btn("BtnInventory"));
		// Before travelling to South Aven the inventory button does nothing, so the game keeps
		// running.
		Assert.False(GameMgr.instance.isGamePaused());
		Game.travel("SouthAven");
		openInventory();
		GuiInventoryEquip equip = Game.any<GuiInventoryEquip>();
		Assert.Equal(inv.getItemCount(), listed(equip).Count);
		press(btn("BtnFilter" + (int)ItemDef.ItemCategory.ARMOR));
		// The starting inventory holds four armor items, and the filter must show those and
		// nothing else.
		Assert.Equal(4, listed(equip).Count);
		Assert.All(listed(equip), ii => Assert.Equal(ItemDef.ItemCategory.ARMOR, ii.def.getCategory()));
		// more items than the list's area shows: the list scrolls to the last one
		press(btn("TabInventory"));
		// Twelve more items make the list longer than its area can show.
		give("IronLongsword", "ElvenDagger", "RustyAxe", "WarShield", "FireRune", "IceRune", "FireGem", "AvenHistory", "XpPotion", "TalentScroll", "Lockpick", "HorseDeed");
		// The list is rebuilt so the new items are in it before the last entry is picked.
		Game.tap("BtnRefreshInventory");
		ItemInstance last = listed(equip)[listed(equip).Count - 1];
		select(equip, last);
		Assert.Same(last, equip.GetComponent<SimpleGUIContainer>().getSelection().getDataObject());
		Game.noExceptions();
	}

	[Fact]
	public void J48_EquipUnequipDropReadLink()
	{
		play();
		give("IronLongsword", "AvenHistory");
		openInventory();
		GuiInventoryEquip equip = Game.any<GuiInventoryEquip>();
		// intro is the weapon equipped at the start; it is dropped later and found again by its id
		// GemSwordIntro.
		ItemInstance sword = inv.findItembyId("IronLongsword"), intro = inv.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		select(equip, sword);
		press(equip.btnEquip);
		Assert.Same(sword, inv.getEquippedItem(Inventory.EquipSlot.PRIMARY));
		Assert.Same(sword.def, player.currentWeapon.getItemDefWeapon()); // in the hand
		// Inventory.equip unequips the item already in the slot before placing the new one.
		Assert.False(inv.isEquipped(intro));
		press(equip.btnUnequip);
		Assert.Null(inv.getEquippedItem(Inventory.EquipSlot.PRIMARY));

		// Linking the still-selected sword and then tapping the first action slot stores the
		// item's id in that slot.
		press(equip.btnLink);
		SimplePushButton slot = (SimplePushButton)player.actionPanel.actionButtons[0];
		press(slot);
		Assert.Equal("IronLongsword", slot.elemData2);

		select(equip, inv.findItembyId("AvenHistory"));
		press(equip.btnRead);
		Assert.True(player.achievementMgr.verifyAchievement("Read_AvenHistory"));
		Assert.True(Game.any<GuiReadPanel>().GetComponent<SimpleGUIContainer>().isEnabled);

		press(btn("TabInventory"));
		give("Bread", "Bread");
		ItemInstance bread = inv.findItembyId("Bread");
		// Two Bread can share one stacked instance, so the quantity is read rather than assumed to
		// be 2, and the dropped world item must carry the same count.
		int loaves = bread.currentQuantity;
		select(equip, bread);
		Assert.False(equip.btnRead.isEnabled); // not a book
		press(equip.btnDrop);
		confirm();
		Assert.False(inv.containsItemInstance(bread));
		// the enchanted intro sword is dropped too; both lie in the level as they left, and so when the store saves them and builds them anew
		string fail;
		// fail would receive the reason an enhancement cannot be added; the test does not check
		// it.
		intro.addEnhancement(new ItemEnhancement(ItemDefMgr.getItemDef("FireGem"), 4), out fail);
		select(equip, intro);
		press(equip.btnDrop);
		confirm();
		// Array.Find returns null when no WorldItem has the id, so a missing drop shows up as a
		// NullReferenceException at the next read.
		System.Func<string, WorldItem> dropped = id => (WorldItem)System.Array.Find(Object.FindObjectsOfType(typeof(WorldItem)), w => ((WorldItem)w).itemId == id);
		Assert.Equal(loaves, dropped("Bread").quantity);
		WorldObjectStore.instance.onGameSave();
		// Object.Destroy takes effect only at the end of a frame, so one step is needed before
		// onGameInit rebuilds from the store; otherwise dropped could return the old objects.
		Object.Destroy(dropped("Bread").gameObject);
		Object.Destroy(dropped("GemSwordIntro").gameObject);
		EngineRunner.step();
		WorldObjectStore.instance.onGameInit(GameBehaviour.InitLevel.THREE);
		Assert.Equal(loaves, dropped("Bread").quantity);
		dropped("GemSwordIntro").takeItem();
		// The four charges set before the drop must survive the save and rebuild unchanged.
		Assert.Equal(4, inv.findItembyId("GemSwordIntro").listEnhancements[0].currentCharges);
		Game.noExceptions();
	}

	[Fact]
	public void J49_UseConsumable()
	{
		play();
		give("HealthPotion", "HealthPotion");
		player.setCurrentHealth(10);
		Game.useFromQuickSlot(inv.findItembyId("HealthPotion"));
		// getItemsByType counts instances, so one potion instance must still be left.
		Assert.Single(inv.getItemsByType(ItemDef.ItemType.POTION));
		// Using one potion must heal at least half of maximum health; with a maximum of 100,
		// health goes from 10 to at least 60.
		Assert.True(player.currentHealth >= 10 + player.getMaxHealth() / 2);
		Game.noExceptions();
	}

	[Fact]
	public void J50_EnhanceWeaponAndDestroyEnhancement()
	{
		play();
		give("FireGem", "FireGem");
		openInventory();
		GuiInventoryEquip equip = Game.any<GuiInventoryEquip>();
		ItemInstance sword = inv.findItembyId("GemSwordIntro");
		select(equip, sword);
		press(equip.btnEnchant);
		GuiInventoryEnhance enhance = equip.inventoryEnhance;
		select(enhance, listed(enhance)[0]);
		press(enhance.btnOK);
		Assert.Single(sword.listEnhancements);
		Assert.Equal("FireGem", sword.listEnhancements[0].defSrc.id);
		Assert.Equal(1, inv.findItembyId("FireGem").currentQuantity);

		Game.tap(enhance.enhancementPanel.objEnhanceSlots[0]);
		confirm();
		Assert.Empty(sword.listEnhancements);
		Game.noExceptions();
	}

	[Fact]
	public void J51_PickUpWorldItem()
	{
		play();
		// on the view ray, within reach, as a dropped item lies; the player taps it
		Transform cam = Camera.main.transform;
		Vector3 reach = player.transform.position + Vector3.up;
		System.Func<string, GameObject> tapDropped = id => {
			GameObject go = MyGameMgr.createWorldItem(ItemDefMgr.getItemDef(id), cam.position + cam.forward * Vector3.Dot(reach - cam.position, cam.forward), Quaternion.identity);
			EngineRunner.step(2);
			Game.tapAt(Camera.main.WorldToScreenPoint(go.transform.position));
			return go;
		};
		GameObject item = tapDropped("Lockpick");
		Assert.Equal(1, inv.findItembyId("Lockpick").currentQuantity);
		Assert.True(item == null);
		// furniture asks before it is taken
		item = tapDropped("WoodenChair");
		Assert.Equal("Pick up this item?", GuiConfirmDialog.instance.txtConfirmMsg.text);
		confirm();
		Assert.NotNull(inv.findItembyId("WoodenChair"));
		Assert.True(item == null);
		Game.noExceptions();
	}

	[Fact]
	public void J52_TradeBuySellNotEnoughGold()
	{
		play();
		GameActorNpc perdis = Game.npc("Perdis", player.transform.position + 2f * Vector3.forward);
		perdis.merchantLootDefId = "MerchantPerdis";
		talk(perdis, "BtnTrade");
		GuiInventoryTrade trade = GuiInventoryTrade.instance;
		// The merchant's list shows twelve item entries.
		Assert.Equal(12, listed(trade).Count);
		Assert.False(trade.btnBuy.isEnabled); // nothing selected yet
		int gold = inv.getGold();
		select(trade, trade.shopInventory.findItembyId("IronLongsword"));
		press(trade.btnBuy);
		confirm();
		// The sword costs 60 gold.
		Assert.Equal(gold - 60, inv.getGold());
		Assert.NotNull(inv.findItembyId("IronLongsword"));

		select(trade, trade.shopInventory.findItembyId("FireRune"));
		press(trade.btnBuy);
		confirm();
		// The rune costs more than the gold left, so the purchase is refused with this message and
		// no rune is added.
		Assert.Equal("Not enough gold", message());
		Assert.Null(inv.findItembyId("FireRune"));

		// The sell tab's button name is built from the trade-mode command.
		press(btn("BtnTrade" + DialogOption.CMD_TRADE_MODE_SELL));
		select(trade, inv.findItembyId("IronLongsword"));
		press(trade.btnSell);
		confirm();
		// The sword sells back for 6, so the net change is 54 gold down.
		Assert.Equal(gold - 60 + 6, inv.getGold());
		Assert.Null(inv.findItembyId("IronLongsword"));
		Game.noExceptions();
	}

	[Fact]
	public void J53_TrainSkillForGold()
	{
		play();
		talk(Game.npc("Lamil", player.transform.position + 2f * Vector3.forward), "BtnTrain");
		// Both values are read before any training, as the baseline for the cost and the new skill
		// value.
		int blade = player.attMgr.getAttributeValueInt(Attribute.AttributeId.BLADE), gold = inv.getGold();
		// At level 1 the skill is at its cap (5 per level).
		press(btn("BtnTrainSkill"));
		confirm();
		Assert.Equal("You cannot increase this skill.", message());
		Assert.Equal(gold, inv.getGold());
		while (player.level < 2) player.addXP(1f);
		press(btn("BtnTrainSkill"));
		confirm();
		Assert.Equal(blade + 1, player.attMgr.getAttributeValueInt(Attribute.AttributeId.BLADE));
		// Training costs five times the skill value before training; a blade skill of 10 costs 50
		// gold.
		Assert.Equal(gold - 5 * blade, inv.getGold());
		Game.noExceptions();
	}

	[Fact]
	public void J54_InAppShopUnpaidGrantsNothing()
	{
		play();
		openInventory();
		press(btn("TabShop"));
		GuiInventoryTradeSpecial shop = GuiInventoryTradeSpecial.instance;
		// The shop must list these three offers in this order.
		Assert.Equal(new[] { "GoldChest", "TalentScroll", "LockpickBundle" }, listed(shop).ConvertAll(ii => ii.def.id));
		List<string> failed = new List<string>();
		System.Action<string> onFail = failed.Add;
		// Subscribing lets the test count failed purchases; the handler is removed in finally so
		// it does not stay attached for other tests.
		GoogleIAB.purchaseFailedEvent += onFail;
		try {
			int gold = inv.getGold(), items = inv.getItemCount(), talents = player.talentMgr.talentPointsToSpend;
			Assert.False(shop.btnBuy.isEnabled); // nothing selected yet
			select(shop, listed(shop)[0]);
			press(shop.btnBuy);
			EngineRunner.step(10);
			// Exactly one purchase failure is reported, and gold, item count and talent points
			// must stay as they were.
			Assert.Single(failed);
			Assert.Equal(gold, inv.getGold());
			Assert.Equal(items, inv.getItemCount());
			Assert.Equal(talents, player.talentMgr.talentPointsToSpend);
		}
		finally {
			GoogleIAB.purchaseFailedEvent -= onFail;
		}
		Game.noExceptions();
	}

	[Fact]
	public void J55_LootChestTakeOneTakeAllStolen()
	{
		play();
		LootChest box = chest(true, KeyLock.LockLevel.Unlocked);
		int gold = inv.getGold();
		Game.activate(box);
		GuiInventoryLoot loot = GuiInventoryLoot.instance;
		Assert.True(GameMgr.instance.isGamePaused());
		// Three item entries for the chest's contents; the moneybag is not counted.
		Assert.Equal(3, listed(loot).Count);
		// The entry is chosen by the chest's own instance, since the loot screen lists the chest's
		// Inventory.
		select(loot, box.GetComponent<Inventory>().findItembyId("AvenHistory"));
		press(btn("BtnTakeItem"));
		// The chest was made with stolen items, so the taken book is flagged as stolen.
		Assert.True(inv.findItembyId("AvenHistory").isStolen);
		press(btn("BtnTakeAll"));
		// Take All also moves the chest's 30 gold.
		Assert.Equal(gold + 30, inv.getGold());
		// getItemsByType counts instances, so two potion instances are expected here.
		Assert.Equal(2, inv.getItemsByType(ItemDef.ItemType.POTION).Count);
		Assert.True(inv.findItembyId("HealthPotion").isStolen);
		// Take All closes the loot screen and the game runs again.
		Assert.False(GameMgr.instance.isGamePaused());
		// a killed goblin's corpse is offered under the reticle, and Take All moves its loot over
		GameActorNpc goblin = Game.goblin(1.5f);
		goblin.inventory.setGold(7);
		Game.swingUntilDead(goblin);
		EngineRunner.step(10);
		Game.activate(Game.any<LootContainer>());
		press(btn("BtnTakeAll"));
		// The goblin's 7 gold comes on top of the chest's 30.
		Assert.Equal(gold + 37, inv.getGold());
		Assert.NotNull(inv.findItembyId("RustyAxe"));
		Game.noExceptions();
	}

	[Fact]
	public void J56_LockpickWithoutAndWithPick()
	{
		play();
		LootChest box = chest(false, KeyLock.LockLevel.Average);
		KeyLock keyLock = box.GetComponent<KeyLock>();
		Game.activate(box);
		// Without a lockpick only the message shows and the lockpick screen stays closed.
		Assert.Equal("You need a lockpick.", message());
		Assert.False(GuiLockpick.instance.isEnabled);

		give("Lockpick");
		Game.activate(box);
		// With a lockpick in the inventory, activating the locked chest opens the lockpick screen.
		Assert.True(GuiLockpick.instance.isEnabled);
		Game.pickLock(keyLock);
		Assert.False(keyLock.isLocked());
		Game.noExceptions();
	}

	[Fact]
	public void J57_Pickpocket()
	{
		play();
		// Behind her back, with a master's stealth, so the take is not seen.
		player.attMgr.setAttribute(Attribute.AttributeId.STEALTH, 100f);
		GameActorNpc perdis = Game.npc("Perdis", player.transform.position + 1.5f * player.transform.forward);
		perdis.inventory.setGold(12);
		perdis.inventory.addItemInstance(ItemDefMgr.getItemDef("Lockpick"));
		int gold = inv.getGold(), reputation = player.getReputation();
		player.isSneaking = true;
		Game.activate(perdis);
		// While sneaking, activating an NPC opens the loot screen titled as a pickpocket.
		Assert.EndsWith("[Pickpocket]", GuiInventoryLoot.instance.txtTitle.text);
		press(btn("BtnTakeAll"));
		Assert.Equal(gold + 12, inv.getGold());
		Assert.True(inv.findItembyId("Lockpick").isStolen);
		// The take goes unseen, so reputation stays as it was.
		Assert.Equal(reputation, player.getReputation());
		Game.noExceptions();
	}
}
