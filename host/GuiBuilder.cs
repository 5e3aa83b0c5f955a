/*
 * Builds the StartGame scene's managers and GUI under the manager object, and the MainMenu scene's
 * menu GUI. buildGame adds the audio source, MyGameMgr, the cameras and managers, then an
 * orthographic SimpleGUI root that holds the HUD and every screen. The HUD buttons go into the
 * static hud before the screen builders run, because GuiItemsTrade.buildPanels, reached through
 * buildPanels, reads hud.actionPanel. The helpers that run after buildPanels find its panels by
 * type, and buildHeldButtons flags only the buttons that exist when it runs, so the order of calls
 * at the end of buildGame matters.
 */
using System;
using UnityEngine;

/// <summary>
/// The GUI and the managers of the StartGame scene (all under MyGameMgr's object, which outlives every load),
/// and the menu GUI of the MainMenu scene. Names, tags and fields are the ones the game's code reads.
/// </summary>
public static class GuiBuilder
{
	/// The HUD buttons the player's inspector fields point at.
	public class Hud
	{
		public AnimatedButton attack, magic;
		public SimpleGUIElement jump, camMode;
		public ActionPanel actionPanel;
	}

	/// <summary>
	/// Set by buildGame before the screens are built, so it is null until then.
	/// </summary>
	public static Hud hud;

	const string GAME = "GuiGame";
	const string TABS = "GuiMenuTabs";

