using UnityEngine;

/// <summary>
/// The gamepad's parts: the axes of the stick and the look area, the pad buttons of the HUD, confirm dialog and
/// main menu lists, and the view button of the pad's scene.
/// </summary>
public static class GuiPad
{
	public static void buildGui(GameObject gui)
	{
		VirtualStick stick = Build.get<VirtualStick>(gui);
		stick.controlAxisX = InputHandler.ControllerInput.LStickX;
		stick.controlAxisY = InputHandler.ControllerInput.LStickY;
		SwipeLook look = Build.get<SwipeLook>(gui);
		look.controlAxisX = InputHandler.ControllerInput.RStickX;
		look.controlAxisY = InputHandler.ControllerInput.RStickY;
		// the pad's buttons as the tutorials name them, and A and B answer the confirm dialog
		Build.get<SimpleButton>(gui, "BtnJump").controlBtnPress = InputHandler.ControllerInput.BtnUp;
		Build.get<SimpleButton>(gui, "BtnAttack").controlBtnPress = InputHandler.ControllerInput.RTrigger;
		Build.get<SimpleButton>(gui, "BtnBlock").controlBtnPress = InputHandler.ControllerInput.LTrigger;
		Build.get<SimpleButton>(gui, "BtnCameraModeOnly").controlBtnPress = InputHandler.ControllerInput.BtnRStick;
		GuiConfirmDialog confirm = Build.get<GuiConfirmDialog>(gui);
		confirm.btnOK.controlBtnPress = InputHandler.ControllerInput.BtnDown;
		confirm.btnCancel.controlBtnPress = InputHandler.ControllerInput.BtnRight;
		// B leaves the options screen, applying them
		Build.get<SimpleButton>(gui, "BtnApplyOptions").controlBtnPress = InputHandler.ControllerInput.BtnRight;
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
		padList(root, "MainMenuList", MyGameMgr.TAG_GUI_MAIN_MENU, "BtnContinue", "BtnNew", "BtnLoad", "BtnOptions", "BtnQuickstart");
		padList(Build.get<Transform>(root, "MainMenuSimple").gameObject, "MainMenuSimpleList", MyGameMgr.TAG_GUI_MAIN_MENU_SIMPLE, "BtnSimpleNew", "BtnSimpleOptions");
		padList(Build.get<Transform>(root, "SelectSlot").gameObject, "SlotList", "GuiSelectSlot", "BtnSlot0", "BtnSlot1", "BtnSlot2");
		Build.get<SimpleGUIContainer>(root, "GameList").controlAxis = InputHandler.ControllerInput.LStickY;
		Build.get<SimpleButton>(root, "BtnSelectGame").controlBtnPress = InputHandler.ControllerInput.BtnDown;
		Build.get<SimpleButton>(root, "BtnSlotCancel").controlBtnPress = InputHandler.ControllerInput.BtnRight;
		Build.get<SimpleButton>(root, "BtnGameCancel").controlBtnPress = InputHandler.ControllerInput.BtnRight;
	}

	/// A selection list at the first button's place that takes the buttons as its entries, laid out downward at
	/// their own spacing.
	static void padList(GameObject parent, string name, string tag, params string[] buttons)
	{
		SimpleButton first = Build.get<SimpleButton>(parent, buttons[0]);
		SimpleGUIContainer list = Build.elem<SimpleGUIContainer>(parent, name, tag, first.relPos.x, first.relPos.y);
		list.vRelPadding = new Vector2(0f, Build.get<SimpleButton>(parent, buttons[1]).relPos.y - first.relPos.y);
		list.enableSelection = list.setActiveChildAutoSelect = true;
		list.autoSelectIndex = 0;
		list.controlAxis = InputHandler.ControllerInput.LStickY;
		list.controlBtnPress = InputHandler.ControllerInput.BtnDown;
		foreach (string b in buttons)
			Build.get<Transform>(parent, b).parent = list.transform;
	}
}
