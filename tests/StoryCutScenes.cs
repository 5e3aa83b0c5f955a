using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// J71: every scripted cut scene as a level holds it (a trigger box around the player, its inspector fields and the
/// objects it looks up by name), started by its trigger, run to its end and checked by its own result.
/// </summary>
public class StoryCutScenesTests
{
	/// A level's event component (those of the levels are not in src) for the events no CutScene class queues.
	public class LevelEvent : CutSceneEventSimple
	{
		public Func<CutSceneEvent> make;
		public override CutSceneEvent createEvent() { return make(); }
	}

	static GameActorPlayer player { get { return GameActorPlayer.instance; } }
	static Vector3 ahead(float d) { return player.transform.position + player.transform.forward * d; }

	static GameObject events(string name, params Func<CutSceneEvent>[] makes)
	{
		return Game.place(name, Vector3.zero, go => {
			foreach (Func<CutSceneEvent> m in makes) go.AddComponent<LevelEvent>().make = m;
		});
	}

	/// The cut scene with its trigger box around the player.
	static T cut<T>(Action<T> setup) where T : CutScene
	{
		return Game.place(typeof(T).Name, player.transform.position, go => {
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = Vector3.one * 4f;
			T cs = go.AddComponent<T>();
			if (cs is CutSceneSimple) ((CutSceneSimple)(CutScene)cs).addDefaultFinalEvents = true; // fade back, camera restored
			setup(cs);
		}).GetComponent<T>();
	}

	/// The player leaves the trigger and comes back.
	static void reenter(CutScene cs)
	{
		cs.transform.position += Vector3.up * 500f;
		EngineRunner.step(2);
		cs.transform.position -= Vector3.up * 500f;
		EngineRunner.step(2);
	}

	/// A cut scene around the player that waits for the key (keyCond) to run its events; not started without it.
	static T keyedCut<T>(string id, GameObject evts) where T : CutSceneSimple
	{
		T cs = cut<T>(c => {
			c.cutSceneID = id;
			c.objEvents = new[] { evts };
			c.startCondDef = keyCond;
		});
		EngineRunner.step(5);
		Assert.False(CutScene.cutSceneIsRunning);
		return cs;
	}

	static bool started() { return Game.runUntil(() => CutScene.cutSceneIsRunning, 10); }
	static bool ended(int frames = 600) { return Game.runUntil(() => !CutScene.cutSceneIsRunning, frames); }

	static ConditionDef[] keyCond { get { return new[] { new ConditionDef(ConditionDef.ConditionType.HAS_ITEM, "JailCellKey", null, 1) }; } }
	static ItemInstance give(string itemId) { return player.inventory.addItemInstance(ItemDefMgr.getItemDef(itemId)); }

	static int count(string itemId)
	{
		return player.inventory.getAllItems().Where(i => i.def.id == itemId).Sum(i => i.currentQuantity);
	}

	static GameObject marker(string name, Vector3 pos) { GameObject go = new GameObject(name); go.transform.position = pos; return go; }

	static LootChest chest(string name, params string[] items)
	{
		GameObject go = Game.place(name, ahead(2f), c => { c.AddComponent<BoxCollider>(); c.AddComponent<LootChest>(); });
		EngineRunner.step(2);
		Inventory content = go.GetComponent<Inventory>();
		content.clear();
		foreach (string id in items) content.addItemInstance(ItemDefMgr.getItemDef(id));
		return go.GetComponent<LootChest>();
	}