	/// <summary>
	/// Every element made through Build.elem starts disabled; a screen's tag decides which of them
	/// the game shows together.
	/// </summary>
	public static void buildGame(GameObject mgrObj)
	{
		// One AudioSource plays the music (MusicMgr) and takes the options' volume (MyGameMgr.applyOptions).
		mgrObj.AddComponent<AudioSource>();
		MyGameMgr mgr = mgrObj.AddComponent<MyGameMgr>();
		mgrObj.AddComponent<MusicMgr>();

		Build.camera(mgrObj, "CameraCapture");
		Build.camera(mgrObj, "CameraPostGui");
		Build.obj("tPostGuiCamPlayer", mgrObj);
		Build.obj("tPostGuiCamWorldMap", mgrObj);
		Build.camera(mgrObj, "CameraGuiTexture");
		// The icon material gets a 512 by 512 texture; the other materials that Build makes use
		// 64.
		Build.add<IconConfigMgr>(mgrObj, "GameIconMgr").iconMaterial = Build.material("icons", 512);

		GameObject progress = Build.obj("ProgressBar", mgrObj);
		progress.AddComponent<GUITexture>();
		// The GUITexture goes on first, on the same object as the progress bar script that
		// MyGameMgr holds.
		mgr.progress = progress.AddComponent<ProgressBarGuiTexture>();

		Build.add<ObjectPoolMgr>(mgrObj, "ObjectPoolMgr");
		Build.add<LootDefMgr>(mgrObj, "LootDefMgr");
		Build.add<GuiFadeMgr>(mgrObj, "GuiFadeMgr").fadeTex = new Texture2D(4, 4);
		Build.add<SoundPoolMgr>(mgrObj, "SoundPoolMgr");
		Build.add<WorldObjectStore>(mgrObj, "WorldObjectStore");
		Build.camera(mgrObj, "WarmupCam").gameObject.AddComponent<WarmupCam>();
		Build.add<CutSceneDialog>(mgrObj, "CutSceneDialog");
		Build.add<CutSceneArrest>(mgrObj, "CutSceneArrest");

		GameObject gui = Build.obj("SimpleGUI", mgrObj);
		gui.AddComponent<Camera>().orthographic = true;
		gui.AddComponent<SimpleGUI>();

		// Untagged, so no screen's tag shows it; GuiFader on the same quad drives it.
		Build.elem<SimpleQuad>(gui, "BackgroundFade", "Untagged", 0.5f, 0.5f).gameObject.AddComponent<GuiFader>();
		mgr.txtGameMessage = Build.text(gui, "TxtGameMessage", GAME, 0.5f, 0.3f);
		Build.add<GameEventLog>(gui, "GameEventLog").txtEvent = Build.text(gui, "TxtGameEvent", GAME, 0.5f, 0.2f);

		hud = new Hud();
		SwipeLook look = Build.elem<SwipeLook>(gui, "SwipeLook", GAME, 0.5f, 0.5f);
		look.labelLookAt = Build.text(gui, "TxtLookAt", GAME, 0.5f, 0.45f);
		// Five layers for the look ray; an object on any other layer is not named by TxtLookAt.
		look.lookLayers = new int[] { MyGameMgr.LAYER_ENEMY, MyGameMgr.LAYER_FRIENDLY, MyGameMgr.LAYER_ACTIVATABLE, MyGameMgr.LAYER_WORLD_OBJECT, MyGameMgr.LAYER_WORLD_PHYSICS };

		VirtualStick stick = Build.elem<VirtualStick>(gui, "BtnStick", GAME, 0.15f, 0.75f);
		stick.gameObject.AddComponent<BtnPlayerStick>();
		// The stick reports to its own object, where BtnPlayerStick was added.
		stick.objHandler = stick.gameObject;
		hud.attack = Build.elem<AnimatedButton>(gui, "BtnAttack", GAME, 0.85f, 0.8f);
		hud.attack.gameObject.AddComponent<BtnAttack>();
		// Attack and magic each carry a BtnSwipeLook beside their own handler.
		hud.attack.gameObject.AddComponent<BtnSwipeLook>();
		hud.magic = Build.elem<AnimatedButton>(gui, "BtnMagic", GAME, 0.7f, 0.85f);
		hud.magic.gameObject.AddComponent<BtnMagic>();
		hud.magic.gameObject.AddComponent<BtnSwipeLook>();
		// Made through Build.button with data "Jump" and no objHandler, so the press goes to
		// BtnJump on the same object.
		hud.jump = Build.button(gui, "BtnJump", GAME, 0.9f, 0.6f, "Jump");
		hud.jump.gameObject.AddComponent<BtnJump>();
		Build.elem<SimplePushButton>(gui, "BtnActivate", GAME, 0.75f, 0.6f).gameObject.AddComponent<BtnActivate>();
		Build.elem<SimplePushButton>(gui, "BtnBlock", GAME, 0.6f, 0.85f).gameObject.AddComponent<BtnBlock>();
		hud.camMode = Build.elem<SimplePushButton>(gui, "BtnCameraMode", GAME, 0.95f, 0.1f);
		hud.camMode.gameObject.AddComponent<BtnToggleCameraMode>();
		// Untagged and at the same place as BtnCameraMode, so it is shown only by code and not
		// with the HUD.
		Build.elem<SimplePushButton>(gui, "BtnCameraModeOnly", "Untagged", 0.95f, 0.1f).gameObject.AddComponent<BtnToggleCameraModeOnly>();
		BtnShowInventory inv = Build.elem<SimplePushButton>(gui, "BtnInventory", GAME, 0.05f, 0.1f).gameObject.AddComponent<BtnShowInventory>();
		inv.tagsToShow = new string[] { TABS, "GuiInventory" };
		// Opens the tabs with the inventory and also sets the pause state, pauseState true.
		inv.setPauseState = inv.pauseState = true;

		Build.elem<SimpleQuad>(gui, "StatusBarHealth", GAME, 0.2f, 0.05f);
		// Each status script sits on its own quad at the same position as its bar quad.
		Build.elem<SimpleQuad>(gui, "StatusHealth", GAME, 0.2f, 0.05f).gameObject.AddComponent<StatusBarHealth>();
		Build.elem<SimpleQuad>(gui, "StatusBarMana", GAME, 0.8f, 0.05f);
		Build.elem<SimpleQuad>(gui, "StatusMana", GAME, 0.8f, 0.05f).gameObject.AddComponent<StatusBarMana>();
		// A tap on the compass shows the local map, another hides it (GuiMaps sets what it toggles).
		SimplePushButton compass = Build.elem<SimplePushButton>(gui, "CompassButton", GAME, 0.5f, 0.05f);
		// The compass text is a child of the button, anchored at its center because the button is
		// not a container.
		compass.textLabel = Build.text(compass.gameObject, "CompassText", GAME, 0.5f, 0.05f);
		compass.textLabel.gameObject.AddComponent<Compass>();
		compass.gameObject.AddComponent<BtnToggleElements>();

		// The quick slots in a row at the bottom, where the panel stays (shown and hidden at the same place).
		SimpleGUIContainer actions = Build.elem<SimpleGUIContainer>(gui, "ActionPanel", GAME, 0.5f, 0.9f);
		// The horizontal layout places the slots, so each relPos below only matters as its anchor;
		// the buttons hang from their upper left corner because their parent is a container.
		actions.layoutMode = SimpleGUIContainer.LayoutMode.HORIZONTAL;
		actions.vRelPadding = new Vector2(0.01f, 0f);
		hud.actionPanel = actions.gameObject.AddComponent<ActionPanel>();
		// Same position hidden and shown, so hiding it does not move it.
		hud.actionPanel.posHidden = hud.actionPanel.posShown = new Vector2(0.45f, 0.9f);
		hud.actionPanel.actionButtons = new SimpleGUIElement[4];
		for (int i = 0; i < hud.actionPanel.actionButtons.Length; i++)
			{
			// Four slots with data "Link"; GuiItemsTrade.buildPanels later sets their
			// sendActivateEvent and sends their presses to the inventory panel.
			hud.actionPanel.actionButtons[i] = Build.button(actions.gameObject, "BtnAction" + i, GAME, 0.1f * i, 0f, "Link");
			hud.actionPanel.actionButtons[i].gameObject.AddComponent<BtnJump>();
		}

		// buildPanels must come first: it creates the panels that buildInventoryView and
		// buildPressEffects look up by type, and through GuiItemsTrade it reads hud.
		buildPanels(gui);
		buildOptions(gui);
		buildGameMenu(gui);
		// Runs after the panels and options so that their jump, attack, magic, block and camera
		// buttons are already there to be flagged.
		buildHeldButtons(gui);
		GuiOptionsCharacter.buildGui(gui);
		GuiMaps.buildGui(gui);
		GuiStats.buildGui(gui);
		GuiItemsTrade.buildInventoryView(gui);
		GuiDialogProgress.buildPressEffects(gui);
		GuiMaps.buildFlatMap(gui);
		GuiOptionsCharacter.buildCustomizeSwipe(gui);
		GuiPad.buildGui(gui);
	}

