using UnityEngine;

/// <summary>
/// The parts of the inventory, loot, trade, shop, training and lockpick screens that the panels built by
/// GuiBuilder leave open: button commands, the inventories they hold, list entry pools, the gem picker,
/// the category filters and the quick slots that link items.
/// </summary>
public static class GuiItemsTrade
{
	const string TABS = "GuiMenuTabs";

	public static void buildPanels(GameObject gui)
	{
		GuiInventoryEquip equip = Build.get<GuiInventoryEquip>(gui);
		equip.btnEquip.elemData1 = "EquipItem";
		equip.btnUnequip.elemData1 = "UnequipItem";
		equip.btnLink.elemData1 = "LinkItem";
		equip.btnEnchant.elemData1 = "EnchantItem";
		equip.btnRead.elemData1 = "ReadItem";
		equip.btnDrop.elemData1 = "DropItem";
		// The action buttons show as the selected item allows (GuiInventoryEquip.onSelect), not with the screen.
		foreach (SimpleGUIElement b in new[] { equip.btnEquip, equip.btnUnequip, equip.btnLink, equip.btnEnchant, equip.btnRead, equip.btnDrop })
			Build.untagged(b);
		// Category filters (all, weapons, armour, other); their icons are the buttons' own.
		for (int i = -1; i <= (int)ItemDef.ItemCategory.OTHER; i++) {
			SimplePushButton filter = Build.button(equip.filterContainer.gameObject, "BtnFilter" + i, "GuiInventory", 0.1f + 0.1f * i, 0f, "Filter");
			filter.elemInt = i;
			filter.gameObject.AddComponent<BtnInventoryFilter>().iconId = -1;
		}
		// The quick slots: pressed in the inventory they link the selected item, in play they use it.
		foreach (SimpleGUIElement slot in GuiBuilder.hud.actionPanel.actionButtons) {
			((SimplePushButton)slot).sendActivateEvent = true;
			((SimplePushButton)slot).objHandler = equip.gameObject;
		}
		equip.inventoryEnhance = buildEnhance(gui);

		GuiInventoryLoot loot = Build.get<GuiInventoryLoot>(gui);
		Build.button(loot.actionContainer.gameObject, "BtnTakeItem", MyGameMgr.TAG_GUI_LOOT, 0f, 0f, "TakeItem", loot.gameObject);
		Build.button(loot.actionContainer.gameObject, "BtnTakeAll", MyGameMgr.TAG_GUI_LOOT, 0.1f, 0f, "TakeAll", loot.gameObject);
		// Done leaves what is left and goes back to play.
		BtnManageTaggedElements done = Build.button(gui, "BtnLootDone", MyGameMgr.TAG_GUI_LOOT, 0.9f, 0.1f, "Done").gameObject.AddComponent<BtnManageTaggedElements>();
		done.tagsToShow = new string[] { MyGameMgr.TAG_GUI_GAME };
		done.setPauseState = true;

		GuiInventoryTrade trade = Build.get<GuiInventoryTrade>(gui);
		trade.shopInventory = Build.add<Inventory>(gui, "ShopInventory");
		trade.btnBuy.elemData1 = DialogOption.CMD_BUY;
		trade.btnSell.elemData1 = DialogOption.CMD_SELL;
		// Buy and Sell show as the selected item and the trade mode allow (GuiInventoryTrade.onSelect), not with the screen.
		Build.untagged(trade.btnBuy);
		Build.untagged(trade.btnSell);
		string[] modes = { DialogOption.CMD_TRADE_MODE_BUY, DialogOption.CMD_TRADE_MODE_SELL, DialogOption.CMD_TRADE_DONE };
		for (int i = 0; i < modes.Length; i++)
			Build.button(gui, "BtnTrade" + modes[i], MyGameMgr.TAG_GUI_TRADE, 0.3f + 0.2f * i, 0.1f, modes[i], trade.gameObject);

		GuiInventoryTradeSpecial shop = Build.get<GuiInventoryTradeSpecial>(gui);
		shop.shopInventory = Build.add<Inventory>(gui, "ShopSpecialInventory");
		shop.btnBuy.elemData1 = DialogOption.CMD_BUY;
		Build.untagged(shop.btnBuy); // shown when a product is selected (GuiInventoryTradeSpecial.onSelect)
		Build.button(gui, "BtnShopDone", MyGameMgr.TAG_GUI_TRADE_SPECIAL, 0.9f, 0.1f, DialogOption.CMD_TRADE_DONE, shop.gameObject);
		Build.elem<SimplePushButton>(gui, "TabShop", TABS, 0.8f, 0.05f).gameObject.AddComponent<BtnManageTaggedElements>().tagsToShow =
			new string[] { TABS, MyGameMgr.TAG_GUI_TRADE_SPECIAL };

		GuiTrainSkillList train = Build.get<GuiTrainSkillList>(gui);
		Build.list(train.GetComponent<SimpleGUIContainer>(), 0.88f, 0.15f, 0.1f, 0.7f).prefabPoolGuiElement = Prefabs.guiEntry(typeof(SimpleQuad), MyGameMgr.TAG_GUI_TRAINING);
		Build.button(gui, "BtnTrainSkill", MyGameMgr.TAG_GUI_TRAINING, 0.5f, 0.8f, "Train", train.gameObject);
		Build.button(gui, "BtnTrainSkillDone", MyGameMgr.TAG_GUI_TRAINING, 0.8f, 0.8f, "trainDone", train.gameObject);

		// A book's page text sits in a box that the reader lays out (read from the inventory).
		GuiReadPanel read = Build.get<GuiReadPanel>(gui);
		read.txt.transform.parent = Build.elem<SimpleGUIContainer>(gui, "ReadTextBox", "GuiRead", 0.5f, 0.5f).transform;

		// The lock and the pick play their sounds; the pick is a model the screen moves.
		GuiLockpick lockpick = Build.get<GuiLockpick>(gui);
		lockpick.gameObject.AddComponent<AudioSource>();
		lockpick.objLock.gameObject.AddComponent<AudioSource>();
		lockpick.objLockpick1.gameObject.AddComponent<AudioSource>();
		lockpick.objLockpick1.myObject = Build.obj("LockpickModel", lockpick.objLockpick1.gameObject);
	}