	[Theory]
	[InlineData(typeof(CutSceneSimple))]
	[InlineData(typeof(CutSceneSimpleContinuous))]
	[InlineData(typeof(CutSceneSimpleContinuousAlways))]
	[InlineData(typeof(CutSceneLadyFalls))]
	[InlineData(typeof(CutSceneNomadCamp))]
	[InlineData(typeof(CutSceneMirror))]
	[InlineData(typeof(CutScenePortalIntro))]
	[InlineData(typeof(CutSceneIntro))]
	[InlineData(typeof(CutSceneDuel))]
	[InlineData(typeof(CutSceneArchery))]
	public void J71_EveryCutScene(Type kind)
	{
		Game.newGame();
		typeof(StoryCutScenesTests).GetMethod(kind.Name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
		Game.noExceptions();
	}

	/// Its events come from an event reference's objects: a component added, a reward shown, an item taken,
	/// an NPC removed, the player turned and the controls shown, the weapon hidden.
	static void CutSceneSimple()
	{
		GameActorNpc goblin = Game.npc("GoblinGrunt", ahead(6f));
		give("Lockpick");
		give("Lockpick"); // a stack of two, one is taken
		ItemInstance sword = player.inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		GameObject evts = events("Events",
			() => EvtReward.create(0.5f, 25),
			() => EvtRemoveItem.create("Lockpick", 1, true),
			() => EvtRemoveActor.create(goblin.name, false),
			() => EvtSetActorFacing.create("Player", 90f, false),
			() => EvtToggleWeaponVisible.create("Player", false),
			() => EvtShowGuiIntro.create());
		GameObject crate = marker("Crate", ahead(3f));
		evts.AddComponent<EventAddComponent>().objName = "Crate";
		evts.GetComponent<EventAddComponent>().compName = "Rigidbody";
		CutSceneEventReference reference = Game.place("EventRef", Vector3.zero, go => go.AddComponent<CutSceneEventReference>().objEvents = new[] { evts })
			.GetComponent<CutSceneEventReference>();
		cut<CutSceneSimple>(c => {
			c.cutSceneID = "Reference";
			c.showGameGuiWhenDone = c.hideAllGuiElementsWhenDone = false; // the intro event shows the controls
			foreach (CutSceneEvent e in reference.getListEvents()) c.addEvent(e);
		});
		Assert.True(started());
		Assert.True(Game.runUntil(() => RewardPanel.instance.isShown(), 20), "no reward shown");
		Assert.Contains("25 gold coins", RewardPanel.instance.txt.text);
		Assert.True(ended());
		Assert.False(RewardPanel.instance.isShown());
		Assert.Equal(1, count("Lockpick"));
		Assert.True(goblin == null);
		Assert.Equal(90f, player.transform.eulerAngles.y, 2);
		Assert.Equal(MyGameMgr.LAYER_HIDDEN, sword.getPrefab().layer);
		Assert.True(player.attackButton.isEnabled && player.getVirtualStick().isEnabled);
		Assert.False(Game.find<SimpleGUIElement>("BtnBlock").isEnabled);
		Assert.NotNull(crate.rigidbody);
	}

	/// Starts while the player stands inside once its condition holds: music, an info panel that waits for OK, silence.
	static void CutSceneSimpleContinuous()
	{
		AudioSource radio = marker("Radio", ahead(2f)).AddComponent<AudioSource>();
		AudioClip clip = Resources.Load<AudioClip>("sounds/goblinPain");
		GameObject evts = events("Events",
			() => EvtPlayAudioClip.create(radio.gameObject, clip),
			() => EvtShowInfo.create("Listen", "A song plays.", false, Vector2.zero, false),
			() => EvtStopAudioClip.create(radio.gameObject));
		keyedCut<CutSceneSimpleContinuous>("Radio", evts);
		give("JailCellKey");
		Assert.True(started(), "not started while inside");
		Assert.True(Game.runUntil(() => InfoPanel.instance.isShown(), 20), "no info");
		Assert.True(radio.isPlaying);
		Assert.Same(clip, radio.clip);
		EngineRunner.step(30);
		Assert.True(CutScene.cutSceneIsRunning); // waits for the player
		Game.tap(InfoPanel.instance.elemBtnOK);
		Assert.True(ended());
		Assert.False(radio.isPlaying);
	}

	/// Ignores its achievement (it plays on every visit) but waits, while the player stands inside, for its
	/// condition: it heals the player to half and sets him walking.
	static void CutSceneSimpleContinuousAlways()
	{
		GameObject evts = events("Events",
			() => EvtSetActorHealthAndEnergy.create("Player", false, true, 50f, true, 100f),
			() => EvtPlayerMove.create(true, 0.5f));
		player.achievementMgr.ensureAchievement("CutScene_Heal");
		player.setCurrentHealth(1);
		keyedCut<CutSceneSimpleContinuousAlways>("Heal", evts);
		give("JailCellKey");
		Assert.True(started(), "not started while inside");
		Assert.True(ended());
		Assert.Equal(player.getMaxHealth() / 2, player.currentHealth);
		Assert.Equal(player.getMaxMana(), player.currentMana);
		Assert.True(player.autoMove);
		player.clearAutoMove();
	}

	/// Plays again on each visit while its condition holds, its events built anew: the lady's body falls
	/// (physics on), and each visit gives one potion.
	static void CutSceneLadyFalls()
	{
		GameObject lady = marker("Lady", ahead(3f));
		lady.AddComponent<Rigidbody>().isKinematic = true;
		GameObject evts = events("Events", () => EvtTogglePhysics.create(true, new[] { lady }));
		evts.AddComponent<EventAddItem>().itemId = "HealthPotion";
		int potions = count("HealthPotion");
		CutSceneLadyFalls cs = cut<CutSceneLadyFalls>(c => { c.cutSceneID = "Lady"; c.objEvents = new[] { evts }; });
		Assert.True(started());
		Assert.True(ended());
		Assert.False(lady.rigidbody.isKinematic);
		reenter(cs);
		Assert.True(started(), "not replayed");
		Assert.True(ended());
		Assert.Equal(potions + 2, count("HealthPotion"));
	}

	/// Only with its condition: the camp's spawn point brings out the nomad, and the camp chest's goods go to
	/// the player; it plays again on the next visit.
	static void CutSceneNomadCamp()
	{
		Game.place("SpawnNomad", ahead(5f), go => {
			SpawnNpc s = go.AddComponent<SpawnNpc>();
			s.spawns = new[] { (GameObject)Resources.Load(GameActorNpc.RESOURCE_BASE + "GoblinGrunt") };
			s.isScriptTriggeredOnly = true;
		});
		LootChest camp = chest("CampChest", "AvenHistory");
		SpawnNpc spawn = Game.any<SpawnNpc>();
		GameObject evts = events("Events",
			() => EvtTriggerSpawn.create(new[] { spawn }),
			() => EvtTransferChestContents.create(camp, false));
		CutSceneNomadCamp cs = keyedCut<CutSceneNomadCamp>("Nomads", evts);
		Assert.Empty(GameActorNpc.listAllNpc);
		give("JailCellKey");
		reenter(cs);
		Assert.True(started());
		Assert.True(ended());
		Assert.Single(GameActorNpc.listAllNpc);
		Assert.Equal(1, count("AvenHistory"));
		Assert.Empty(camp.GetComponent<Inventory>().getAllItems());
		reenter(cs);
		Assert.True(started(), "not replayed");
		Assert.True(ended());
	}

	/// Plays although its achievement is there: the mirror shakes and settles, and the magic vial sits in the
	/// player's spell hand while it runs.
	static void CutSceneMirror()
	{
		GameObject mirror = marker("Mirror", ahead(3f));
		Vector3 pos = mirror.transform.localPosition;
		GameObject evts = events("Events",
			() => EvtTransformShaker.create("Mirror", 3, 0.2f, 0.1f),
			() => EvtDelay.create(0.1f));
		player.achievementMgr.ensureAchievement("CutScene_Mirror");
		GameObject vial = (GameObject)Resources.Load("particles/LevelUp");
		cut<CutSceneMirror>(c => {
			c.cutSceneID = "Mirror";
			c.objEvents = new[] { evts };
			c.gameObject.AddComponent<MagicPoolCutSceneHandler>().objVialPrefab = vial;
		});
		Transform hand = player.getGameModel().getMountPointByName(GameModel.MOUNT_RIGHT_SPELL);
		Assert.True(started());
		Assert.Equal(1, hand.childCount);
		Assert.True(Game.runUntil(() => mirror.transform.localPosition != pos, 5), "not shaking");
		Assert.True(ended());
		EngineRunner.step();
		Assert.Null(mirror.GetComponent<TransformShaker>());
		Assert.Equal(pos, mirror.transform.localPosition);
		Assert.Equal(0, hand.childCount);
	}

	/// The portal opens (an object the events activate), the portal event kills the NPCs one by one, the
	/// portal pulls the player in and knocks him down; the scene waits for it.
	static void CutScenePortalIntro()
	{
		GameActorNpc a = Game.npc("GoblinGrunt", ahead(6f)), b = Game.npc("GoblinGrunt", ahead(8f));
		GameObject portal = Game.place("Portal", ahead(10f), go => {
			go.SetActive(false);
			PortalEffect pe = go.AddComponent<PortalEffect>();
			pe.tTargetPos = go.transform;
			pe.objHitEffect = (GameObject)Resources.Load("particles/LevelUp");
		});
		GameObject evts = events("Events", () => EvtPortalIntro.create(), () => EvtWaitForPortalEffect.create());
		evts.AddComponent<EventActivateHierarchy>().objRoot = portal;
		cut<CutScenePortalIntro>(c => { c.cutSceneID = "Portal"; c.objEvents = new[] { evts }; });
		Assert.True(started());
		Assert.True(Game.runUntil(() => PortalEffect.instance != null && PortalEffect.instance.isCompleted, 900), "portal not done");
		Assert.True(a.isDead() && b.isDead());
		Assert.True(Vector3.Distance(player.transform.position, portal.transform.position) < 1.5f);
		Assert.True(player.isKnockedDown());
		Assert.True(CutScene.cutSceneIsRunning);
		Assert.True(ended());
	}

	/// The camera pans through Intro1 and Intro2; at its end the player is sent to the small home.
	static void CutSceneIntro()
	{
		marker("ViewStart", ahead(5f) + Vector3.up * 3f);
		marker("Intro1", ahead(10f));
		marker("Intro2", ahead(20f));
		cut<CutSceneIntro>(c => { c.cutSceneID = "Intro"; c.gameObject.AddComponent<IntroCutSceneComplete>(); });
		Assert.True(started());
		Animation anim = null;
		Assert.True(Game.runUntil(() => (anim = CameraMgr.instance.camMain.animation) != null && anim.IsPlaying("pan"), 10), "no pan");
		Assert.Equal(4f, anim["pan"].length);
		Assert.True(Game.runUntil(() => Application.loadedLevelName == "homeSmall", 900), "not sent home");
		Assert.Equal(CameraMgr.Mode.Third, CameraMgr.instance.cameraModeId);
	}

	/// The prince's challenge: the gate opens for the talk, the player's things go to the store chest and a
	/// dagger is all he keeps, he is put in the arena, the gate shuts behind him and the prince attacks.
	static void CutSceneDuel()
	{
		GameActorNpc prince = Game.npc("PrinceSolerinn", ahead(6f));
		prince.name = "Prince Solerinn";
		marker("ViewPrinceGate", ahead(-4f) + Vector3.up * 2f);
		Transform arena = marker("DuelSpot", ahead(4f)).transform;
		LootChest store = chest("StoreChest");
		Gate gate = Game.place("Gate", ahead(10f), go => {
			go.AddComponent<BoxCollider>();
			GatePiece piece = new GatePiece();
			piece.tObj = Build.obj("Bars", go).transform;
			piece.tOpen = Build.obj("BarsOpen", go).transform;
			piece.tOpen.position = go.transform.position + Vector3.up * 3f;
			go.AddComponent<Gate>().gatePieces = new[] { piece };
		}).GetComponent<Gate>();
		int items = player.inventory.getAllItems().Count;
		cut<CutSceneDuel>(c => { c.cutSceneID = "Duel"; c.chestStoreItems = store; c.gate = gate; c.tPlayerDuel = arena; });
		Assert.True(started());
		Assert.True(Game.runUntil(() => gate.isOpen, 300), "gate not opened");
		SimplePushButton ready = null;
		Assert.True(Game.runUntil(() => (ready = GuiDialogOptionPanel.instance.GetComponentsInChildren<SimplePushButton>()
			.FirstOrDefault(b => b.isEnabled && b.getDataObject() is DialogOption && ((DialogOption)b.getDataObject()).getText() == "I am ready.")) != null, 900), "no challenge");
		Game.tap(ready);
		Assert.True(ended());
		Assert.Equal(items, store.GetComponent<Inventory>().getAllItems().Count);
		Assert.Equal("ElvenDagger", player.inventory.getAllItems().Single().def.id);
		Assert.Equal("ElvenDagger", player.inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY).def.id);
		Assert.True((player.transform.position - arena.position).magnitude < 0.1f);
		Assert.False(gate.isOpen);
		Assert.Same(player, prince.getStateMgr().targetEnemy);
		Assert.Equal(CameraMgr.Mode.Third, CameraMgr.instance.cameraModeId);
	}