	/// The paused menus: tabs, the game menu (save, options, return to the main menu) and game over.
	static void buildGameMenu(GameObject gui)
	{
		// Pairs of tab button name and the tag that tab shows.
		string[][] tabs = { new[] { "TabInventory", "GuiInventory" }, new[] { "TabStats", "GuiStats" }, new[] { "TabQuests", "GuiQuests" }, new[] { "TabGameMenu", "GuiGameMenu" },
			new[] { "TabMap", "GuiMapWorld" }, new[] { "TabTalents", "GuiTalents" }, new[] { "TabMapFlat", GuiMaps.TAG_MAP_2D } };
		for (int i = 0; i < tabs.Length; i++)
			Build.elem<SimplePushButton>(gui, tabs[i][0], TABS, 0.1f + 0.1f * i, 0.05f).gameObject.AddComponent<BtnManageTaggedElements>().tagsToShow = new string[] { TABS, tabs[i][1] };
		BtnManageTaggedElements resume = Build.elem<SimplePushButton>(gui, "TabContinue", TABS, 0.9f, 0.05f).gameObject.AddComponent<BtnManageTaggedElements>();
		resume.tagsToShow = new string[] { GAME };
		// Only setPauseState is set here; pauseState keeps its default, unlike BtnInventory, which
		// sets both to true.
		resume.setPauseState = true;

		const string MENU = "GuiGameMenu";
		Build.elem<SimplePushButton>(gui, "BtnSaveGame", MENU, 0.5f, 0.3f).gameObject.AddComponent<BtnSaveGame>();
		BtnGameOptions options = Build.elem<SimplePushButton>(gui, "BtnGameOptions", MENU, 0.5f, 0.45f).gameObject.AddComponent<BtnGameOptions>();
		// Both backgrounds carry the options screen's tag, so they show with it.
		options.background = Build.elem<SimpleQuad>(gui, "OptionsBackground", "GuiMenuOptions", 0.5f, 0.5f);
		options.background2 = Build.elem<SimpleQuad>(gui, "OptionsBackground2", "GuiMenuOptions", 0.5f, 0.5f);
		Build.button(gui, "BtnReturnToMainMenu", MENU, 0.5f, 0.6f, "Return").gameObject.AddComponent<BtnReturnToMainMenu>();
		// Without the tabs (mouse and keys, BtnApplyOptions) the game menu itself goes back to play.
		BtnManageTaggedElements play = Build.elem<SimplePushButton>(gui, "BtnResumeGame", MENU, 0.5f, 0.75f).gameObject.AddComponent<BtnManageTaggedElements>();
		play.tagsToShow = new string[] { GAME };
		play.setPauseState = true;

		// Build.panel fills the panel's unset element, GameObject, material and texture fields
		// with parts under a GameOverPanelParts holder.
		GameOverPanel over = Build.panel<GameOverPanel>(gui, "GameOverPanel", MyGameMgr.TAG_GUI_GAME_OVER);
		// The continue button reports to the panel's object, not its own.
		Build.button(gui, "BtnGameOverContinue", MyGameMgr.TAG_GUI_GAME_OVER, 0.5f, 0.7f, "Continue", over.gameObject);
	}

