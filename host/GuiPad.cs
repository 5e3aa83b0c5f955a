using UnityEngine;
using Pad = InputHandler.ControllerInput;

/// <summary>
/// The gamepad's parts: the axes of the stick and the look area, the pad buttons of the HUD, the paused screens,
/// the confirm dialog and the main menu lists, and the view button of the pad's scene. The buttons are the ones the
/// tutorials name; elsewhere the left stick (and the dpad) moves a list's selection, A presses it or the screen's
/// main button, B leaves the screen, X and Y (and the bumpers) press its other buttons.
/// </summary>
public static class GuiPad
{
	public static void buildGui(GameObject gui)
	{
		VirtualStick stick = Build.get<VirtualStick>(gui);
		stick.controlAxisX = Pad.LStickX;
		stick.controlAxisY = Pad.LStickY;
		SwipeLook look = Build.get<SwipeLook>(gui);
		look.controlAxisX = Pad.RStickX;
		look.controlAxisY = Pad.RStickY;
		// the pad's buttons as the tutorials name them, and A and B answer the confirm dialog
		press(gui, Pad.BtnUp, "BtnJump");
		press(gui, Pad.RTrigger, "BtnAttack");
		press(gui, Pad.LTrigger, "BtnBlock");
		press(gui, Pad.BtnRStick, "BtnCameraModeOnly");
		press(gui, Pad.BtnRight, "BtnInventory");
		press(gui, Pad.BtnLStick, "BtnStealth");
		press(gui, Pad.BtnDown, "BtnActivate");
		press(gui, Pad.BtnLeft, "BtnMagic");
		press(gui, Pad.BtnBack, "CompassButton");
		GuiConfirmDialog confirm = Build.get<GuiConfirmDialog>(gui);
		press(confirm.btnOK, Pad.BtnDown);
		press(confirm.btnCancel, Pad.BtnRight);
		// B leaves the options screen, applying them
		press(gui, Pad.BtnRight, "BtnApplyOptions");

		// the quick slots: the dpad picks one, the right bumper uses it (or links the item in the backpack)
		ActionPanel actions = GuiBuilder.hud.actionPanel;
		actions.GetComponent<SimpleGUIContainer>().enableSelection = true;
		actions.controlAxis = Pad.DpadX;
		actions.controlBtnPress = Pad.RBumper;

		// the paused screens: the right stick goes along the tabs, B back to play
		padList(gui, "TabList", "GuiMenuTabs", Pad.RStickX, "TabInventory", "TabStats", "TabQuests", "TabGameMenu", "TabMap", "TabTalents",
			"TabMapFlat", "TabShop").controlAutoBtnPress = true;
		press(gui, Pad.BtnRight, "TabContinue");
		menuList(gui, "GameMenuList", "GuiGameMenu", "BtnSaveGame", "BtnGameOptions", "BtnReturnToMainMenu", "BtnResumeGame");
		press(gui, Pad.BtnDown, "BtnSpendPoints");
		press(gui, Pad.BtnLeft, "BtnAchievements");

		GuiInventoryEquip equip = Build.get<GuiInventoryEquip>(gui);
		selection(equip);
		equip.filterContainer.layoutMode = SimpleGUIContainer.LayoutMode.FIXED; // a row, as its buttons are placed
		equip.filterContainer.enableSelection = equip.filterContainer.controlAutoBtnPress = true;
		equip.filterContainer.controlAxis = Pad.LStickX;
		equip.filterContainer.autoSelectIndex = 0; // all, as the screen shows
		foreach (SimpleGUIElement b in new[] { equip.btnEquip, equip.btnUnequip, equip.btnRead })
			press(b, Pad.BtnDown);
		press(equip.btnLink, Pad.BtnLeft);
		press(equip.btnDrop, Pad.BtnUp);
		press(equip.btnEnchant, Pad.LBumper);
		selection(equip.inventoryEnhance);
		press(equip.inventoryEnhance.btnOK, Pad.BtnDown);
		equip.inventoryEnhance.enhancementPanel.GetComponent<SimpleGUIContainer>().controlAxis = Pad.RStickY;

		selection(Build.get<GuiInventoryLoot>(gui));
		press(gui, Pad.BtnDown, "BtnTakeItem");
		press(gui, Pad.BtnLeft, "BtnTakeAll");
		press(gui, Pad.BtnRight, "BtnLootDone");
		GuiInventoryTrade trade = Build.get<GuiInventoryTrade>(gui);
		selection(trade);
		press(trade.btnBuy, Pad.BtnDown);
		press(trade.btnSell, Pad.BtnDown);
		press(gui, Pad.LBumper, "BtnTrade" + DialogOption.CMD_TRADE_MODE_BUY);
		press(gui, Pad.RBumper, "BtnTrade" + DialogOption.CMD_TRADE_MODE_SELL);
		press(gui, Pad.BtnRight, "BtnTrade" + DialogOption.CMD_TRADE_DONE);
		GuiInventoryTradeSpecial shop = Build.get<GuiInventoryTradeSpecial>(gui);
		selection(shop);
		press(shop.btnBuy, Pad.BtnDown);
		selection(Build.get<GuiTrainSkillList>(gui));
		press(gui, Pad.BtnDown, "BtnTrainSkill");
		press(gui, Pad.BtnRight, "BtnTrainSkillDone");
		selection(Build.get<GuiReadPanel>(gui));
		selection(Build.get<GuiIncreaseAttsPanel>(gui));
		press(gui, Pad.BtnDown, "BtnIncreaseAtt");
		selection(Build.get<GuiTalentsPanel>(gui));
		padList(gui, "TalentTagList", "GuiTalents", Pad.LStickX, "BtnTalentTag0", "BtnTalentTag1", "BtnTalentTag2", "BtnTalentTag3").controlAutoBtnPress = true;
		press(gui, Pad.BtnDown, "BtnIncreaseTalent");
		selection(Build.get<GuiQuestList>(gui));
		press(gui, Pad.BtnDown, "BtnTrackQuest");
		press(gui, Pad.BtnLeft, "BtnAbandonQuest");

		// dialog: A takes the selected option, B says bye, X trades, Y trains
		GuiDialogOptionPanel dialog = Build.get<GuiDialogOptionPanel>(gui);
		SimpleGUIContainer options = selection(dialog);
		options.enableSelection = true;
		options.autoSelectIndex = 0;
		options.controlBtnPress = Pad.BtnDown;
		press(dialog.elemBye, Pad.BtnRight);
		press(dialog.elemTrade, Pad.BtnLeft);
		press(dialog.elemTrain, Pad.BtnUp);
		press(gui, Pad.BtnDown, "BtnGameOverContinue");
		press(gui, Pad.BtnDown, "BtnCutContinue");
		press(gui, Pad.BtnRight, "BtnCutSkip");
		press(Build.get<InfoPanel>(gui).elemBtnOK, Pad.BtnDown);
		press(Build.get<RewardPanel>(gui).elemBtnOK, Pad.BtnDown);
	}