	/// The tournament: three shots from the archery spot at the target, each scored by its distance from the
	/// centre; 50 points or more win it. It can be played again.
	static void CutSceneArchery()
	{
		ItemInstance bow = give("LightElmBow");
		Vector3 spot = ahead(1f);
		Vector3 centre = spot + new Vector3(12f, 0.5f, 0f); // the range runs along x, the target where the arrows fly
		WorldTarget target = Game.place("ArcheryTarget", centre, go => {
			go.layer = MyGameMgr.LAYER_WORLD_OBJECT;
			go.AddComponent<SphereCollider>().radius = 1f;
			go.AddComponent<Rigidbody>().isKinematic = true;
			go.AddComponent<WorldTarget>();
		}).GetComponent<WorldTarget>();
		Transform view = marker("ViewArcheryTarget", centre - new Vector3(4f, 0f, 0f)).transform;
		marker("startViewArcheryTarget", spot + Vector3.up * 5f);
		marker("_ArcheryPlayerPosition", spot).transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		CutSceneArchery cs = cut<CutSceneArchery>(c => { c.cutSceneID = "Archery"; c.tViewTarget = view; c.hitTarget = target; });
		EngineRunner.step(2);
		Assert.Equal("You need to equip a bow.", MyGameMgr.getInstance().txtGameMessage.text);
		Assert.False(CutScene.cutSceneIsRunning);
		player.equipItem(bow);
		reenter(cs);
		Assert.True(started());
		SimplePushButton attack = player.attackButton;
		for (int shot = 1; shot <= 3; shot++) {
			Assert.True(Game.runUntil(() => CameraMgr.instance.cameraModeId == CameraMgr.Mode.First && attack.isEnabled, 600), "no shot " + shot);
			EngineRunner.step(70);
			Input.mousePosition = attack.r.getCenter();
			Input.setMouseButton(0, true);
			EngineRunner.step(60); // draws the bow
			Input.setMouseButton(0, false);
			Assert.True(Game.runUntil(() => GuiCutSequence.instance.GetComponent<SimpleGUIElement>().isEnabled, 300), "no score " + shot);
			Assert.Equal("Shot " + shot + " of 3\nTotal Score: " + cs.totalScore, GuiCutSequence.instance.elemCutText.getTextElement().text);
		}
		Assert.True(ended());
		Assert.Equal(3, target.getHits().Count);
		Assert.True(cs.totalScore >= 50, "score " + cs.totalScore);
		Assert.Equal("Good shooting!", MyGameMgr.getInstance().txtGameMessage.text);
		Assert.True(player.achievementMgr.verifyAchievement("TournamentComplete"));
		reenter(cs);
		Assert.True(started(), "no second round");
	}
}