	/// The options screen, shared by the main menu and the game menu, and the custom button layout screen.
	static void buildOptions(GameObject gui)
	{
		const string OPT = "GuiMenuOptions";
		GameObject opt = Build.obj("Options", gui);
		// Each control is named after its handler type and stacked down by 0.12: the four sliders
		// at y 0.2, 0.32, 0.44 and 0.56.
		Type[] sliders = { typeof(BtnSensitivitySlider), typeof(BtnViewDistanceSlider), typeof(BtnVolumeSlider), typeof(BtnDifficultySlider) };
		for (int i = 0; i < sliders.Length; i++)
			Build.elem<SimpleSlider>(opt, sliders[i].Name, OPT, 0.3f, 0.2f + 0.12f * i).gameObject.AddComponent(sliders[i]);
		// The six toggles fill the right column the same way, the last (BtnApplyOptions) at y 0.8.
		Type[] toggles = { typeof(BtnAutoAimToggle), typeof(BtnAutoRunToggle), typeof(BtnInvertYToggle), typeof(BtnAttackStyle), typeof(BtnCustomControls), typeof(BtnApplyOptions) };
		for (int i = 0; i < toggles.Length; i++)
			Build.elem<SimplePushButton>(opt, toggles[i].Name, OPT, 0.7f, 0.2f + 0.12f * i).gameObject.AddComponent(toggles[i]);

		const string CUSTOM = "GuiCustomControls";
		string[] keys = { "BtnAttack", "BtnJump", "BtnMagic", "BtnActivate" };
		for (int i = 0; i < keys.Length; i++) {
			BtnCustomizeButtonPos pos = Build.elem<MoveableButton>(gui, "BtnCustomize" + keys[i], CUSTOM, 0.2f + 0.2f * i, 0.5f).gameObject.AddComponent<BtnCustomizeButtonPos>();
			pos.optionXPos = keys[i] + "X";
			// The option keys join the button name and an axis, e.g. "BtnJumpX" and "BtnJumpY" for
			// i = 1.
			pos.optionYPos = keys[i] + "Y";
		}
		Build.elem<SimplePushButton>(gui, "BtnApplyCustomControls", CUSTOM, 0.5f, 0.9f).gameObject.AddComponent<BtnApplyCustomControls>();
	}