	/// The pad's scene shows the view-only button (its right thumb) in play, beside the camera button.
	public static void buildControllerHud(GameObject mgrObj)
	{
		SimpleGUIElement view = Build.get<SimpleGUIElement>(mgrObj, "BtnCameraModeOnly");
		view.gameObject.tag = MyGameMgr.TAG_GUI_GAME;
		view.relPos = new Vector2(0.95f, 0.4f);
	}

	/// The main menu's lists as the pad drives them: the left stick moves the selection, A presses it, B cancels.
	public static void buildMenuPad(GameObject root)
	{
		menuList(root, "MainMenuList", MyGameMgr.TAG_GUI_MAIN_MENU, "BtnContinue", "BtnNew", "BtnLoad", "BtnOptions", "BtnQuickstart");
		menuList(Build.get<Transform>(root, "MainMenuSimple").gameObject, "MainMenuSimpleList", MyGameMgr.TAG_GUI_MAIN_MENU_SIMPLE, "BtnSimpleNew", "BtnSimpleOptions");
		menuList(Build.get<Transform>(root, "SelectSlot").gameObject, "SlotList", "GuiSelectSlot", "BtnSlot0", "BtnSlot1", "BtnSlot2");
		Build.get<SimpleGUIContainer>(root, "GameList").controlAxis = Pad.LStickY;
		press(root, Pad.BtnDown, "BtnSelectGame");
		press(root, Pad.BtnRight, "BtnSlotCancel");
		press(root, Pad.BtnRight, "BtnGameCancel");
	}

	static void menuList(GameObject parent, string name, string tag, params string[] buttons)
	{
		SimpleGUIContainer list = padList(parent, name, tag, Pad.LStickY, buttons);
		list.setActiveChildAutoSelect = true;
		list.autoSelectIndex = 0;
		list.controlBtnPress = Pad.BtnDown;
	}

	/// A selection list that takes the buttons as its entries, in the order given, moved along by the axis: a
	/// column from the first button's place downward at their own spacing, or a row where the buttons stand.
	static SimpleGUIContainer padList(GameObject parent, string name, string tag, Pad axis, params string[] buttons)
	{
		Vector2 first = Build.get<SimpleButton>(parent, buttons[0]).relPos, step = Build.get<SimpleButton>(parent, buttons[1]).relPos - first;
		bool column = step.x == 0f;
		SimpleGUIContainer list = Build.elem<SimpleGUIContainer>(parent, name, tag, column ? first.x : 0f, column ? first.y : 0f);
		if (column) list.vRelPadding = step;
		else list.layoutMode = SimpleGUIContainer.LayoutMode.FIXED;
		list.enableSelection = true;
		list.controlAxis = axis;
		foreach (string b in buttons)
			Build.get<Transform>(parent, b).parent = list.transform;
		return list;
	}

	/// A screen's list whose selection the left stick and the dpad move (up is +1 on both).
	static SimpleGUIContainer selection(Component panel)
	{
		SimpleGUIContainer list = panel.GetComponent<SimpleGUIContainer>();
		list.controlAxis = Pad.LStickY;
		list.controlAxis2 = Pad.DpadY;
		return list;
	}

	static void press(GameObject root, Pad button, string name)
	{
		press(Build.get<SimpleButton>(root, name), button);
	}

	/// The pad button that presses a button of the scene (a panel's field or one found by name).
	static void press(SimpleGUIElement button, Pad pad)
	{
		((SimpleButton)button).controlBtnPress = pad;
	}
}
