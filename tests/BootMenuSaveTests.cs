/*
 * Checks boot, the main menu, save slots, scene travel and world streaming by stepping the game
 * through EngineRunner and tapping named GUI elements, then asserting on game objects and on the
 * save files in the Slot<n> folders under Application.persistentDataPath. Each test starts the
 * game again with Game.reset, Game.boot or Game.newGame, and the tests share static game state
 * such as the marker field. Helpers cover the common paths: bootWithSaves writes save files before
 * the first scene starts, menu and menuWithSaves drive the in-game menu, and mark followed by
 * enterLevel waits for a new scene to replace the current one. Several tests count the sorted save
 * file names to see whether a save was or was not written.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// Boot, main menu, saves, scene travel and streaming (J1-J19), and the save rules they rest on.
public class BootMenuSaveTests
{
	/// <summary>
	/// Every path the tests check, including the Slot&lt;n&gt; save folders and the exported
	/// save.bin, is relative to Application.persistentDataPath.
	/// </summary>
	static string dataPath(string rel) { return Path.Combine(Application.persistentDataPath, rel); }

	/// <summary>
	/// Returns bare file names, sorted, or an empty array when the slot folder does not exist; J7
	/// and J9 take the last name as the newest save, which relies on the sort putting the largest
	/// first number last.
	/// </summary>
	static string[] saves(int slot)
	{
		string dir = dataPath("Slot" + slot);
		return Directory.Exists(dir) ? Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n).ToArray() : new string[0];
	}

	/// <summary>
	/// Static, so it lasts across helper calls; mark replaces it, and enterLevel takes its
	/// comparing equal to null as the sign that the scene holding it was unloaded.
	/// </summary>
	static GameObject marker;

	/// Marks the scene now loaded: enterLevel then waits for a load that replaces it.
	static void mark() { marker = new GameObject("BootMenuSaveMarker"); }

	/// <summary>
	/// All three conditions must hold in the same check: the marker is gone, the named level is
	/// loaded and timeScale is back at 1, since J15 shows time held at 0 while a save loads. Five
	/// more frames then run before Game.noExceptions, and the failure text names the level actually
	/// loaded.
	/// </summary>
	static void enterLevel(string level)
	{
		Assert.True(Game.runUntil(() => marker == null && Application.loadedLevelName == level && Time.timeScale == 1f), "level " + level + " not entered, in " + Application.loadedLevelName);
		EngineRunner.step(5);
		Game.noExceptions();
	}

	/// Boots to the menu with the given save files already in the slots (as left by an earlier run).
	static void bootWithSaves(params string[] files)
	{
		// The files are written after the reset and before the first scene starts, so they already
		// exist when the main menu is built.
		Game.reset();
		foreach (string f in files) {
			Directory.CreateDirectory(Path.GetDirectoryName(dataPath(f)));
			// Each file is 32 zero bytes; the tests using this helper never load one, only check
			// the menu state that its name produces.
			File.WriteAllBytes(dataPath(f), new byte[32]);
		}
		Scenes.startFirstScene();
		Assert.True(Game.runUntil(() => Application.loadedLevelName == "MainMenu"), "main menu not reached");
		EngineRunner.step(3);
	}

	/// A tap on a button of the paused game menu, opened from the backpack (which the intro level does not allow).
	static void menu(string button)
	{
		Game.tap("BtnInventory");
		Game.tap("TabGameMenu");
		Game.tap(button);
	}

	[Fact]
	public void J1_Boot()
	{
		// After one boot the item and quest definitions, the player, the game manager and the main
		// menu all exist, and each of the FileMgr.NUM_SLOTS slots has its save folder and its temp
		// folder.
		Game.boot();
		Assert.NotNull(ItemDefMgr.getItemDef("Lockpick"));
		Assert.NotNull(QuestDefMgr.getQuestDef("Main"));
		Assert.NotNull(GameActorPlayer.instance);
		Assert.NotNull(MyGameMgr.getInstance());
		Assert.NotNull(MainMenuInit.instance);
		for (int i = 0; i < FileMgr.NUM_SLOTS; i++) {
			Assert.True(Directory.Exists(dataPath("Slot" + i)));
			Assert.True(Directory.Exists(FileMgr.getTempDirName(i)));
		}
	}

	[Fact]
	public void J2_ControllerChoice()
	{
		// J74 answers Yes; here the player declines the pad and the game starts on mouse and keys.
		Game.reset();
		Input.setJoystickNames("Generic X-Box pad");
		// The pad list is cleared in the finally block even when an assert fails, so later tests
		// start with no pad.
		try {
			Scenes.startFirstScene();
			EngineRunner.step(10);
			// With a pad name reported, the controller question is shown after ten frames, and ten
			// frames later no level has loaded yet, so startup waits on the answer.
			Assert.True(Game.any<ControllerConfigure>().objNo.activeSelf);
			EngineRunner.step(10);
			// Appending "" turns a null level name into "", so the check passes whether the name
			// is null or empty.
			Assert.Equal("", Application.loadedLevelName + "");
			Game.answerPad(false);
			Assert.False(InputHandler.enableControllers);
			Assert.True(Game.runUntil(() => Application.loadedLevelName == "StartGame_desktop", 20));
			Game.noExceptions();
		}
		finally { Input.setJoystickNames(); }
	}

	/// A pad with no known layout: the player says Yes, and the game runs on the platform's mouse and keys.
	[Fact]
	public void J2_UnknownPadFallsBackToMouseAndKeys()
	{
		Game.reset();
		Input.setJoystickNames("Unknown pad");
		try {
			Scenes.startFirstScene();
			EngineRunner.step(5);
			Game.answerPad(true);
			Assert.True(Game.runUntil(() => Application.loadedLevelName == "MainMenu"), "main menu not reached");
			Assert.Equal(InputHandler.InputMode.MOUSE_AND_KEY, InputHandler.inputMode);
			Game.noExceptions();
		}
		finally { Input.setJoystickNames(); }
	}

	/// On a phone whose language writes decimals with a comma, the definitions still read theirs with a point.
	[Fact]
	public void J1_BootUnderCommaDecimals()
	{
		CultureInfo was = CultureInfo.CurrentCulture;
		// Cloned from the invariant culture with only the separators swapped; parsing "0.2" with
		// this culture would read the point as a group separator and give 2, so reading exactly
		// 0.2 for variance shows the definitions are parsed independently of the current culture.
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try {
			Game.boot();
			Assert.Equal(0.2f, ItemDefMgr.getItemDef("GemSwordIntro").variance);
		}
		finally { CultureInfo.CurrentCulture = was; }
	}

	[Fact]
	public void J4_MainMenu()
	{
		// One save in slot 1 is enough to enable Continue and to disable the simple new-game
		// button.
		bootWithSaves("Slot1/Save_638000000000000000_5400_2");
		Assert.True(MainMenuInit.instance.hasSaves);
		Assert.True(Game.find<SimpleGUIElement>("BtnContinue").isEnabled);
		Assert.False(Game.find<SimpleGUIElement>("BtnSimpleNew").isEnabled);
	}

	[Fact]
	public void J5_NewGame()
	{
		bootWithSaves("Slot0/Save_638000000000000000_5400_2");
		mark();
		Game.tap("BtnNew");
		// Slot 0 already holds a save, so choosing it asks to overwrite before anything is
		// written.
		Game.tap("BtnSlot0");
		GuiConfirmDialog confirm = GuiConfirmDialog.instance;
		Assert.Equal("Overwrite existing game?", confirm.txtConfirmMsg.text);
		Game.tap(confirm.btnOK);
		enterLevel(GameConfig.INTRO_SCENE);
		string[] files = saves(0);
		// A single file ending in _20 remains: the earlier save is gone and the new game wrote its
		// own first save in the intro scene.
		Assert.Single(files);
		Assert.EndsWith("_20", files[0]);
		GameActorPlayer p = GameActorPlayer.instance;
		// The starting kit, GemSwordIntro equipped and 75 gold, is what J8 and J17 later compare
		// against.
		Assert.Equal("GemSwordIntro", p.inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY).def.id);
		Assert.Equal(75, p.inventory.getGold());
		Assert.Equal(GameConfig.INTRO_SCENE, p.currentScene);
	}

	[Fact]
	public void J6_Quickstart()
	{
		bootWithSaves("Slot0/Save_638000000000000000_5400_2");
		mark();
		Game.tap("BtnQuickstart");
		enterLevel(GameConfig.DEBUG_GAME_START_SCENE);
		GameActorPlayer p = GameActorPlayer.instance;
		Assert.Equal(GameConfig.DEBUG_GAME_START_LEVEL, p.level);
		Assert.Equal(10000, p.getIapCurrency());
		Assert.Equal(5000, p.inventory.getGold());
		Assert.NotNull(p.inventory.findItembyId("Rune1"));
		Assert.Equal("IronLongsword", p.inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY).def.id);
		Assert.True(p.questMgr.isStarted("TroubleInAven"));
		// The quickstart also leaves a single file in slot 0, the earlier save not kept beside it.
		Assert.Single(saves(0));
		// the quest list opens the main quest at the step the quickstart reached
		Game.tap("BtnInventory");
		Game.tap("TabQuests");
		GuiQuestList quests = Game.any<GuiQuestList>();
		SimpleGUIContainer list = quests.GetComponent<SimpleGUIContainer>();
		// Picks the enabled row whose elemData1 is the quest id Main; tapping it fills txtGoals
		// with that quest's current step.
		Game.tap(list.getChildren().Find(e => e.isEnabled && e.elemData1 == "Main"));
		Assert.Contains("Tell Lamil the trainer.", quests.txtGoals.text);
		Game.noExceptions();
	}

	/// After a new game in slot 0 and a travel (saved before it): a newest save in South Aven with 1234 gold (the older
	/// ones hold the starting 75), then back to the menu.
	static void menuWithSaves(System.Action beforeReturn = null)
	{
		Game.newGame();
		Game.travel("SouthAven"); // saved before the travel
		GameActorPlayer.instance.inventory.setGold(1234);
		// The save comes after the gold change and before beforeReturn runs, so a callback that
		// moves files finds this save already written.
		menu("BtnSaveGame");
		if (beforeReturn != null) beforeReturn();
		menu("BtnReturnToMainMenu");
		// Returning asks for confirmation (J16 shows the text "Quit without saving?"), and OK is
		// tapped on it.
		Game.tap(GuiConfirmDialog.instance.btnOK);
		// The wait also needs Continue enabled, not only the menu scene name.
		Assert.True(Game.runUntil(() => Application.loadedLevelName == "MainMenu" && Game.find<SimpleGUIElement>("BtnContinue").isEnabled), "menu not shown");
	}

	[Fact]
	public void J7_Continue()
	{
		// The newest save moves to slot 2, so only the newest across slots has 1234 gold.
		menuWithSaves(() => {
			string newest = saves(0).Last();
			// Moved before returning to the menu, so the menu finds the newest file in slot 2
			// while slot 0 keeps the two older ones.
			File.Move(dataPath("Slot0/" + newest), dataPath("Slot2/" + newest));
		});
		mark();
		Game.tap("BtnContinue");
		// The newest save was made in South Aven, and J13 shows LocSouthAven lies in the
		// aven_city_scaled scene.
		enterLevel("aven_city_scaled");
		Assert.Equal(2, GameConfig.activeSlotIndex);
		Assert.Equal(1234, GameActorPlayer.instance.inventory.getGold());
	}

	[Fact]
	public void J8_LoadChosenSave()
	{
		menuWithSaves();
		Game.tap("BtnLoad");
		// A slot label ends with the place of its newest save, and a slot with no saves reads
		// Empty.
		Assert.EndsWith(" minutes\nSouth Aven", Game.find<SimpleGUIElement>("BtnSlot0").textLabel.text);
		Assert.Equal("Empty", Game.find<SimpleGUIElement>("BtnSlot1").textLabel.text);
		Game.tap("BtnSlot0");
		// Slot 0 holds three saves (see J11), so rows 0 to 2 are filled and the fourth row,
		// GameEntry3, carries no elemData2.
		Assert.Null(Game.find<SimpleGUIElement>("GameEntry3").elemData2);
		SimpleGUIElement row = Game.find<SimpleGUIElement>("GameEntry1");
		// Rows list newest first, as J9's export of GameEntry0 matching the newest file shows, so
		// GameEntry1 is the save made before the travel, in the intro scene with 75 gold; tapping
		// it must also make it the list's selection.
		Game.tap(row);
		Assert.Same(row, Game.find<SimpleGUIContainer>("GameList").getSelection());
		mark();
		Game.tap("BtnSelectGame");
		enterLevel(GameConfig.INTRO_SCENE);
		Assert.Equal(75, GameActorPlayer.instance.inventory.getGold());
	}

	[Fact]
	public void J9_ExportSave()
	{
		menuWithSaves();
		Game.tap("BtnLoad");
		Game.tap("BtnSlot0");
		Game.tap("GameEntry0");
		// Exporting writes save.bin into the data folder; GameEntry0 is the newest row, so its
		// bytes must equal the last sorted file in slot 0.
		Game.tap("BtnEmailGame");
		Assert.Equal(File.ReadAllBytes(dataPath("Slot0/" + saves(0).Last())), File.ReadAllBytes(dataPath("save.bin")));
	}

	[Fact]
	public void J11_ManualSave()
	{
		Game.newGame();
		Game.travel("SouthAven"); // saved before the travel
		menu("BtnSaveGame");
		// Three saves: one from the new game, one before the travel and this manual one; the temp
		// folder holds as many files.
		Assert.Equal(3, saves(0).Length);
		Assert.Equal(3, Directory.GetFiles(FileMgr.getTempDirName(0)).Length);
		Assert.Equal("Game Saved", MyGameMgr.getInstance().txtGameMessage.text);
		Assert.True(MyGameMgr.getInstance().txtGameMessage.isEnabled);
	}

	[Fact]
	public void SaveLoad_RoundTrip()
	{
		Game.newGame();
		GameActorPlayer p = GameActorPlayer.instance;
		p.level = 7;
		p.setReputation(123);
		p.inventory.setGold(321);
		string fail;
		p.inventory.findItembyId("GemSwordIntro").addEnhancement(new ItemEnhancement(ItemDefMgr.getItemDef("FireGem"), 4), out fail);
		p.equipItem(p.inventory.addItemInstance(ItemDefMgr.getItemDef("ElvenDagger")));
		// Seven lockpicks in one stack stay unstolen while the single AvenHistory copy is stolen,
		// so the checks after loading see the flag kept per item.
		p.inventory.addItemInstances(ItemDefMgr.getItemDef("Lockpick"), 7);
		p.inventory.addItemInstance(ItemDefMgr.getItemDef("AvenHistory")).isStolen = true;
		p.attMgr.setAttribute(Attribute.AttributeId.BOW, 12f);
		p.attMgr.attributePointsToSpend = 3;
		p.talentMgr.talentPointsToSpend = 4;
		p.talentMgr.increaseTalentRank("Toughness");
		p.achievementMgr.ensureAchievement("TestAch");
		p.questMgr.addQuest("TroubleInAven");
		p.questMgr.setComplete("TroubleInAven");
		// Only x and z change; the check after loading uses Assert.Equal, which goes through
		// Vector3.Equals and so needs an exact match rather than the approximate ==.
		p.transform.position = new Vector3(5f, p.transform.position.y, 6f);
		Game.npc("Perdis", Vector3.zero);
		GameState.saveGame(0);

		// loadGame reads slot 0 back into the same GameActorPlayer p, whose fields are then
		// compared one by one with the values set above.
		GameConfig.loadGame(0, null);
		Assert.Equal(7, p.level);
		Assert.Equal(123, p.getReputation());
		Assert.Equal(321, p.inventory.getGold());
		Assert.Equal("ElvenDagger", p.inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY).def.id);
		ItemInstance sword = p.inventory.findItembyId("GemSwordIntro");
		Assert.Equal("FireGem", sword.listEnhancements[0].defSrc.id);
		Assert.Equal(4, sword.listEnhancements[0].currentCharges);
		Assert.Equal(7, p.inventory.findItembyId("Lockpick").currentQuantity);
		Assert.False(p.inventory.findItembyId("Lockpick").isStolen);
		Assert.True(p.inventory.findItembyId("AvenHistory").isStolen);
		Assert.Equal(12f, p.attMgr.getAttributeValue(Attribute.AttributeId.BOW));
		Assert.Equal(3, p.attMgr.attributePointsToSpend);
		Assert.Equal(4, p.talentMgr.talentPointsToSpend);
		Assert.True(p.talentMgr.hasTalent("Toughness"));
		Assert.True(p.achievementMgr.verifyAchievement("TestAch"));
		Assert.True(p.questMgr.getQuestInstance("TroubleInAven").isComplete);
		Assert.Equal(GameConfig.INTRO_SCENE, p.currentScene);
		Assert.Equal(new Vector3(5f, p.transform.position.y, 6f), p.transform.position);
		// The NPC placed before saving is found in GameMgrDataTable under the keys NpcCount and
		// Npc.0.prefab.
		DataTable npcs = GameDataMgr.dataMgr.getDataTable("GameMgrDataTable", false);
		Assert.Equal(1, npcs.getInt("NpcCount", 0));
		Assert.Equal("Perdis", npcs.getString("Npc.0.prefab", null));
	}

	[Fact]
	public void J12_Autosave()
	{
		Game.newGame();
		// A pause while a cutscene runs writes no save, so slot 0 keeps only the new-game save;
		// the flag is cleared in finally even if pause throws.
		CutScene.cutSceneIsRunning = true;
		try { EngineRunner.pause(true); }
		finally { CutScene.cutSceneIsRunning = false; }
		Assert.Single(saves(0));
		// With no cutscene running, the same pause writes a second save.
		EngineRunner.pause(true);
		Assert.Equal(2, saves(0).Length);
	}

	[Fact]
	public void J13_ZoneTransition()
	{
		Game.newGame();
		GameActorPlayer p = GameActorPlayer.instance;
		Vector3 start = p.transform.position;
		GameObject door = new GameObject("ZoneDoor");
		// The door stands 30 units off on both x and z, about 42 units from the player, with a
		// 4-unit trigger box, so the player starts well outside it while 70 frames pass.
		door.transform.position = start + new Vector3(30f, 0f, 30f);
		BoxCollider box = door.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(4f, 4f, 4f);
		KeyLock keyLock = door.AddComponent<KeyLock>();
		keyLock.keyItemId = "JailCellKey";
		keyLock.lockLevel = KeyLock.LockLevel.Impossible;
		ZoneConnection zone = door.AddComponent<ZoneConnection>();
		zone.targetSceneName = "aven_city_scaled";
		zone.targetObjectName = "LocSouthAven";
		EngineRunner.step(70);

		// Locked, no key: the player is told and stays.
		p.transform.position = door.transform.position;
		EngineRunner.step(40);
		// Without JailCellKey the door only shows this message: the scene stays and no save is
		// written.
		Assert.Equal("You need a key.", MyGameMgr.getInstance().txtGameMessage.text);
		Assert.Equal(GameConfig.INTRO_SCENE, Application.loadedLevelName);
		Assert.Single(saves(0));

		// The player steps off the door for two frames before the key is added and then back on,
		// so the second entry comes after leaving the trigger.
		p.transform.position = start;
		EngineRunner.step(2);
		p.inventory.addItemInstance(ItemDefMgr.getItemDef("JailCellKey"));
		mark();
		p.transform.position = door.transform.position;
		enterLevel("aven_city_scaled");
		// Passing the door with the key saves before the scene changes, making a second file, and
		// puts the player within 1 unit of LocSouthAven.
		Assert.Equal(2, saves(0).Length);
		Assert.Equal("aven_city_scaled", p.currentScene);
		Vector3 target = GameObject.Find("LocSouthAven").transform.position;
		Assert.True(Vector3.Distance(target, p.transform.position) < 1f);
	}

	[Fact]
	public void J15_GameLoader()
	{
		Game.newGame();
		Game.travel("SouthAven");
		// The NPC is placed 5 units from the player (3 on x, 4 on z) with health 90, and both are
		// checked after the reload.
		Vector3 at = GameActorPlayer.instance.transform.position + new Vector3(3f, 0f, 4f);
		Game.npc("Perdis", at).setCurrentHealth(90);
		menu("BtnSaveGame");
		// The game menu opened by menu is still open after saving, so the return button is tapped
		// directly before confirming.
		Game.tap("BtnReturnToMainMenu");
		Game.tap(GuiConfirmDialog.instance.btnOK);
		Assert.True(Game.runUntil(() => Application.loadedLevelName == "MainMenu" && Game.find<SimpleGUIElement>("BtnContinue").isEnabled), "menu not shown");
		mark();
		Game.tap("BtnContinue");
		// While the save loads, the progress bar is shown and timeScale is 0; this is awaited for
		// up to 300 frames before enterLevel waits for timeScale to return to 1.
		Assert.True(Game.runUntil(() => MyGameMgr.getInstance().progress.gameObject.activeSelf && Time.timeScale == 0f, 300), "no progress bar while loading");
		enterLevel("aven_city_scaled");
		Assert.False(MyGameMgr.getInstance().progress.gameObject.activeSelf);
		// Exactly one NPC exists after loading, so the saved NPC comes back once and is not
		// duplicated.
		Assert.Single(GameActorNpc.listAllNpc);
		Assert.Equal("Perdis", GameActorNpc.listAllNpc[0].getSavedPrefabName());
		// it comes back where and as it was saved
		Assert.Equal(90, GameActorNpc.listAllNpc[0].currentHealth);
		Assert.True(Vector3.Distance(at, GameActorNpc.listAllNpc[0].transform.position) < 0.1f, "not restored where saved");
	}

	[Fact]
	public void J16_ReturnToMainMenu()
	{
		Game.newGame();
		Game.travel("SouthAven"); // saved before the travel
		menu("BtnReturnToMainMenu");
		// Leaving asks to quit without saving; the two files afterwards are the new-game save and
		// the one before the travel, nothing added on the way out.
		Assert.Equal("Quit without saving?", GuiConfirmDialog.instance.txtConfirmMsg.text);
		Game.tap(GuiConfirmDialog.instance.btnOK);
		Assert.True(Game.runUntil(() => Application.loadedLevelName == "MainMenu" && Game.find<SimpleGUIElement>("BtnContinue").isEnabled), "menu not shown");
		Assert.Equal(MyGameMgr.GlobalState.MAIN_MENU, MyGameMgr.globalState);
		Assert.Equal(2, saves(0).Length);
		Game.noExceptions();
	}

	[Fact]
	public void J17_GameOverContinue()
	{
		Game.newGame();
		GameActorPlayer p = GameActorPlayer.instance;
		// Gold drops to 5 before death, yet after Continue the player is back in the intro scene
		// with 75, the amount in the new-game save.
		p.inventory.setGold(5);
		p.setCurrentHealth(0);
		SimpleGUIElement cont = Game.find<SimpleGUIElement>("BtnGameOverContinue");
		// Waits up to 120 frames for the game-over screen to enable its continue button.
		Assert.True(Game.runUntil(() => cont.isEnabled, 120), "game over not shown");
		mark();
		Game.tap(cont);
		enterLevel(GameConfig.INTRO_SCENE);
		Assert.False(p.isDead());
		Assert.Equal(75, p.inventory.getGold());
	}

	[Fact]
	public void J18_LevelLoadButtonAndTrigger()
	{
		Game.newGame();
		GameObject btn = new GameObject("BtnLoadMeadow");
		btn.AddComponent<SimplePushButton>();
		btn.AddComponent<BtnLoadLevel>().levelName = "meadow";
		// onEvent is called directly with the object's own SimplePushButton, without a tap; the
		// level must then load within 60 frames.
		btn.GetComponent<BtnLoadLevel>().onEvent(btn.GetComponent<SimplePushButton>()); // a level's own button
		Assert.True(Game.runUntil(() => Application.loadedLevelName == "meadow", 60), "button did not load");

		GameObject trigger = new GameObject("LevelTrigger");
		// The trigger is placed on the player, so it fires without any movement and must load
		// snow_level within 10 frames.
		trigger.transform.position = GameActorPlayer.instance.transform.position;
		BoxCollider box = trigger.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(4f, 4f, 4f);
		trigger.AddComponent<LevelTrigger>().levelToLoad = "snow_level";
		Assert.True(Game.runUntil(() => Application.loadedLevelName == "snow_level", 10), "trigger did not load");
		Game.noExceptions();
	}

	[Fact]
	public void J19_WorldStreaming()
	{
		Game.boot();
		Vector3 at = GameActorPlayer.instance.transform.position;

		// A streamed node: its content is the additive scene NodeStreamRoot_<node name>.
		EngineRunner.registerScene("NodeStreamRoot_Node1", () => {
			GameObject root = new GameObject("NodeStreamRoot_Node1");
			Build.obj("Rock", root).AddComponent<MeshRenderer>();
		});
		GameObject nodeObj = new GameObject("Node1");
		nodeObj.transform.position = at;
		// The node's 10-unit box and its 10-unit distActivate are centred on the player, who is
		// inside from the start.
		nodeObj.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
		NodeStream node = nodeObj.AddComponent<NodeStream>();
		node.distActivate = 10f;
		Assert.True(Game.runUntil(() => node.nodeState == NodeStream.NodeState.ACTIVE, 200), "node state " + node.nodeState);
		GameObject rock = GameObject.Find("Rock");
		// The streamed root ends up under the node: the rock's parent is the root and the root's
		// parent is Node1; the rock also takes the world layer.
		Assert.Same(nodeObj.transform, rock.transform.parent.parent);
		Assert.Equal(MyGameMgr.LAYER_WORLD, rock.layer);

		// A detail pack made by the editor tool (four quads), then streamed in around the player.
		string dir = Path.Combine(EngineRunner.resourcesPath, "DetailPacks");
		// A new file name each run keeps this pack from clashing with any other file, and the
		// finally block deletes it from DetailPacks again.
		string pack = "pack" + System.Guid.NewGuid().ToString("N");
		Directory.CreateDirectory(dir);
		Material mat = Build.material("grass", 4);
		var quads = new System.Collections.Generic.List<GameObject>();
		for (int i = 0; i < 10; i++) {
			GameObject q = new GameObject("Grass" + i);
			// Quad i sits i units along x from the player, so quad 0's vertex 2, local up, lies at
			// at + up in world space.
			q.transform.position = at + new Vector3(i, 0f, 0f);
			Mesh m = new Mesh();
			m.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, new Vector3(1f, 1f, 0f) };
			m.uv = new[] { Vector2.zero, Vector2.right, Vector2.up, Vector2.one };
			m.triangles = new[] { 0, 2, 1, 2, 3, 1 };
			q.AddComponent<MeshFilter>().sharedMesh = m;
			q.AddComponent<MeshRenderer>().sharedMaterial = mat;
			quads.Add(q);
		}
		QuadTreeStream built = new QuadTreeStream();
		built.build(10, quads);
		built.saveToResourceFile(pack + ".bytes");
		try {
			DetailPack dp = new GameObject("DetailPack").AddComponent<DetailPack>();
			dp.packName = pack;
			dp.mat = new[] { mat };
			EngineRunner.step(2);
			// After two frames exactly one pooled object is active; Single throws if there are
			// none or several.
			Mesh shown = dp.getObjectPool().Single(d => d.obj.active).mesh;
			// The pack keeps a share of the 10 quads set by detailLevel, truncated: a detailLevel
			// of 0.55 gives (int)5.5 = 5 quads and 20 vertices.
			int kept = (int)(10 * dp.detailLevel);
			Assert.Equal(4 * kept, shown.vertexCount);
			// Assert.Equal compares through Vector3.Equals, exactly, so the merged mesh must hold
			// quad 0's vertices first and in world positions.
			Assert.Equal(at + Vector3.up, shown.vertices[2]);
			Game.noExceptions();
		}
		finally { File.Delete(Path.Combine(dir, pack + ".bytes")); }
	}

	[Fact]
	public void NewestSave_AcrossSlotsAndFiles()
	{
		Game.reset();
		// The slot folders are made before the files are written through JCloudDocument with paths
		// relative to the data folder.
		FileMgr.initDirectories();
		foreach (string f in new[] { "Slot0/Save_638000000000000001_0_20", "Slot0/Save_638000000000000005_0_20", "Slot1/Save_638000000000000003_0_2", "Slot2/Save_638000000000000002_0_2" })
			JCloudDocument.FileWriteAllBytes(f, new byte[32]);
		// The newest save is picked by the first number in the name across all slots: slot 0's
		// ...0005 beats slot 1's ...0003 and slot 2's ...0002.
		Assert.Equal(0, FileMgr.getNewestSaveGameSlot());
		Assert.Equal("Slot0/Save_638000000000000005_0_20", FileMgr.getNewestSaveGameFilename(0));
		// The full list of a slot runs newest first.
		Assert.Equal(new[] { "Slot0/Save_638000000000000005_0_20", "Slot0/Save_638000000000000001_0_20" }, FileMgr.getSaveGameFilenameAll(0));

		JCloudDocument.FileWriteAllBytes("Slot2/Save_638000000000000009_0_2", new byte[32]);
		// A slot 2 file ending in ...0009 now outranks every other.
		Assert.Equal(2, FileMgr.getNewestSaveGameSlot());
		// Trimming slot 2 to one file keeps only its newest.
		FileMgr.trimDirectoryFiles(2, 1);
		Assert.Equal(new[] { "Save_638000000000000009_0_2" }, saves(2));
		FileMgr.clearDirectoryFiles(0);
		FileMgr.clearDirectoryFiles(1);
		FileMgr.clearDirectoryFiles(2);
		// With every slot emptied, the newest slot is -1 and the file list is null, not an empty
		// array.
		Assert.Equal(-1, FileMgr.getNewestSaveGameSlot());
		Assert.Null(FileMgr.getSaveGameFilenameAll(0));
	}

	[Theory]
	[InlineData(null, "Empty")]
	[InlineData("Slot0/Save_638000000000000000_5400_2", "180 minutes\nSouth Aven")]
	[InlineData("Slot2/Save_638000000000000000_60_999", "2 minutes\nUnknown")]
	[InlineData("Slot0/Save_638000000000000000", "Unknown")]
	public void SaveDesc_FromFileName(string file, string desc)
	{
		// The rows show a null file giving Empty, a name without the trailing numbers giving only
		// Unknown, ..._5400_2 reading 180 minutes and South Aven, and ..._60_999 still giving 2
		// minutes but Unknown for the place.
		Assert.Equal(desc, GameConfig.getSaveDesc(file));
	}
}