	/// The shared dialogs and panels that the game reaches through their instance (or finds by type).
	static void buildPanels(GameObject gui)
	{
		Build.panel<GuiConfirmDialog>(gui, "GuiConfirmDialog", GuiConfirmDialog.TAG_GUI_CONFIRM);
		GameObject cut = Build.panel<GuiCutSequence>(gui, "GuiCutSequence", CutScene.TAG_GUI_CUT_SEQUENCE).gameObject;
		Build.button(gui, "BtnCutContinue", CutScene.TAG_GUI_CUT_SEQUENCE, 0.5f, 0.9f, "TapContinue", cut);
		Build.button(gui, "BtnCutSkip", CutScene.TAG_GUI_CUT_SKIP, 0.9f, 0.9f, "Skip", cut);
		// elemBtnOK is a plain element field whose name contains "btn", so Build.panel made it a
		// labelled push button reporting to the panel; here it gets the data "OK".
		Build.panel<InfoPanel>(gui, "InfoPanel", "GuiInfo").elemBtnOK.elemData1 = "OK";
		Build.panel<RewardPanel>(gui, "RewardPanel", MyGameMgr.TAG_GUI_REWARD).elemBtnOK.elemData1 = "OK";
		GuiDialogProgress.buildPanels(gui);
		// Passing an entry type makes Build.panel turn the container into a scrolling, selectable
		// list with a pool of entries of that type.
		Build.panel<GuiInventoryEquip>(gui, "GuiInventoryEquip", "GuiInventory", typeof(SimpleObject));
		Build.panel<GuiInventoryLoot>(gui, "GuiInventoryLoot", MyGameMgr.TAG_GUI_LOOT, typeof(SimpleObject));
		Build.panel<GuiInventoryTrade>(gui, "GuiInventoryTrade", MyGameMgr.TAG_GUI_TRADE, typeof(SimpleObject));
		Build.panel<GuiInventoryTradeSpecial>(gui, "GuiInventoryTradeSpecial", MyGameMgr.TAG_GUI_TRADE_SPECIAL, typeof(SimpleObject));
		Build.panel<GuiTrainSkillList>(gui, "GuiTrainSkillList", MyGameMgr.TAG_GUI_TRAINING);
		Build.panel<GuiReadPanel>(gui, "GuiReadPanel", "GuiRead", typeof(SimpleQuad));
		Build.panel<GuiMapLocalOverlay>(gui, "GuiMapLocalOverlay", "GuiMapLocal");
		Build.panel<GuiMapWorld3D>(gui, "GuiMapWorld3D", "GuiMapWorld");
		// Built with Build.elem rather than Build.panel, so its fields are set by hand; its
		// children hang from their center because the lockpick is not a container.
		GameObject lockpick = Build.elem<GuiLockpick>(gui, "GuiLockpick", MyGameMgr.TAG_GUI_LOCKPICK, 0.5f, 0.5f).gameObject;
		GuiLockpick lp = lockpick.GetComponent<GuiLockpick>();
		lp.objLock = Build.elem<SimpleObject>(lockpick, "Lock", MyGameMgr.TAG_GUI_LOCKPICK, 0f, 0f);
		lp.objLockpick1 = Build.elem<SimpleObject>(lockpick, "Lockpick", MyGameMgr.TAG_GUI_LOCKPICK, 0f, 0f);
		lp.txtTitle = Build.text(lockpick, "TxtLockpick", MyGameMgr.TAG_GUI_LOCKPICK, 0f, -0.3f);
		// Needs the equip, loot, trade, shop, training, read and lockpick panels made above, which
		// it finds by type.
		GuiItemsTrade.buildPanels(gui);

		GameObject reticule = Build.obj("GuiReticule", gui);
		reticule.AddComponent<MeshRenderer>();
		// Four 8 by 8 textures fill the reticule's texture array.
		reticule.AddComponent<GuiReticule>().textures = new Texture[] { new Texture2D(8, 8), new Texture2D(8, 8), new Texture2D(8, 8), new Texture2D(8, 8) };
	}

