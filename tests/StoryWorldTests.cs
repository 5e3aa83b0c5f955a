using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Story jobs of the world (J61, J68-J74, J14): books, tutorials, maps and fast travel, mounts, cut scenes, music,
/// environment zones and gates, gamepads. A new game is started from the menu; zones are placed where the player stands.
/// </summary>
public class StoryWorldTests
{
	static GameActorPlayer player { get { return GameActorPlayer.instance; } }
	static int count(string itemId)
	{
		return player.inventory.getAllItems().Where(i => i.def.id == itemId).Sum(i => i.currentQuantity);
	}

	static string eventText() { return GameEventLog.instance.txtEvent.text; }

	[Fact]
	public void J61_JournalAndBooks()
	{
		Game.newGame();
		Game.travel("SouthAven"); // the intro allows no backpack
		ItemInstance book = player.inventory.addItemInstance(ItemDefMgr.getItemDef("AvenHistory"));
		Game.tap("BtnInventory");
		Game.tapItem(Game.any<GuiInventoryEquip>(), book);
		Game.tap(Game.any<GuiInventoryEquip>().btnRead);
		Assert.True(player.achievementMgr.verifyAchievement("Read_AvenHistory"));
		SimpleGUIContainer pages = GuiReadPanel.instance.GetComponent<SimpleGUIContainer>();
		SimpleGUIElement[] shown = pages.getChildren().Where(e => e.isEnabled).ToArray();
		Assert.Equal(2, shown.Length);
		Assert.StartsWith("South Aven grew", GuiReadPanel.instance.txt.text);
		Game.tap(shown.First(e => e.containerOrder == 1)); // "Page 2"
		Assert.StartsWith("North Aven rose", GuiReadPanel.instance.txt.text);
		Game.noExceptions();
	}

	[Fact]
	public void J68_TutorialShownOnce()
	{
		Game.newGame();
		Func<TutorialMap> enter = () => Game.zone<TutorialMap>(player.transform.position, 4f, t => t.tutorialId = "TutorialMap");
		enter();
		Assert.True(Game.runUntil(() => InfoPanel.instance.isShown(), 300), "tutorial not shown");
		Assert.StartsWith("Tap the compass", InfoPanel.instance.txt.text);
		Game.tap(InfoPanel.instance.elemBtnOK);
		EngineRunner.step(2);
		Assert.False(InfoPanel.instance.isShown());
		Assert.True(player.achievementMgr.verifyAchievement("__TutorialLocalMap"));
		// the same tutorial met again (another trigger, a later visit) skips the step already seen
		enter();
		Assert.False(Game.runUntil(() => InfoPanel.instance.isShown(), 300));
		Game.noExceptions();
	}

	[Fact]
	public void J69_LocalMapAndCompass()
	{
		Game.newGame();
		player.setWorldRotation(Quaternion.Euler(0f, 90f, 0f));
		EngineRunner.step(30);
		Assert.Equal("E", Game.find<SimpleText>("CompassText").text);
		// the tracked step's marker, in the scene it names
		player.questMgr.addQuest("Main", "GetReady"); // as Perdis gives the work
		player.questMgr.trackQuest("Main");
		player.currentScene = "aven_city_scaled";
		new GameObject("Goblin Grunt").transform.position = player.transform.position + new Vector3(100f, 0f, 200f);
		GuiMapLocalOverlay map = GuiMapLocalOverlay.instance;
		Game.tap("CompassButton");
		Assert.Equal(LocationDefMgr.getLocationDefsByGroupId("world").Count, map.mapContainer.getChildren().Count(e => e.isEnabled && e is SimplePushButton));
		Vector3 p = player.transform.position;
		Assert.Equal(new Vector2((p.x + 1000f) / 2000f, (p.z + 1000f) / 2000f), map.playerMapPos);
		Assert.Equal(-90f, Mathf.DeltaAngle(0f, map.playerElem.transform.rotation.eulerAngles.z), 3);
		Assert.True(map.questMarkerElem.isEnabled);
		Assert.Equal(map.calcGuiMapPos(new Vector2((p.x + 1100f) / 2000f, (p.z + 1200f) / 2000f)), map.questMarkerElem.relPos);
		Assert.All(map.mapContainer.getChildren().Where(e => e.isEnabled && e is SimplePushButton), e => Assert.True((map.calcGuiMapPos(LocationDefMgr.getLocationDef(e.elemData2).mapPos) - e.relPos).magnitude < 1e-4f));
		Game.tap("CompassButton");
		Assert.False(map.mapContainer.isEnabled || map.questMarkerElem.isEnabled);
		Game.noExceptions();
	}

