using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// Every NPC state machine (J45) and the arrest by a city guard (J58), on game ticks near the player in the intro level.
public class PlayCombatAiTests
{
	static GameActorPlayer p { get { return GameActorPlayer.instance; } }

	static Vector3 ahead(float dist, float side = 0f) { return p.transform.position + p.transform.forward * dist + p.transform.right * side; }

	/// An NPC from its prefab, facing the player (or away).
	static GameActorNpc npc(string id, Vector3 pos, bool facePlayer = true)
	{
		Vector3 look = p.transform.position - pos;
		look.y = 0f;
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(GameActorNpc.RESOURCE_BASE + id), pos, Quaternion.LookRotation(facePlayer ? look : -look));
		EngineRunner.step();
		return go.GetComponent<GameActorNpc>();
	}

	/// A level's spawn point with its initializer (the spawn data of SpawnInitPatrol / SpawnInitAttackPositions).
	static GameActorNpc spawn(string id, Vector3 pos, ActorState.StateId start, System.Action<GameObject> initializer)
	{
		Game.place("Spawn" + id, pos, go => {
			initializer(go);
			SpawnNpc s = go.AddComponent<SpawnNpc>();
			s.spawns = new[] { (GameObject)Resources.Load(GameActorNpc.RESOURCE_BASE + id) };
			s.startingStateId = start;
		});
		EngineRunner.step();
		return Game.any<GameActorNpc>();
	}

	static List<ActorState.StateId> seen;

	/// Runs game ticks, noting each state the NPC enters, until the condition holds. The player is kept alive.
	static bool run(GameActorNpc npc, System.Func<bool> done, int frames)
	{
		if (seen == null || seen.Count == 0) seen = new List<ActorState.StateId> { npc.getStateMgr().getCurrentStateId() };
		return Game.runUntil(() => {
			p.setCurrentHealth(p.getMaxHealth());
			ActorState.StateId s = npc.getStateMgr().getCurrentStateId();
			if (seen[seen.Count - 1] != s) seen.Add(s);
			return done();
		}, frames);
	}

	/// The jail of a town: its location object, the cell door and the chest that takes the prisoner's things.
	static Jail jail(Vector3 at)
	{
		Game.place("_LocJail", at, go => { BoxCollider b = go.AddComponent<BoxCollider>(); b.isTrigger = true; b.size = new Vector3(4f, 4f, 4f); });
		KeyLock cell = Game.place("CellDoor", at, go => go.AddComponent<KeyLock>().lockLevel = KeyLock.LockLevel.Unlocked).GetComponent<KeyLock>();
		LootChest chest = Game.place("JailChest", at, go => { go.AddComponent<BoxCollider>(); go.AddComponent<LootChest>(); }).GetComponent<LootChest>();
		Game.place("Jail", at, go => { Jail j = go.AddComponent<Jail>(); j.chest = chest; j.cellLock = cell; });
		EngineRunner.step(2);
		chest.GetComponent<Inventory>().clear();
		return Jail.instance;
	}

	[Theory]
	[InlineData("GoblinGrunt")] [InlineData("GoblinArcher")] [InlineData("GoblinRaider")] [InlineData("Harpy")] [InlineData("Troll")]
	[InlineData("DemonLord")] [InlineData("Gulch")] [InlineData("Kavanaugh")] [InlineData("PhineusStone")] [InlineData("Boar")]
	[InlineData("Soldier")] [InlineData("Perdis")] [InlineData("CityGuard")] [InlineData("Jailer")]
	public void J45_EveryStateMachine(string id)
	{
		Game.newGame();
		seen = null;
		GameActorNpc n;
		switch (id) {
		case "GoblinGrunt": // melee: the one that sees the player calls the one beyond sight to help
			GameActorNpc caller = npc(id, ahead(7f));
			n = npc(id, ahead(13f));
			Assert.True(run(n, () => n.getStateMgr().targetEnemy == p, 60), "no call for help");
			Assert.Same(p, caller.getStateMgr().targetEnemy);
			break;
		case "GoblinArcher": // ranged: shoots from afar with its bow
			n = npc(id, ahead(8f));
			Assert.True(run(n, () => n.getTimeSinceLastAttack() < 100f, 150), "no shot");
			Assert.Contains(ActorState.StateId.RANGED_ATTACK, seen);
			Assert.True(n.hasRangedWeaponEquipped());
			Assert.True(Vector3.Distance(n.transform.position, p.transform.position) > 5f);
			break;
		case "GoblinRaider": // intro: falls on a townsman, not only on the player
			GameActorNpc townsman = npc("Perdis", ahead(30f));
			n = npc(id, ahead(32f));
			int hp = townsman.currentHealth;
			Assert.True(run(n, () => townsman.currentHealth < hp, 300), "the townsman was not hurt");
			Assert.Same(townsman, n.getStateMgr().targetEnemy);
			break;
		case "Harpy": // flying: swoops instead of the ground moves, strikes and flies on past
			n = npc(id, ahead(8f));
			Assert.True(run(n, () => n.getTimeSinceLastAttack() < 100f, 300), "no swoop strike");
			Assert.Equal(new[] { ActorState.StateId.GUARD, ActorState.StateId.CUSTOM_ATTACK1 }, seen);
			Assert.True(run(n, () => Vector3.Distance(n.transform.position, p.transform.position) > 5f, 300), "did not fly on");
			break;
		case "Troll": // huge: a foe behind is turned to before the lunge
			n = npc(id, ahead(1.5f), false);
			Assert.True(run(n, () => n.getTimeSinceLastAttack() < 100f, 300), "no lunge");
			Assert.Equal(new[] { ActorState.StateId.TURN, ActorState.StateId.LUNGE }, seen.GetRange(seen.Count - 2, 2));
			Assert.True(n.isPositionInView(p.transform.position, 0.9f));
			break;
		case "DemonLord": // boss: below its base height it rises with a bow, then comes down to melee
			Game.place("_tDemonBaseHeight", p.transform.position + Vector3.up, go => { });
			n = npc(id, ahead(6f));
			float y0 = n.transform.position.y, top = y0;
			bool bow = false;
			Assert.True(run(n, () => {
				top = Mathf.Max(top, n.transform.position.y);
				bow |= n.hasRangedWeaponEquipped();
				return seen.Contains(ActorState.StateId.CUSTOM_ACTION2);
			}, 300), "no descent");
			Assert.Contains(ActorState.StateId.CUSTOM_ACTION1, seen);
			Assert.True(top > y0 + 3f && bow, "did not rise armed with its bow");
			break;
		case "Gulch": // boss: calls meteors down over the player
			n = npc(id, ahead(1.5f));
			Assert.True(run(n, () => ObjectPoolMgr.instance.getObjectPool("Meteor").list.FindAll(e => e.inUse).Count >= 6, 900), "no meteors");
			Assert.Contains(ActorState.StateId.CUSTOM_ATTACK1, seen);
			foreach (ObjectPoolEntry e in ObjectPoolMgr.instance.getObjectPool("Meteor").list)
				if (e.inUse) Assert.True(e.obj.transform.position.y > p.transform.position.y + 10f);
			break;
		case "Kavanaugh": // boss: shoots a volley, then teleports to one of its attack positions
			GameObject post = Game.place("KavanaughPost", ahead(8f, 10f), go => { });
			n = spawn(id, ahead(8f), ActorState.StateId.GUARD, go => go.AddComponent<SpawnInitAttackPositions>().tPos = new[] { post.transform });
			Assert.True(run(n, () => Vector3.Distance(n.transform.position, post.transform.position) < 0.5f, 300), "no teleport");
			Assert.True(seen.IndexOf(ActorState.StateId.RANGED_ATTACK) >= 0 && seen.IndexOf(ActorState.StateId.RANGED_ATTACK) < seen.IndexOf(ActorState.StateId.CUSTOM_ACTION1));
			break;
		case "PhineusStone": // boss: walks its patrol, unseen by it, and stands guard at Patrol5
			p.isSneaking = true;
			Transform p4 = Game.place("Patrol4", ahead(12f), go => { }).transform, p5 = Game.place("Patrol5", ahead(12f, 6f), go => { }).transform;
			n = spawn(id, ahead(12f, -1f), ActorState.StateId.PATROL, go => {
				ActorStateDataPatrol route = new ActorStateDataPatrol();
				route.tRoutePoints = new[] { p4, p5 };
				route.delayAtPoints = 0.2f;
				go.AddComponent<SpawnInitPatrol>().patrol = route;
			});
			Assert.True(run(n, () => seen.Count > 1 && n.getStateMgr().getCurrentStateId() == ActorState.StateId.GUARD, 600), "patrol did not end");
			Assert.Equal(new[] { ActorState.StateId.PATROL, ActorState.StateId.GUARD }, seen);
			Assert.True(n.isAtPositionIgnoreY(p5.position));
			break;
		case "Boar": // animal: runs from whoever comes near
			n = npc(id, ahead(6f));
			Assert.True(run(n, () => Vector3.Distance(n.transform.position, p.transform.position) > 9f, 150), "did not run off");
			Assert.Contains(ActorState.StateId.FLEE, seen);
			break;
		case "Soldier": // ally: takes on an enemy by itself
			p.isSneaking = true;
			GameActorNpc goblin = npc("GoblinGrunt", ahead(12f));
			n = npc(id, ahead(9f));
			int goblinHp = goblin.currentHealth;
			Assert.True(run(n, () => goblin.currentHealth < goblinHp, 300), "the goblin was not hurt");
			Assert.Same(goblin, n.getStateMgr().targetEnemy);
			break;
		case "Perdis": // friendly: greets the player who activates it and talks
			n = npc(id, ahead(2f));
			Game.activate(n);
			Assert.True(run(n, () => n.getStateMgr().getCurrentStateId() == ActorState.StateId.TALK, 30), "no talk");
			Assert.Equal(new[] { ActorState.StateId.GUARD, ActorState.StateId.GREET, ActorState.StateId.TALK }, seen);
			Assert.Same(CutSceneDialog.instance, CutScene.currentCutScene);
			break;
		case "CityGuard": // city guard: goes after a criminal in sight, shouting
			n = npc(id, ahead(12f));
			p.modifyReputation(-100);
			Assert.True(run(n, () => Vector3.Distance(n.transform.position, p.transform.position) < 4f, 300), "did not come for the criminal");
			Assert.Contains(ActorState.StateId.JOURNEY, seen);
			break;
		default: // jailer: lets a player of good standing out of the locked cell
			Jail j = jail(p.transform.position);
			j.cellLock.lockLevel = KeyLock.LockLevel.Impossible;
			n = npc(id, ahead(5f));
			Assert.True(run(n, () => !j.cellLock.isLocked(), 30), "not released");
			Assert.Contains(ActorState.StateId.GREET, seen);
			break;
		}
		Game.noExceptions();
	}

	/// A lockpicked chest under a city guard's eyes: reputation falls to criminal, the guard arrests the player,
	/// and the arrest cut scene ends in the jail with the lockpicks, keys and stolen goods gone and the belongings in the jail chest.
	[Fact]
	public void J58_ArrestByGuard()
	{
		Game.newGame();
		Jail j = jail(ahead(-30f));
		GameObject box = Game.place("Chest", ahead(1.5f) + Vector3.up * 0.5f, c => { c.layer = MyGameMgr.LAYER_ACTIVATABLE; c.AddComponent<BoxCollider>(); c.AddComponent<LootChest>(); c.AddComponent<KeyLock>().lockLevel = KeyLock.LockLevel.Average; });
		GameActorNpc guard = npc("CityGuard", ahead(3f, 1f));
		p.inventory.addItemInstance(ItemDefMgr.getItemDef("Lockpick"));
		p.inventory.addItemInstance(ItemDefMgr.getItemDef("JailCellKey"));
		p.inventory.addItemInstance(ItemDefMgr.getItemDef("IronLongsword")).isStolen = true;
		int items = p.inventory.getItemCount() - 3;
		Game.activate(box.collider);
		KeyLock keyLock = box.GetComponent<KeyLock>();
		Game.pickLock(keyLock);
		Assert.False(keyLock.isLocked());
		Assert.True(p.isCriminal(), "the crime was not seen");

		Assert.True(Game.runUntil(() => CutScene.currentCutScene == CutSceneArrest.instance && CutScene.cutSceneIsRunning, 300), "no arrest");
		Assert.True(Game.runUntil(() => !CutScene.cutSceneIsRunning, 600), "the arrest did not end");
		EngineRunner.step(10);
		Assert.True(GameObject.Find("_LocJail").collider.bounds.Contains(p.transform.position + Vector3.up * 0.1f), "not in jail");
		Assert.Equal(KeyLock.LockLevel.Impossible, j.cellLock.lockLevel);
		Assert.Equal(0, p.inventory.getItemCount());
		Inventory kept = j.chest.GetComponent<Inventory>();
		Assert.Null(kept.findItembyId("Lockpick"));
		Assert.Null(kept.findItembyId("JailCellKey"));
		Assert.Null(kept.findItembyId("IronLongsword")); // stolen
		Assert.Equal(items, kept.getItemCount());
		Assert.Equal(ActorState.StateId.GUARD, guard.getStateMgr().getCurrentStateId());
		Game.noExceptions();
	}
}
