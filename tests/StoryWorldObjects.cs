/*
 * Checks world object components one by one: each case in the cases dictionary places one object
 * near the player, meets it the way play would, and asserts its effect. J73_EveryWorldObject
 * starts a new game, stores the player's position in p and the point one metre ahead in ahead,
 * then runs the case named by its InlineData string. The cases read these static fields when they
 * run, so they must be set before the case is called. Helpers place solid targets ahead, swing the
 * sword, wait for event log messages and add kill counts directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// J73/J40/J51/J55 world objects: each one placed in the intro level as a level holds it (inspector fields set
/// before it wakes), met by the player (a trigger, the activate button for what is under the reticle, a sword swing, a game tick),
/// and its own result checked.
/// </summary>
public class StoryWorldObjectsTests
{
	static GameActorPlayer player { get { return GameActorPlayer.instance; } }
	/// <summary>
	/// Set by J73_EveryWorldObject before each case; ahead is one metre along the player's facing
	/// because transform.forward has unit length.
	/// </summary>
	static Vector3 p, ahead;

	/// A solid world object one metre ahead of the player, on the layer a sword swing checks.
	static T solid<T>(Action<T> setup) where T : Component
	{
		// The object sits half a metre up at ahead; the collider and renderer are added before the
		// tested component, so setup runs on a component whose object already has them.
		return Game.place(typeof(T).Name, ahead + Vector3.up * 0.5f, go => {
			go.layer = MyGameMgr.LAYER_WORLD_OBJECT;
			go.AddComponent<BoxCollider>();
			go.AddComponent<MeshRenderer>();
			setup(go.AddComponent<T>());
		}).GetComponent<T>();
	}

	/// Sword swings (the attack button; the first press draws the sword) until the condition holds.
	static void swingUntil(Func<bool> done)
	{
		SimplePushButton attack = Game.find<SimplePushButton>("BtnAttack");
		// At most eight taps; the first only draws the sword, so a single hit takes at least two
		// taps.
		for (int i = 0; i < 8 && !done(); i++) {
			Game.tap(attack);
			// Each tap waits until the goal holds or the attack timer allows the next swing, with
			// runUntil's limit of 60.
			Game.runUntil(() => done() || player.timerAttack.isReady(), 60);
		}
		// A last wait of up to 30 covers a hit that lands after the final tap.
		Assert.True(Game.runUntil(done, 30), "the swing did not do it");
	}

	/// <summary>
	/// True once the event log's current event equals the text within runUntil's limit of 600.
	/// </summary>
	static bool shown(string evt) { return Game.runUntil(() => GameEventLog.instance.currentEvent == evt, 600); }

	static void kill(string npcId, int times) // the count each kill of that NPC adds (GameActorNpc's death)
	{
		// Adds the kill achievement count directly instead of fighting, so gate thresholds can be
		// reached exactly.
		player.achievementMgr.incrementAchievement(AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.KILL, npcId), times);
	}

	static readonly Dictionary<string, Action> cases = new Dictionary<string, Action> {
		{ "EnvironmentEffectDeathZone", () => {
			// A 4-metre zone at p, so the player stands inside it.
			Game.zone<EnvironmentEffectDeathZone>(p, 4f);
			EngineRunner.step(2);
			Assert.True(player.isDead());
		} },
		{ "GateTriggerSafe", () => {
			// The gate is four times the one-metre offset ahead, so 4 m in front of the player,
			// with a hard lock.
			Gate g = Game.gate(p + (ahead - p) * 4f, go => go.AddComponent<KeyLock>().lockLevel = KeyLock.LockLevel.Hard);
			Game.zone<GateTriggerSafe>(p, 4f, t => t.gate = g);
			Assert.True(Game.runUntil(() => g.isOpen, 5)); // no lockpick screen: the trigger unlocks the lock
			Assert.False(g.GetComponent<KeyLock>().isLocked());
		} },
		{ "GateTriggerTemple", () => {
			Gate g = Game.gate(p + Vector3.forward * 8f);
			// The plate sits under the player; the gate is 8 m ahead along world forward.
			GateTriggerTemple plate = Game.zone<GateTriggerTemple>(p, 4f, t => t.gate = g);
			Assert.True(Game.runUntil(() => g.isOpen, 5));
			plate.transform.position += Vector3.up * 100f; // stepping off the plate closes it again
			Assert.True(Game.runUntil(() => !g.isOpen, 5));
		} },
		{ "GateTriggerCrypt", () => {
			Gate g = Game.gate(ahead, go => go.AddComponent<GateTriggerCrypt>());
			// Without the quest the gate stays closed through 130 steps.
			EngineRunner.step(130);
			Assert.False(g.isOpen); // only while the quest step is on
			player.questMgr.addQuest("Main");
			player.questMgr.getQuestInstance("Main").addActiveStep("FindRavensword1"); // as a save restores it
			Assert.True(shown("The Ravenstones begin to glow."));
			Assert.True(g.isOpen);
		} },
		{ "GateTriggerTemple2", () => {
			Gate g = Game.gate(ahead, go => go.AddComponent<GateTriggerTemple2>());
			// Eight kills leave the gate closed and the ninth opens it.
			kill("SkeletonSwarm", 8);
			EngineRunner.step(130);
			Assert.False(g.isOpen);
			kill("SkeletonSwarm", 1);
			Assert.True(Game.runUntil(() => g.isOpen, 130));
		} },
		{ "GateTriggerTemple3", () => {
			Gate g1 = Game.gate(ahead), g2 = Game.gate(ahead + Vector3.right * 4f);
			Game.place("Temple3", p, go => { GateTriggerTemple3 t = go.AddComponent<GateTriggerTemple3>(); t.gate1 = g1; t.gate2 = g2; });
			// A single giant snake kill opens both gates, and the second gate's auto-close time is
			// set to 999.
			kill("GiantSnake", 1);
			Assert.True(Game.runUntil(() => g1.isOpen && g2.isOpen, 130));
			Assert.Equal(999f, g2.autoCloseSeconds);
		} },
		{ "WorldDoorway", () => {
			Transform dest = Build.obj("Inside", null).transform;
			// The destination is 30 m away on both x and z and turned 90 degrees, so arriving
			// there proves the doorway moved and turned the player.
			dest.position = p + new Vector3(30f, 0f, 30f);
			dest.rotation = Quaternion.Euler(0f, 90f, 0f);
			WorldDoorway door = solid<WorldDoorway>(d => { d.tDestination = dest; d.objAnimate = Build.obj("Door", d.gameObject); });
			Game.activate(door);
			Assert.True(Game.runUntil(() => Vector3.Distance(player.transform.position, dest.position) < 1f, 120), "not taken through");
			// The yaw is compared to one decimal place.
			Assert.Equal(90f, player.transform.eulerAngles.y, 1);
		} },
		{ "WorldPlatform", () => {
			WorldPlatform plat = Game.zone<WorldPlatform>(p + Vector3.right * 10f, 3f);
			EngineRunner.step(2);
			// The player is put on the platform directly instead of walking there.
			player.setWorldPositionAndRotation(plat.transform.position, player.transform.rotation); // the player steps on
			EngineRunner.step(2);
			Vector3 before = player.transform.position;
			for (int i = 0; i < 10; i++) { // it glides 2 m
				plat.transform.position += new Vector3(0f, 0f, 0.2f);
				EngineRunner.step();
			}
			// Ten moves of 0.2 m make 2 m, and the player must have moved the same distance in z,
			// to two decimal places.
			Assert.Equal(2f, player.transform.position.z - before.z, 2);
		} },
		{ "WorldPlayerHome", () => {
			WorldPlayerHome home = solid<WorldPlayerHome>(h => { h.gameObject.layer = MyGameMgr.LAYER_ACTIVATABLE; h.gameObject.AddComponent<KeyLock>(); h.msg1 = "This is your home."; h.msg2 = "Buy it in Aven."; });
			Game.activate(home);
			// The two messages show one after the other, and both must reach the log.
			Assert.True(shown("This is your home."));
			Assert.True(shown("Buy it in Aven."));
		} },
		{ "WorldRegion", () => {
			Game.zone<WorldRegion>(p, 4f, r => r.locationId = "TrollCaves");
			Assert.True(shown("Discovered New Location:\nTroll Caves"));
			// Entering the region also records the location achievement.
			Assert.True(player.achievementMgr.verifyAchievement(AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.LOCATION, "TrollCaves")));
		} },
		{ "WorldMessage", () => {
			Game.zone<WorldMessage>(p, 4f, m => m.msg = "The bridge is out.");
			EngineRunner.step(2);
			// The message appears on the game message label within two steps of entering the zone.
			Assert.Equal("The bridge is out.", MyGameMgr.getInstance().txtGameMessage.text);
		} },
		{ "WorldTarget", () => {
			WorldTarget wt = solid<WorldTarget>(t => t.hitsToDestroy = 2);
			// With two hits needed, the first hit leaves the target active.
			swingUntil(() => wt.getHits().Count == 1);
			Assert.True(wt.gameObject.activeSelf);
			swingUntil(() => wt.hasBeenDestroyed());
			Assert.False(wt.gameObject.activeSelf);
		} },
		{ "WorldTargetActivator", () => {
			GameObject bridge = Build.obj("Bridge", null);
			bridge.SetActive(false);
			// One hit destroys the target, which activates the hidden bridge.
			Action<WorldTarget> withBridge = t => { t.hitsToDestroy = 1; WorldTargetActivator a = t.gameObject.AddComponent<WorldTargetActivator>(); a.objToActivate = bridge; };
			solid(withBridge);
			swingUntil(() => bridge.activeSelf);
			// saved as destroyed, the target of a reloaded level lowers its bridge again
			GameState.saveGame(0);
			GameConfig.loadGame(0, null);
			bridge = Build.obj("Bridge", null);
			bridge.SetActive(false);
			solid(withBridge);
			Assert.True(Game.runUntil(() => bridge.activeSelf, 5), "not restored");
		} },
		{ "WorldTargetIceBarrier", () => {
			WorldTarget wt = solid<WorldTarget>(t => { t.hitsToDestroy = 10; t.gameObject.AddComponent<WorldTargetIceBarrier>(); });
			// Ten hits would be needed, but one hit starts the melt, and the target is destroyed
			// without more swings.
			swingUntil(() => wt.getHits().Count > 0);
			Assert.True(wt.gameObject.activeSelf); // melting
			Assert.True(Game.runUntil(() => wt.hasBeenDestroyed(), 60), "the ice did not melt away");
		} },
		{ "WorldTargetLoot", () => {
			WorldTarget wt = solid<WorldTarget>(t => {
				t.hitsToDestroy = 1;
				WorldTargetLoot l = t.gameObject.AddComponent<WorldTargetLoot>();
				l.prefabLootContainer = (GameObject)Resources.Load("Prefabs/LootContainer");
				l.lootId = "ChestBasic";
			});
			swingUntil(() => wt.hasBeenDestroyed());
			// The container is found by its loot id, and Array.Find returns null if none was
			// spawned.
			LootContainer box = (LootContainer)Array.Find(UnityEngine.Object.FindObjectsOfType(typeof(LootContainer)), c => ((LootContainer)c).lootId == "ChestBasic");
			Assert.Equal(wt.transform.position, box.transform.position); // it pops out where the target stood
			// The spawned container must hold items from its loot table.
			Assert.NotEmpty(box.GetComponent<Inventory>().getAllItems());
		} },
		{ "WorldActivatorPhysics", () => {
			GameObject rock = Build.obj("Rock", null);
			rock.AddComponent<Rigidbody>().isKinematic = true;
			Game.zone<WorldActivatorPhysics>(p, 4f, a => a.objTarget = rock);
			EngineRunner.step(2);
			// The player in the zone turns the rock's physics on.
			Assert.False(rock.rigidbody.isKinematic);
		} },
		{ "PhysicsStop", () => {
			GameObject log = Build.obj("Log", null);
			log.AddComponent<BoxCollider>();
			log.AddComponent<Rigidbody>().velocity = Vector3.forward * 5f;
			Game.zone<PhysicsStop>(p + Vector3.right * 10f, 4f);
			// The log starts at the world origin, outside the zone 10 m to the right of p, so its
			// velocity is untouched.
			EngineRunner.step(2);
			Assert.Equal(Vector3.forward * 5f, log.rigidbody.velocity); // outside
			log.transform.position = p + Vector3.right * 10f;
			EngineRunner.step(2);
			// Moved inside the zone, the log is stopped.
			Assert.Equal(Vector3.zero, log.rigidbody.velocity);
		} },
		{ "PhysicsTrack", () => {
			PhysicsTrack cart = solid<PhysicsTrack>(t => {
				t.gameObject.layer = MyGameMgr.LAYER_WORLD_PHYSICS;
				t.gameObject.AddComponent<Rigidbody>();
				// Two track points 10 m apart along x form one stretch.
				t.track = new[] { Build.obj("T0", null).transform, Build.obj("T1", null).transform };
				t.track[0].position = t.transform.position;
				t.track[1].position = t.transform.position + Vector3.right * 10f;
			});
			Game.activate(cart);
			float v = cart.rigidbody.velocity.x;
			Assert.Equal(10f, v, 1); // the push along the first stretch
			EngineRunner.step(3);
			// The cart's x velocity grows over the next three steps.
			Assert.True(cart.rigidbody.velocity.x > v); // and the pull while it follows
		} },
		{ "LootWorld", () => {
			LootWorld loot = solid<LootWorld>(l => l.itemId = "Bread");
			// Counts the Bread the player already has, so the check works whether or not the game
			// starts with some.
			int had = player.inventory.findItembyId("Bread") == null ? 0 : player.inventory.findItembyId("Bread").currentQuantity;
			Game.activate(loot);
			Assert.Equal(had + 1, player.inventory.findItembyId("Bread").currentQuantity);
			// Taken loot deactivates its world object and logs the item message.
			Assert.False(loot.gameObject.activeSelf);
			Assert.True(shown("Item: Bread"));
		} },
		{ "ConditionalObject", () => {
			GameObject ghost = null;
			Game.place("Conditional", ahead, go => {
				ghost = Build.obj("Ghost", go);
				ConditionalObject c = go.AddComponent<ConditionalObject>();
				c.objTarget = ghost;
				c.activeConditions = new[] { new ConditionDef(ConditionDef.ConditionType.HAS_ITEM, "JailCellKey", null, 1) };
			});
			// Without the key the condition fails and the ghost is hidden.
			Assert.True(Game.runUntil(() => !ghost.activeSelf, 10));
			player.inventory.addItemInstance(ItemDefMgr.getItemDef("JailCellKey"));
			// Adding the key makes the condition hold, and the ghost shows again within 130.
			Assert.True(Game.runUntil(() => ghost.activeSelf, 130));
		} },
		{ "SkillUpTrigger", () => {
			Game.zone<SkillUpTrigger>(p, 4f, s => s.attId = Attribute.AttributeId.PICK_LOCK);
			EngineRunner.step(2);
			// Entering the zone raises pick lock to the maximum skill level for the player's
			// level.
			Assert.Equal(MyGameMgr.getMaxSkillLevel(player.level), player.attMgr.getAttributeValue(Attribute.AttributeId.PICK_LOCK));
		} },
		{ "Area", () => {
			Area area = Game.place("Area", p + Vector3.right * 10f, go => { go.AddComponent<BoxCollider>().size = Vector3.one * 4f; go.AddComponent<Area>(); }).GetComponent<Area>();
			// Area makes its box a trigger.
			Assert.True(area.myBox.isTrigger); // the player walks through it
		} },
		{ "Bouncer", () => {
			GameObject gem = null;
			Game.place("Pickup", ahead, go => { gem = Build.obj("Gem", go); gem.AddComponent<Bouncer>().speed = 0.5f; });
			EngineRunner.step(10);
			// The local height follows PingPong over time at speed 0.5, shifted down by 0.5, to
			// three decimals; x stays 0.
			Assert.Equal(Mathf.PingPong(0.5f * Time.time, 1f) - 0.5f, gem.transform.localPosition.y, 3);
			Assert.Equal(0f, gem.transform.localPosition.x);
		} },
		{ "SkyFollow", () => {
			SkyFollow sky = Game.place("Sky", p, go => go.AddComponent<SkyFollow>().tFollow = Camera.main.transform).GetComponent<SkyFollow>();
			// Turning the view makes the camera rotate, and the sky must match its rotation.
			player.getSwipeLook().modifyLookAngle(40f);
			EngineRunner.step(2);
			Assert.Equal(Camera.main.transform.rotation, sky.transform.rotation);
		} },
		{ "ShadowMgr", () => {
			// One goblin 10 m away and one 25 m away, so they fall into the near and the far
			// target lists.
			GameActorNpc near = Game.npc("GoblinGrunt", p + Vector3.right * 10f), far = Game.npc("GoblinArcher", p + Vector3.right * 25f);
			MyGameMgr.shadowMode = MyGameMgr.ShadowMode.ADVANCED; // as on a Tegra device
			try {
				GameObject caster = new GameObject("ShadowCaster");
				caster.AddComponent<CharacterShadow>();
				Game.place("ShadowMgr", p + Vector3.up * 20f, go => go.AddComponent<ShadowMgr>().prefabShadowCaster = caster);
				EngineRunner.step(2);
				// The prefab caster is excluded, so cs is the caster ShadowMgr spawned.
				CharacterShadow cs = (CharacterShadow)Array.Find(UnityEngine.Object.FindObjectsOfType(typeof(CharacterShadow)), c => ((CharacterShadow)c).gameObject != caster);
				Assert.Contains(near, cs.listTargets);
				Assert.Contains(far, cs.listTargetsFar);
			}
			finally { MyGameMgr.shadowMode = MyGameMgr.ShadowMode.NONE; }
		} },
		{ "NodeJump", () => {
			GameActorNpc goblin = Game.npc("GoblinGrunt", p + Vector3.right * 10f);
			goblin.transform.rotation = Quaternion.identity;
			// The goblin must stand on the ground before the jump node is placed under it.
			Assert.True(Game.runUntil(() => goblin.getCharacterController().isGrounded, 30));
			Game.zone<NodeJump>(goblin.transform.position, 3f, n => n.minMoveDot = 0.7f);
			// A positive vertical move within three steps means the goblin jumped.
			Assert.True(Game.runUntil(() => goblin.moveY > 0f, 3), "no jump");
		} },
	};

	[Theory]
	[InlineData("EnvironmentEffectDeathZone")]
	[InlineData("GateTriggerSafe")]
	[InlineData("GateTriggerTemple")]
	[InlineData("GateTriggerCrypt")]
	[InlineData("GateTriggerTemple2")]
	[InlineData("GateTriggerTemple3")]
	[InlineData("WorldDoorway")]
	[InlineData("WorldPlatform")]
	[InlineData("WorldPlayerHome")]
	[InlineData("WorldRegion")]
	[InlineData("WorldMessage")]
	[InlineData("WorldTarget")]
	[InlineData("WorldTargetActivator")]
	[InlineData("WorldTargetIceBarrier")]
	[InlineData("WorldTargetLoot")]
	[InlineData("WorldActivatorPhysics")]
	[InlineData("PhysicsStop")]
	[InlineData("PhysicsTrack")]
	[InlineData("LootWorld")]
	[InlineData("ConditionalObject")]
	[InlineData("SkillUpTrigger")]
	[InlineData("Area")]
	[InlineData("Bouncer")]
	[InlineData("SkyFollow")]
	[InlineData("ShadowMgr")]
	[InlineData("NodeJump")]
	public void J73_EveryWorldObject(string cls)
	{
		Game.newGame();
		p = player.transform.position;
		ahead = p + player.transform.forward;
		// A name without an entry in cases throws KeyNotFoundException and fails the case.
		cases[cls]();
		Game.noExceptions();
	}
}