	/// The MainMenu scene's GUI: the full menu (with saves), the simple one, slot and game selection.
	public static void buildMainMenu(GameObject root)
	{
		MainMenuPanel panel = root.AddComponent<MainMenuPanel>();
		string[] mainItems = { "Continue", "New", "Load", "Options", "Quickstart" };
		for (int i = 0; i < mainItems.Length; i++)
			Build.button(root, "Btn" + mainItems[i], MyGameMgr.TAG_GUI_MAIN_MENU, 0.5f, 0.3f + 0.1f * i, mainItems[i], root);

		GameObject simple = Build.obj("MainMenuSimple", root);
		MainMenuSimplePanel simplePanel = simple.AddComponent<MainMenuSimplePanel>();
		string[] simpleItems = { "New", "Options" };
		for (int i = 0; i < simpleItems.Length; i++)
			Build.button(simple, "BtnSimple" + simpleItems[i], MyGameMgr.TAG_GUI_MAIN_MENU_SIMPLE, 0.5f, 0.4f + 0.1f * i, simpleItems[i], simple);

		// Slot choice: each slot button goes to the panel of the menu that showed it.
		GameObject slots = Build.obj("SelectSlot", root);
		panel.txtAction = Build.text(slots, "TxtAction", "GuiSelectSlot", 0.5f, 0.2f);
		// Both menus share one text and one slot array, so either can fill them.
		simplePanel.txtAction = panel.txtAction;
		panel.elemGameSlots = new SimpleGUIElement[FileMgr.NUM_SLOTS];
		for (int i = 0; i < FileMgr.NUM_SLOTS; i++) {
			SimplePushButton slot = Build.button(slots, "BtnSlot" + i, "GuiSelectSlot", 0.5f, 0.35f + 0.15f * i, "SelectSlot", root);
			// The slot index rides in elemInt; the buttons stack from y 0.35 by 0.15 each.
			slot.elemInt = i;
			panel.elemGameSlots[i] = slot;
		}
		simplePanel.elemGameSlots = panel.elemGameSlots;
		Build.button(slots, "BtnSlotCancel", "GuiSelectSlot", 0.5f, 0.85f, "Cancel", root);

		GameObject games = Build.obj("SelectGame", root);
		SimpleGUIContainer list = Build.elem<SimpleGUIContainer>(games, "GameList", "GuiSelectGame", 0.5f, 0.2f);
		// Selection is on but, unlike Build.list, scrolling is not set.
		list.enableSelection = true;
		list.relSize = new Vector2(0.5f, 0.5f);
		panel.containerLoadGameDetails = list;
		panel.elemLoadGameDetails = new SimpleGUIElement[5];
		for (int i = 0; i < panel.elemLoadGameDetails.Length; i++)
			panel.elemLoadGameDetails[i] = Build.elem<SimpleQuad>(list.gameObject, "GameEntry" + i, "GuiSelectGame", 0f, 0.1f * i);
		GuiGameList gameList = list.gameObject.AddComponent<GuiGameList>();
		gameList.txtInfo = Build.text(games, "TxtGameInfo", "GuiSelectGame", 0.5f, 0.8f);
		gameList.elemLoadButton = Build.button(games, "BtnSelectGame", "GuiSelectGame", 0.4f, 0.9f, "SelectGame", root);
		gameList.elemLoadButton.textLabel = Build.text(games, "TxtSelectGame", "GuiSelectGame", 0.4f, 0.9f);
		Build.button(games, "BtnEmailGame", "GuiSelectGame", 0.5f, 0.9f, "EmailGame", root);
		Build.button(games, "BtnGameCancel", "GuiSelectGame", 0.6f, 0.9f, "Cancel", root);
		GuiPad.buildMenuPad(root);
	}

	/// The HUD's held buttons as the game's inspector sets them: jump, attack, magic, block and the camera button act
	/// on the press (and the hold), so their handlers get the press event too; and the stealth button.
	static void buildHeldButtons(GameObject gui)
	{
		// Includes inactive objects; the quick slots carry BtnJump and so are matched too.
		foreach (SimplePushButton b in gui.GetComponentsInChildren<SimplePushButton>(true))
			if (b.GetComponent<BtnJump>() != null || b.GetComponent<BtnAttack>() != null || b.GetComponent<BtnMagic>() != null
					|| b.GetComponent<BtnBlock>() != null || b.GetComponent<BtnToggleCameraMode>() != null)
				b.sendActivateEvent = true;
		// Made after the scan, so this loop does not set its sendActivateEvent; "GuiGame" is the
		// same tag as GAME.
		Build.elem<SimplePushButton>(gui, "BtnStealth", "GuiGame", 0.95f, 0.25f).gameObject.AddComponent<BtnToggleStealthMode>();
	}
}