	/// The gem picker (tag "GuiSelectGem") with its copy of the player's gems and the enhancement slots.
	static GuiInventoryEnhance buildEnhance(GameObject gui)
	{
		const string GEM = "GuiSelectGem";
		GuiInventoryEnhance enhance = Build.panel<GuiInventoryEnhance>(gui, "GuiInventoryEnhance", GEM, typeof(SimpleObject));
		enhance.gemInventory = enhance.gameObject.AddComponent<Inventory>();
		enhance.btnOK.elemData1 = "EnchantItem";
		Build.button(gui, "BtnEnhanceDone", GEM, 0.9f, 0.9f, "Done", enhance.gameObject);
		EnhancementPanel slots = Build.panel<EnhancementPanel>(gui, "EnhancementPanel", GEM);
		SimpleGUIContainer container = Build.list(slots.GetComponent<SimpleGUIContainer>(), 0.02f, 0.15f, 0.1f, 0.5f);
		slots.guiEnhance = enhance;
		enhance.enhancementPanel = slots;
		slots.objEnhanceSlots = new SimpleObject[3];
		for (int i = 0; i < slots.objEnhanceSlots.Length; i++) {
			slots.objEnhanceSlots[i] = Build.elem<SimpleObject>(container.gameObject, "EnhanceSlot" + i, GEM, 0.1f * i, 0f);
			slots.objEnhanceSlots[i].elemInt = i;
		}
		return enhance;
	}

	/// The inventory screen's view: the billing start, the inventory's item models and its filter bar, the swipe
	/// that turns the paused view around the player and the tap beside the list that clears its selection.
	public static void buildInventoryView(GameObject gui)
	{
		gui.transform.parent.gameObject.AddComponent<InitGooglePurchaseApi>();
		GuiInventoryEquip equip = Build.get<GuiInventoryEquip>(gui);
		SimpleGUIContainer list = equip.GetComponent<SimpleGUIContainer>();
		list.prefabPoolGuiElement = Prefabs.guiEntry(typeof(ObjectInventoryModel), "GuiInventory");
		equip.filterContainer.gameObject.AddComponent<GuiInventoryFilterPanel>();
		Build.elem<SwipeLookInventory>(gui, "SwipeLookInventory", "GuiInventory", 0.5f, 0.5f);
		TapClearSelection clear = Build.elem<TapClearSelection>(gui, "TapClearSelection", "GuiInventory", 0.5f, 0.5f);
		clear.guiLayer = -5; // under the screen's buttons and list
		clear.containerClearSelection = list;
	}
}