	/// The player's tap on a location of the shown world map.
	static void tapLocation(string locationId)
	{
		Game.tapAt(MyGameMgr.getInstance().getPostGuiCam().WorldToScreenPoint(GameObject.Find("MapLoc" + locationId).transform.position));
	}

	static bool onMap(string locationId)
	{
		return GameObject.Find("MapLoc" + locationId).layer == MyGameMgr.LAYER_POST_GUI;
	}

	[Fact]
	public void J14_WorldMapFastTravel()
	{
		Game.newGame();
		Game.travel("EasternForest");
		Assert.True(player.achievementMgr.verifyAchievement(AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.LOCATION, "EasternForest")));
		player.achievementMgr.ensureAchievement(AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.LOCATION, "SouthAven")); // visited before
		Game.tap("BtnInventory");
		Game.tap("TabMap");
		Assert.True(onMap("EasternForest") && onMap("SouthAven"));
		Assert.False(onMap("Meadowlands"));
		tapLocation("SouthAven");
		Assert.Equal("Travel to South Aven?", GuiConfirmDialog.instance.txtConfirmMsg.text);
		Game.tap(GuiConfirmDialog.instance.btnOK);
		Assert.True(Game.runUntil(() => Application.loadedLevelName == "aven_city_scaled" && MyGameMgr.globalState == MyGameMgr.GlobalState.PLAY, 900));
		EngineRunner.step(5);
		Assert.True((player.transform.position - GameObject.Find("LocSouthAven").transform.position).magnitude < 1f);
		Game.noExceptions();
	}

	[Fact]
	public void J14_FastTravelNotAllowedHere()
	{
		Game.newGame();
		Game.travel("TrollCaves"); // a cave allows no fast travel
		player.achievementMgr.ensureAchievement(AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.LOCATION, "SouthAven"));
		Game.tap("BtnInventory");
		Game.tap("TabMap");
		tapLocation("SouthAven");
		Assert.Equal("You cannot travel right now.", MyGameMgr.getInstance().txtGameMessage.text);
		Assert.False(GuiConfirmDialog.instance.txtConfirmMsg.isEnabled);
		Game.noExceptions();
	}

	[Fact]
	public void J70_RidingNotAllowedHere()
	{
		Game.newGame();
		Game.travel("SouthAven"); // the city allows no riding
		Game.useFromQuickSlot(player.inventory.addItemInstance(ItemDefMgr.getItemDef("HorseWhistle")));
		EngineRunner.step(5);
		Assert.Equal("You can't ride here.", eventText());
		Assert.False(player.isRiding);
		Assert.False(CutScene.cutSceneIsRunning);
		Game.noExceptions();
	}

	[Fact]
	public void J71_CutSceneRunsItsEventsInOrder()
	{
		Game.newGame();
		GameObject door = new GameObject("Door");
		door.SetActive(false);
		GameObject gift = new GameObject("Gift");
		gift.SetActive(false);
		EventAddItem give = gift.AddComponent<EventAddItem>();
		give.itemId = "HealthPotion";
		give.quantity = 2;
		EventActivateHierarchy open = gift.AddComponent<EventActivateHierarchy>();
		open.objRoot = door;
		gift.SetActive(true);
		int potions = count("HealthPotion");
		CutSceneSimple cs = Game.zone<CutSceneSimple>(player.transform.position, 4f, c => {
			c.cutSceneID = "Gift";
			c.objEvents = new[] { gift };
			c.addDefaultFinalEvents = true;
		});
		Assert.True(Game.runUntil(() => CutScene.cutSceneIsRunning, 10), "not started");
		// the main events are done while the final fade still runs
		Assert.True(Game.runUntil(() => door.activeSelf, 10));
		Assert.Equal(potions + 2, count("HealthPotion"));
		Assert.True(CutScene.cutSceneIsRunning);
		Assert.True(Game.runUntil(() => !CutScene.cutSceneIsRunning, 300), "not ended");
		Assert.True(player.achievementMgr.verifyAchievement("CutScene_Gift"));
		Assert.True(Game.find<SimpleGUIElement>("BtnAttack").isEnabled);
		// it does not replay
		cs.transform.position += Vector3.up * 500f;
		EngineRunner.step(2);
		cs.transform.position -= Vector3.up * 500f;
		EngineRunner.step(2);
		Assert.False(CutScene.cutSceneIsRunning);
		Game.noExceptions();
	}

	[Fact]
	public void J72_MusicCrossFadeAndSoundPools()
	{
		Game.newGame();
		AudioSource music = MusicMgr.instance.audio;
		float volume = music.volume;
		Assert.True(Game.runUntil(() => music.clip != null && music.volume == volume, 300), "no level music"); // faded in
		AudioClip intro = music.clip;
		Assert.Equal("wasteland_intro2", intro.name);
		Game.travel("EasternForest");
		Assert.Same(intro, music.clip); // fading out
		Assert.True(music.volume < volume);
		Assert.True(Game.runUntil(() => music.clip != intro, 120));
		Assert.Equal("forest_level3", music.clip.name);
		Assert.True(music.isPlaying);
		Assert.True(Game.runUntil(() => music.volume == volume, 120));
		// combat sounds: one pool per kind, each sound on an idle pooled source
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(GameActorNpc.RESOURCE_BASE + "GoblinGrunt"));
		go.transform.position = player.transform.position + player.transform.forward * 3f;
		EngineRunner.step(3);
		SoundPoolCombatSource pool = SoundPoolMgr.instance.getSoundPoolCombatSource(SoundPoolCombatSource.PoolId.HUMAN);
		pool.clipPain = new[] { Resources.Load<AudioClip>("sounds/goblinPain") }; // the prefab's clips
		GameActorNpc goblin = go.GetComponent<GameActorNpc>();
		goblin.onHitAbility(player, -1, 0f);
		goblin.onHitAbility(player, -1, 0f);
		Assert.Equal(2, SoundPoolMgr.instance.GetComponentsInChildren<AudioSource>().Count(a => a.isPlaying && a.clip == pool.clipPain[0]));
		Assert.Single(SoundPoolMgr.instance.GetComponentsInChildren<SoundPoolCombatSource>(), s => s.poolId == SoundPoolCombatSource.PoolId.HUMAN);
		Game.noExceptions();
	}

	[Fact]
	public void J73_EnvironmentZonesAndGate()
	{
		Game.newGame();
		Vector3 p = player.transform.position;
		EnvironmentEffectWater water = Game.zone<EnvironmentEffectWater>(p, 6f, w => {
			w.enableSwimming = true;
			w.tWaterSurfaceHeight = w.transform;
			w.prefabWaterRing = (GameObject)Resources.Load("particles/LevelUp");
		});
		EngineRunner.step(2);
		Assert.True(player.isSwimming);
		Assert.False(player.canFastTravel());
		water.transform.position += Vector3.up * 100f;
		EngineRunner.step(2);
		Assert.False(player.isSwimming);

		int health = player.currentHealth;
		Game.zone<EnvironmentEffectDamage>(p, 4f, d => { d.minDamage = 10; d.maxDamage = 11; });
		EngineRunner.step(2);
		Assert.Equal(health - 10, player.currentHealth);
		GameObject log = new GameObject("Log");
		log.AddComponent<Rigidbody>().velocity = new Vector3(2.75f, 0f, 0f);
		Game.zone<EnvironmentEffectRam>(p + Vector3.forward, 4f, r => r.physicsBody = log);
		EngineRunner.step(2);
		Assert.Equal(health - 40, player.currentHealth); // halfway between the speed limits: halfway between 20 and 40

		IndoorLightingArea indoor = Game.zone<IndoorLightingArea>(p, 4f, a => { a.adjustAmbientLight = true; a.ambientLight = Color.red; });
		EngineRunner.step(2);
		Assert.Equal(LightMgr.WorldLightMode.INDOOR, LightMgr.instance.worldLightMode);
		Assert.Equal(Color.red, RenderSettings.ambientLight);
		Assert.False(player.canRideHere());
		indoor.transform.position += Vector3.up * 100f;
		EngineRunner.step(2);
		Assert.Equal(LightMgr.WorldLightMode.OUTDOOR, LightMgr.instance.worldLightMode);

		Gate gate = gateAt(p + new Vector3(0f, 0f, 8f));
		Game.zone<GateTrigger>(p, 4f, t => t.gate = gate);
		Assert.True(Game.runUntil(() => gate.isOpen, 5));
		EngineRunner.step(90);
		Assert.Equal(gate.gatePieces[0].tOpen.position, gate.gatePieces[0].tObj.position);
		Game.noExceptions();
	}

	/// A gate (its closed piece and the open pose 3 m above) that a key item unlocks when the sealed flag is on;
	/// its conditions end in an empty inspector slot.
	static Gate gateAt(Vector3 pos, string keyItemId = null)
	{
		return Game.gate(pos, go => {
			Gate gate = go.GetComponent<Gate>();
			if (keyItemId != null) gate.unlockConditions = new[] { new ConditionDef(ConditionDef.ConditionType.HAS_ITEM, keyItemId, null, 1), null };
			gate.consumeKey = true;
		});
	}

	[Fact]
	public void J73_GateSealedWithoutKey()
	{
		Game.newGame();
		Vector3 p = player.transform.position;
		Gate gate = gateAt(p + new Vector3(0f, 0f, 8f), "JailCellKey");
		GateTrigger trigger = Game.zone<GateTrigger>(p, 4f, t => t.gate = gate);
		EngineRunner.step(2);
		Assert.Equal("The gate is sealed.", eventText());
		Assert.False(gate.isOpen);
		// with the key, the next visit opens it and uses the key up
		player.inventory.addItemInstance(ItemDefMgr.getItemDef("JailCellKey"));
		EngineRunner.step(90);
		trigger.transform.position += Vector3.up * 100f;
		EngineRunner.step(2);
		trigger.transform.position -= Vector3.up * 100f;
		EngineRunner.step(2);
		Assert.True(gate.isOpen);
		Assert.Null(player.inventory.findItembyId("JailCellKey"));
		Game.noExceptions();
	}

	/// A pad's button ("ButtonN") or axis held or let go, for a frame.
	static void pad(string input, bool down)
	{
		if (input.StartsWith("Button")) Input.setButton(input, down);
		else Input.setAxis(input, down ? 1f : 0f);
		EngineRunner.step();
	}

	static void padPress(string input) { pad(input, true); pad(input, false); }

	/// The pad's own name for one of the game's inputs, as its mapping gives it.
	static string padName(InputHandler.ControllerInput input) { return InputHandler.instance.mapControllerInput[input].inputName; }

	static void padPress(InputHandler.ControllerInput input) { padPress(padName(input)); }

	/// A stick pushed one way for a frame (up and right are +1) and let go.
	static void flick(InputHandler.ControllerInput axis, float v)
	{
		Input.setAxis(padName(axis), v);
		EngineRunner.step();
		pad(padName(axis), false);
	}

	/// The right stick turns the view until the look holds the object under the reticle.
	static void aim(Component obj)
	{
		Transform cam = Camera.main.transform;
		SimpleText label = Game.find<SimpleText>("TxtLookAt");
		for (int i = 0; i < 300 && !label.text.StartsWith(obj.name); i++) {
			Vector3 to = Quaternion.LookRotation(obj.collider.bounds.center - cam.position).eulerAngles;
			Input.setAxis(padName(InputHandler.ControllerInput.RStickX), Mathf.Clamp(Mathf.DeltaAngle(cam.eulerAngles.y, to.y) / 20f, -1f, 1f));
			Input.setAxis(padName(InputHandler.ControllerInput.RStickY), Mathf.Clamp(Mathf.DeltaAngle(cam.eulerAngles.x, to.x) / 20f, -1f, 1f));
			EngineRunner.step();
		}
		pad(padName(InputHandler.ControllerInput.RStickX), false);
		pad(padName(InputHandler.ControllerInput.RStickY), false);
		Assert.StartsWith(obj.name, label.text);
	}

	/// Yes to the pad at boot, then the pad alone on the menu of a player with a save in slot 1: the stick moves down
	/// to Options, A opens them and B leaves them; the stick moves down to New, A takes it, the stick moves down to
	/// slot 1, A picks it and A again confirms the overwrite; in play the stick walks, Y jumps, the right trigger
	/// attacks, the left trigger blocks, the right thumb switches the view. In South Aven: B opens the backpack, the
	/// stick selects, A unequips and equips, X links a potion, the dpad and the right bumper put it on the first quick
	/// slot, B goes back to play and the right bumper drinks it; the right stick aims at an NPC, A talks, the stick and
	/// A take a dialog option, B says bye; A opens a chest and X takes all.
	/// Each row gives a pad's own names for A, B, Y, the right thumb, the left and right triggers and the dpad's right.
	[Theory]
	[InlineData("Generic X-Box pad", InputHandler.InputControllerType.AndroidXBox, "Button0", "Button1", "Button4", "Button14", "Axis3", "Axis6", "Axis7")]
	[InlineData("NVIDIA_Joypad", InputHandler.InputControllerType.ProjectShield, "Button0", "Button1", "Button4", "Button14", "Axis7", "Axis8", "Axis5")]
	[InlineData("OUYA Game Controller", InputHandler.InputControllerType.OUYA, "Button0", "Button3", "Button2", "Button7", "Axis5", "Axis6", "Button11")]
	[InlineData("Sony PLAYSTATION(R)3 Controller", InputHandler.InputControllerType.AndroidPS3, "Button14", "Button13", "Button12", "Button2", "Axis5", "Axis6", "Button5")]
	[InlineData("USB Controller", InputHandler.InputControllerType.AndroidGeneric, "Button2", "Button1", "Button0", "Button11", "Button6", "Button7", "Axis5")]
	public void J74_GamepadInput(string joystick, InputHandler.InputControllerType type, string a, string b, string y, string rThumb, string lTrigger, string rTrigger, string dpadRight)
	{
		Game.reset();
		System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Slot1");
		System.IO.File.WriteAllBytes(Application.persistentDataPath + "/Slot1/Save_638000000000000000_5400_2", new byte[32]);
		Input.setJoystickNames(joystick);
		Scenes.startFirstScene();
		EngineRunner.step(5);
		Game.answerPad(true);
		try {
			Assert.True(Game.runUntil(() => Application.loadedLevelName == "MainMenu"), "main menu not reached");
			EngineRunner.step(3);
			Assert.Equal(InputHandler.InputMode.CONTROLLER, InputHandler.inputMode);
			Assert.Equal(type, InputHandler.controllerType);
			for (int i = 0; i < 3; i++) flick(InputHandler.ControllerInput.LStickY, -1f); // down to Options, which B leaves
			padPress(a);
			Assert.True(Game.find<SimpleGUIElement>("BtnApplyOptions").isEnabled, "options not shown");
			padPress(b);
			Assert.True(Game.runUntil(() => Game.find<SimpleGUIElement>("BtnContinue").isEnabled, 10), "menu not back");
			for (int i = 0; i < 2; i++) {
				flick(InputHandler.ControllerInput.LStickY, -1f); // the stick down one entry
				padPress(a);
			}
			Assert.Equal("Overwrite existing game?", GuiConfirmDialog.instance.txtConfirmMsg.text);
			padPress(a);
			Assert.True(Game.runUntil(() => Application.loadedLevelName == GameConfig.INTRO_SCENE && !CutScene.cutSceneIsRunning, 1000), "intro not reached");
			Assert.Equal(1, GameConfig.activeSlotIndex);
			EngineRunner.step(10);
			Vector3 start = player.transform.position;
			Input.setAxis("Vertical", 1f);
			EngineRunner.step(30);
			Input.setAxis("Vertical", 0f);
			Assert.True(Vector3.Dot(player.transform.position - start, player.transform.forward) > 1f, "player did not walk");

			float ground = player.transform.position.y, top = ground;
			padPress(y);
			for (int i = 0; i < 15; i++) { EngineRunner.step(); top = Mathf.Max(top, player.transform.position.y); }
			Assert.True(top > ground + 0.3f, "no jump");
			padPress(rTrigger); // the first attack draws the weapon
			Assert.False(player.sheathedWeapons);
			Assert.True(Game.runUntil(() => player.combatState == GameActor.CombatState.MELEE_IDLE, 120));
			pad(lTrigger, true);
			EngineRunner.step(2);
			Assert.Equal(GameActor.CombatState.BLOCK, player.combatState);
			pad(lTrigger, false);
			EngineRunner.step(2);
			Assert.Equal(GameActor.CombatState.MELEE_IDLE, player.combatState);
			Assert.Equal(CameraMgr.Mode.Third, CameraMgr.instance.cameraModeId);
			padPress(rThumb);
			Assert.Equal(CameraMgr.Mode.First, CameraMgr.instance.cameraModeId);

			Game.travel("SouthAven"); // the intro allows no backpack
			ItemInstance potion = player.inventory.addItemInstance(ItemDefMgr.getItemDef("HealthPotion"));
			padPress(b);
			Assert.True(GameMgr.instance.isGamePaused(), "backpack not shown");
			GuiInventoryEquip equip = Game.any<GuiInventoryEquip>();
			SimpleGUIContainer items = equip.GetComponent<SimpleGUIContainer>();
			flick(InputHandler.ControllerInput.LStickY, -1f); // past the moneybag to the worn shield
			ItemInstance shield = (ItemInstance)items.getSelection().getDataObject();
			padPress(a);
			Assert.False(player.inventory.isEquipped(shield));
			padPress(a);
			Assert.True(player.inventory.isEquipped(shield));
			while (items.getSelectionIndex() < equip.getItemIndex(potion)) flick(InputHandler.ControllerInput.LStickY, -1f);
			padPress(InputHandler.ControllerInput.BtnLeft);
			padPress(dpadRight);
			padPress(InputHandler.ControllerInput.RBumper);
			Assert.Equal("HealthPotion", player.actionPanel.actionButtons[0].elemData2);
			padPress(b);
			Assert.False(GameMgr.instance.isGamePaused());
			player.applyHealthChange(-20, null);
			float health = player.currentHealth;
			padPress(InputHandler.ControllerInput.RBumper);
			Assert.True(player.currentHealth > health, "the quick slot's potion not drunk");
			Assert.Null(player.inventory.findItembyId("HealthPotion"));

			Transform p = player.transform;
			aim(Game.npc("Perdis", p.position + p.right * 2f));
			padPress(a);
			SimpleGUIContainer options = GuiDialogOptionPanel.instance.GetComponent<SimpleGUIContainer>();
			Assert.True(Game.runUntil(() => options.isEnabled, 900), "no dialog");
			flick(InputHandler.ControllerInput.LStickY, -1f);
			Assert.Equal("Is there any work?", ((DialogOption)options.getSelection().getDataObject()).getText());
			padPress(a);
			Assert.True(player.questMgr.isStepActive("Main", "GetReady"));
			Assert.True(Game.runUntil(() => !GuiDialogOptionPanel.instance.isDone, 300), "options not offered again");
			padPress(b);
			Assert.True(Game.runUntil(() => !CutScene.cutSceneIsRunning, 600), "dialog not ended");

			GameObject chest = Game.place("Chest", p.position - p.right * 2f + Vector3.up * 0.5f, c => {
				c.layer = MyGameMgr.LAYER_ACTIVATABLE;
				c.AddComponent<BoxCollider>();
				c.AddComponent<LootChest>();
			});
			EngineRunner.step(5);
			chest.GetComponent<Inventory>().clear();
			chest.GetComponent<Inventory>().setGold(30);
			int gold = player.inventory.getGold();
			aim(chest.GetComponent<LootChest>());
			padPress(a);
			Assert.True(GuiInventoryLoot.instance.GetComponent<SimpleGUIElement>().isEnabled, "loot not shown");
			padPress(InputHandler.ControllerInput.BtnLeft);
			Assert.Equal(gold + 30, player.inventory.getGold());
			Assert.False(GameMgr.instance.isGamePaused());
			Game.noExceptions();
		}
		finally {
			Input.setJoystickNames();
			InputHandler.inputMode = InputHandler.InputMode.MOUSE_AND_KEY;
			InputHandler.enableControllers = true;
		}
	}

	/// Each pad's names for the game's inputs; the dpad's up (an axis at -1, or the pad's up button) reads +1 on all.
	[Theory]
	[InlineData("Generic X-Box pad", InputHandler.InputControllerType.AndroidXBox, "Button0", "Axis3", "Axis8")]
	[InlineData("NVIDIA_Joypad", InputHandler.InputControllerType.ProjectShield, "Button0", "Axis7", "Axis6")]
	[InlineData("OUYA Game Controller", InputHandler.InputControllerType.OUYA, "Button0", "Axis5", "Button8")]
	[InlineData("Sony PLAYSTATION(R)3 Controller", InputHandler.InputControllerType.AndroidPS3, "Button14", "Axis5", "Button4")]
	[InlineData("USB Controller", InputHandler.InputControllerType.AndroidGeneric, "Button2", "Button6", "Axis6")]
	public void StoryWorldRules_GamepadMappings(string joystick, InputHandler.InputControllerType type, string btnDown, string lTrigger, string dpadUp)
	{
		Game.reset();
		System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Slot1");
		System.IO.File.WriteAllBytes(Application.persistentDataPath + "/Slot1/Save_638000000000000000_5400_2", new byte[32]);
		Input.setJoystickNames(joystick);
		try {
			InputHandler.init();
			Assert.Equal(InputHandler.InputMode.CONTROLLER, InputHandler.inputMode);
			var map = new InputHandler().mapControllerInput;
			Assert.Equal(type, InputHandler.controllerType);
			Assert.Equal(27, map.Count);
			Assert.Equal(btnDown, map[InputHandler.ControllerInput.BtnDown].inputName);
			Assert.Equal(lTrigger, map[InputHandler.ControllerInput.LTrigger].inputName);
			Assert.True(map[InputHandler.ControllerInput.LTrigger].isAxis && !map[InputHandler.ControllerInput.BtnDown].isAxis);
			if (dpadUp.StartsWith("Button")) Input.setButton(dpadUp, true);
			else Input.setAxis(dpadUp, -1f);
			EngineRunner.step();
			Assert.Equal(1f, map[InputHandler.ControllerInput.DpadY].getAxis());
			// no MOGA is connected: without a joystick name the desktop stays on mouse and keys
			Input.setJoystickNames();
			InputHandler.init();
			Assert.Equal(InputHandler.InputMode.MOUSE_AND_KEY, InputHandler.inputMode);
		}
		finally {
			Input.setJoystickNames();
			InputHandler.inputMode = InputHandler.InputMode.MOUSE_AND_KEY;
		}
	}
}
