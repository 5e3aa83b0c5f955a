using UnityEngine;
using Xunit;

/// Movement, camera, combat, magic, stealth, AI and spawning (J37-J46), played in the intro level.
public class PlayCombatTests
{
	/// One finger's touch for one frame (a phone: InputHandler in touch mode).
	static void touch(int finger, Vector2 pos, TouchPhase phase, Vector2 delta = default(Vector2), int taps = 0)
	{
		InputHandler.inputMode = InputHandler.InputMode.TOUCH;
		Input.setTouches(new Touch(finger, pos, phase, delta, taps));
		EngineRunner.step();
		Input.setTouches();
	}

	static float yaw(GameActorPlayer p) { return p.transform.eulerAngles.y; }

	[Fact]
	public void J37_StickSwipeAutoRun()
	{
		GameActorPlayer p = Game.newGame();
		Vector3 start = p.transform.position, fwd = p.transform.forward;
		// the stick pins under a touch in the lower left; pushing it up walks forward
		touch(1, new Vector2(100f, 100f), TouchPhase.Began);
		for (int i = 0; i < 20; i++) touch(1, new Vector2(100f, 180f), TouchPhase.Moved);
		touch(1, new Vector2(100f, 180f), TouchPhase.Ended);
		Assert.True(Vector3.Dot(p.transform.position - start, fwd) > 1f, "stick did not move the player");

		// a sideways swipe in the middle turns the player
		float yaw0 = yaw(p);
		touch(2, new Vector2(500f, 400f), TouchPhase.Began);
		for (int i = 0; i < 10; i++) touch(2, new Vector2(520f + 20f * i, 400f), TouchPhase.Moved, new Vector2(20f, 0f));
		touch(2, new Vector2(720f, 400f), TouchPhase.Ended);
		EngineRunner.step(20);
		Assert.True(Mathf.Abs(Mathf.DeltaAngle(yaw0, yaw(p))) > 5f, "swipe did not turn the player");

		// a double tap starts auto-run, which walks on without the stick; another stops it
		Vector3 before = p.transform.position;
		touch(3, new Vector2(500f, 400f), TouchPhase.Began);
		touch(3, new Vector2(500f, 400f), TouchPhase.Ended, default(Vector2), 2);
		Assert.True(p.autoMove);
		EngineRunner.step(20);
		Assert.True(Vector3.Distance(before, p.transform.position) > 1f, "auto-run did not move the player");
		touch(3, new Vector2(500f, 400f), TouchPhase.Began);
		touch(3, new Vector2(500f, 400f), TouchPhase.Ended, default(Vector2), 2);
		Assert.False(p.autoMove);
		Game.noExceptions();
	}

	[Fact]
	public void J38_JumpAndRoll()
	{
		GameActorPlayer p = Game.newGame();
		float ground = p.transform.position.y;
		SimplePushButton jump = Game.find<SimplePushButton>("BtnJump");
		Game.tap(jump);
		float top = ground;
		for (int i = 0; i < 15; i++) { EngineRunner.step(); top = Mathf.Max(top, p.transform.position.y); }
		Assert.True(top > ground + 0.3f, "no jump");
		Assert.True(Game.runUntil(() => p.transform.position.y <= ground + 0.01f, 120), "did not land");

		// moving sideways, the same button rolls instead of jumping
		EngineRunner.step(40);
		touch(1, new Vector2(100f, 100f), TouchPhase.Began);
		touch(1, new Vector2(180f, 100f), TouchPhase.Moved);
		touch(1, new Vector2(180f, 100f), TouchPhase.Moved);
		InputHandler.inputMode = InputHandler.InputMode.MOUSE_AND_KEY;
		Vector3 from = p.transform.position;
		Game.tap(jump);
		top = ground;
		for (int i = 0; i < 15; i++) { EngineRunner.step(); top = Mathf.Max(top, p.transform.position.y); }
		Assert.True(top < ground + 0.05f, "rolled into a jump");
		// the roll carries the player sideways well past the strafe (about 1.4 m in that time)
		Assert.True(Vector3.Dot(p.transform.position - from, p.transform.right) > 3f, "the roll did not move the player");
		Assert.True(p.getGameModel().GetComponent<Animation>().IsPlaying(GameModel.ANIM_ROLL_RIGHT));
		Game.noExceptions();
	}

	[Fact]
	public void J39_CameraModes()
	{
		GameActorPlayer p = Game.newGame();
		Assert.Equal(CameraMgr.Mode.Third, CameraMgr.instance.cameraModeId);
		SimplePushButton btn = Game.find<SimplePushButton>("BtnCameraMode");
		Game.tap(btn);
		EngineRunner.step(20);
		Assert.Equal(CameraMgr.Mode.First, CameraMgr.instance.cameraModeId);
		// first person: the camera rides on the first-person model's head
		Assert.Same(p.getGameModelFirst().getMountPointByName(GameModel.MOUNT_HEAD), Camera.main.transform.parent);
		Game.tap(btn);
		Assert.Equal(CameraMgr.Mode.First, CameraMgr.instance.cameraModeId); // at most one switch a second
		EngineRunner.step(30);
		Game.tap(btn);
		EngineRunner.step(30);
		Assert.Equal(CameraMgr.Mode.Third, CameraMgr.instance.cameraModeId);
		Assert.True(Vector3.Distance(Camera.main.transform.position, p.getCamControlTransform().position) > 1f, "third person camera not behind");
		Game.noExceptions();
	}

	/// A loot container with bread, put where the view ray meets the player's reach.
	static LootContainer containerInView(GameActorPlayer p)
	{
		Transform cam = Camera.main.transform;
		Vector3 reach = p.transform.position + Vector3.up;
		Vector3 at = cam.position + cam.forward * Vector3.Dot(reach - cam.position, cam.forward);
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Prefabs/LootContainer"), at, Quaternion.identity);
		go.transform.localScale = Vector3.one * 0.3f;
		Inventory inv = go.AddComponent<Inventory>();
		inv.addItemInstance(ItemDefMgr.getItemDef("Bread"));
		LootContainer c = go.GetComponent<LootContainer>();
		c.setInventory(inv);
		return c;
	}

	[Fact]
	public void J40_ActivateUnderReticle()
	{
		GameActorPlayer p = Game.newGame();
		SimplePushButton activate = Game.find<SimplePushButton>("BtnActivate");
		EngineRunner.step(30);
		Assert.False(activate.isEnabled);
		containerInView(p);
		EngineRunner.step(2);
		Assert.True(activate.isEnabled, "activate button not shown for the container in view");
		Game.tap(activate);
		Assert.True(MyGameMgr.getInstance().isGamePaused());
		Assert.True(Game.any<GuiInventoryLoot>().GetComponent<SimpleGUIElement>().isEnabled, "loot screen not shown");
		Game.noExceptions();
	}
	static void press(SimpleGUIElement e, bool down)
	{
		Input.mousePosition = e.r.getCenter();
		Input.setMouseButton(0, down);
		EngineRunner.step();
	}

	[Fact]
	public void J41_MeleeAttack()
	{
		GameActorPlayer p = Game.newGame();
		GameActorNpc npc = Game.goblin(1.2f);
		int hp = npc.currentHealth;
		SimplePushButton attack = Game.find<SimplePushButton>("BtnAttack");
		Game.tap(attack); // the first press draws the weapon and takes the nearest foe in view as the target
		Assert.False(p.sheathedWeapons);
		Assert.Same(npc, p.actorTarget);
		Assert.True(Game.runUntil(() => p.timerAttack.isReady(), 60));
		Game.tap(attack);
		Assert.True(Game.runUntil(() => npc.currentHealth < hp, 60), "the swing did not hurt the goblin");
		// the sword's roll, within 20% of its power, plus the blade skill (no strength or bonus yet, the goblin unarmoured)
		float power = p.currentWeapon.getItemDefWeapon().power;
		int blade = p.attMgr.getAttributeValueInt(Attribute.AttributeId.BLADE);
		Assert.InRange(hp - npc.currentHealth, (int)(power * 0.8f) + blade, (int)(power * 1.2f) + blade);
		// the first-person view and the inventory switch the player's model: the sword stays in hand and kills
		Game.tap("BtnCameraMode");
		EngineRunner.step(30);
		Game.tap("BtnCameraMode");
		Game.travel("SouthAven");
		Game.tap("BtnInventory");
		Game.tap("TabContinue");
		npc = Game.goblin(1.2f);
		Game.swingUntilDead(npc);
		Assert.Equal(MyGameMgr.calcXpNpcKill(1, npc.level, MyGameMgr.getBaseKillXpValue(1)), p.xp, 3);
		Game.noExceptions();
	}

	[Fact]
	public void J42_BlockAndParry()
	{
		GameActorPlayer p = Game.newGame();
		SimplePushButton block = Game.find<SimplePushButton>("BtnBlock");
		Game.tap("BtnAttack");
		Assert.True(Game.runUntil(() => p.combatState == GameActor.CombatState.MELEE_IDLE, 60));
		press(block, true);
		EngineRunner.step(2);
		Assert.Equal(GameActor.CombatState.BLOCK, p.combatState);
		// a goblin's blow on the raised shield costs energy and less health than it would
		GameActorNpc npc = Game.goblin(1.2f);
		Assert.True(Game.runUntil(() => npc.hasMeleeWeaponEquipped(), 60));
		int hp = p.currentHealth, mana = p.currentMana;
		p.onHit(npc.currentWeapon);
		Assert.True(p.currentMana < mana, "blocking cost no energy");
		press(block, false);
		EngineRunner.step(2);
		Assert.Equal(GameActor.CombatState.MELEE_IDLE, p.combatState);
		// without a shield the melee weapon parries
		p.inventory.unequip(Inventory.EquipSlot.SECONDARY);
		press(block, true);
		EngineRunner.step(2);
		Assert.Equal(GameActor.CombatState.PARRY, p.combatState);
		press(block, false);
		Game.noExceptions();
	}

	[Fact]
	public void J43_CastFireball()
	{
		GameActorPlayer p = Game.newGame();
		GameActorNpc npc = Game.goblin(4f); // armed, it closes in instead of fleeing
		int hp = npc.currentHealth;
		p.inventory.addItemInstance(ItemDefMgr.getItemDef("FireRune"));
		p.equipItem(p.inventory.findItembyId("FireRune"));
		p.updateGuiIcons(true);
		SimplePushButton magic = Game.find<SimplePushButton>("BtnMagic");
		Assert.True(magic.isEnabled);
		Game.tap(magic);
		Assert.True(Game.runUntil(() => Object.FindObjectOfType(typeof(GameEffectProjectileTrigger)) != null, 60), "no fireball");
		Assert.True(Game.runUntil(() => npc.currentHealth < hp, 90), "the fireball did not burn the goblin");
		Game.noExceptions();
	}

	[Fact]
	public void J44_StealthAndCrime()
	{
		GameActorPlayer p = Game.newGame();
		SimplePushButton stealth = Game.find<SimplePushButton>("BtnStealth");
		Game.tap(stealth);
		Assert.True(p.isSneaking);
		Assert.False(MyGameMgr.getInstance().isCrimeWitnessed());
		Game.tap(stealth);
		Assert.False(p.isSneaking);

		// a townsman within 10 m sees a crime, unless the player sneaks
		Object.Instantiate(Resources.Load(GameActorNpc.RESOURCE_BASE + "Perdis"), p.transform.position - p.transform.forward * 5f, Quaternion.identity);
		EngineRunner.step();
		Assert.True(MyGameMgr.getInstance().isCrimeWitnessed());

		// in a fight there is no hiding
		GameActorNpc npc = Game.goblin(1.2f);
		Assert.True(Game.runUntil(() => p.isInCombat(), 150));
		Game.tap(stealth);
		Assert.False(p.isSneaking);
		Assert.Equal("You can't hide right now.", MyGameMgr.getInstance().txtGameMessage.text);
		Game.noExceptions();
	}

	[Fact]
	public void J45_EnemyAiFights()
	{
		GameActorPlayer p = Game.newGame();
		GameActorNpc npc = Game.goblin(6f);
		ActorStateMgr ai = npc.getStateMgr();
		var seen = new System.Collections.Generic.List<ActorState.StateId>();
		int hp = p.currentHealth;
		Game.runUntil(() => {
			if (!seen.Contains(ai.getCurrentStateId())) seen.Add(ai.getCurrentStateId());
			return p.currentHealth < hp;
		}, 300);
		// on game ticks: guard, then (the axe taken up) close in and strike
		Assert.Equal(ActorState.StateId.GUARD, seen[0]);
		Assert.Contains(ActorState.StateId.CLOSE_MELEE, seen);
		Assert.True(npc.hasMeleeWeaponEquipped());
		Assert.True(p.currentHealth < hp, "the goblin never hit the player: " + string.Join(",", seen));
		Game.noExceptions();
	}

	/// The AI's state choice: an unarmed foe flees, one with a weapon in its pack takes it up, a sneaking player goes unnoticed.
	[Fact]
	public void AiStateSelection()
	{
		GameActorPlayer p = Game.newGame();
		p.isSneaking = true;
		GameActorNpc unseen = Game.goblin(4f);
		EngineRunner.step(60);
		Assert.Equal(ActorState.StateId.GUARD, unseen.getStateMgr().getCurrentStateId());
		p.isSneaking = false;
		Object.Destroy(unseen.gameObject);
		GameActorNpc unarmed = Game.goblin(3f, false);
		float d0 = Vector3.Distance(unarmed.transform.position, p.transform.position);
		Assert.True(Game.runUntil(() => unarmed.getStateMgr().getCurrentStateId() == ActorState.StateId.FLEE, 90));
		EngineRunner.step(30);
		Assert.True(Vector3.Distance(unarmed.transform.position, p.transform.position) > d0 + 1f, "fleeing goblin did not run off");
		Game.noExceptions();
	}

	[Fact]
	public void J46_SpawnAreaSavesItsSpawns()
	{
		GameActorPlayer p = Game.newGame();
		SpawnArea area = spawnArea(p);
		Assert.True(Game.runUntil(() => Object.FindObjectOfType(typeof(GameActorNpc)) != null, 240), "nothing spawned " + string.Join("\n", EngineRunner.exceptions));
		GameActorNpc spawned = Game.any<GameActorNpc>();
		EngineRunner.step(90);
		Assert.Single(Object.FindObjectsOfType(typeof(GameActorNpc))); // at most maxActiveSpawns
		area.onGameSave();
		DataTable data = area.getDataTable();
		Assert.Equal(1, data.getInt("SpawnCount", 0));
		Assert.Equal(spawned.ID, data.getString("Spawn.0.id"));

		// the area met again (same place) brings back the saved spawn under its id
		Object.Destroy(area.gameObject);
		Object.Destroy(spawned.gameObject);
		EngineRunner.step();
		spawnArea(p);
		EngineRunner.step();
		GameActorNpc back = Game.any<GameActorNpc>();
		Assert.Equal(spawned.ID, back.ID);
		Game.noExceptions();
	}

	/// A spawn area as a level holds it: a trigger box on the ground ahead with the goblin prefab.
	static SpawnArea spawnArea(GameActorPlayer p)
	{
		return Game.place("SpawnAreaGoblins", new Vector3(-60f, p.transform.position.y, 28f), go => {
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(4f, 2f, 4f);
			SpawnArea area = go.AddComponent<SpawnArea>();
			area.spawns = new GameObject[] { (GameObject)Resources.Load(GameActorNpc.RESOURCE_BASE + "GoblinGrunt") };
			area.spawnIntervalSeconds = 1f;
		}).GetComponent<SpawnArea>();
	}

	/// Damage: weapon roll x bonus attribute + skill + 2 x core attribute, x stealth attack when sneaking,
	/// x (0.5 + 1.5 difficulty) when the player is hit, less defence and armour, at least 1.
	[Fact]
	public void DamageFormula()
	{
		GameActorPlayer p = Game.newGame();
		GameActorNpc npc = Game.goblin(3f);
		npc.equipItem(npc.inventory.findItembyId("RustyAxe"));
		ItemDef sword = p.currentWeapon.getItemDefWeapon(), axe = npc.currentWeapon.getItemDefWeapon();
		float difficulty = MyGameMgr.difficulty;
		sword.variance = axe.variance = 0f; // rolls give the weapon's power: sword 6, axe 5
		try {
			p.isSneaking = true;
			p.attMgr.setAttribute(Attribute.AttributeId.MELEE_DAMAGE_BONUS, 50f);
			p.attMgr.setAttribute(Attribute.AttributeId.BLADE, 4f);
			p.attMgr.setAttribute(Attribute.AttributeId.STRENGTH, 3f);
			p.attMgr.setAttribute(Attribute.AttributeId.STEALTH_ATTACK, 100f);
			p.attMgr.setAttribute(Attribute.AttributeId.DEFEND, 5f);
			p.attMgr.setAttribute(Attribute.AttributeId.DEFEND_BONUS, 20f);
			npc.attMgr.setAttribute(Attribute.AttributeId.DEFEND, 2f);
			npc.attMgr.setAttribute(Attribute.AttributeId.DEFEND_BONUS, 0f);
			npc.attMgr.setAttribute(Attribute.AttributeId.MELEE_DAMAGE_BONUS, 0f);
			npc.attMgr.setAttribute(Attribute.AttributeId.AXE, 5f);
			npc.attMgr.setAttribute(Attribute.AttributeId.STRENGTH, 4f);
			MyGameMgr mgr = MyGameMgr.getInstance();
			// sneaking adds 100 to the bonus attribute, then doubles (stealth attack 100) the sum
			Assert.Equal((6 * 2.5f + 4 + 6) * 2 - 2, mgr.calcWeaponDamage(npc, p.currentWeapon));
			p.isSneaking = false;
			Assert.Equal(6 * 1.5f + 4 + 6 - 2, mgr.calcWeaponDamage(npc, p.currentWeapon));
			// a power attack's bonus holds until its time is up
			p.powerAttackAttMod = 100f;
			p.timePowerAttackBonus = Time.time + 1f;
			Assert.Equal(6 * 2.5f + 4 + 6 - 2, mgr.calcWeaponDamage(npc, p.currentWeapon));
			p.timePowerAttackBonus = 0f;
			int armour = p.getPassiveArmorRating();
			Assert.Equal(12, armour); // helm, pauldrons and chest of the intro; the shield does not count
			MyGameMgr.difficulty = 1f;
			Assert.Equal((int)((5 + 5 + 8) * 2f - 5 * 1.2f - armour), mgr.calcWeaponDamage(p, npc.currentWeapon));
			MyGameMgr.difficulty = 0f;
			Assert.Equal(1, mgr.calcWeaponDamage(p, npc.currentWeapon));
		} finally {
			MyGameMgr.difficulty = difficulty;
			sword.variance = 2f;
			axe.variance = 3f;
		}
	}

	/// Kill XP: a flat 50 base below level 3, then 100 / (4 + level/5); +30% a level above the player up to
	/// double, divided by 1 + levels below, never under a tenth.
	[Fact]
	public void XpFormulas()
	{
		Assert.Equal(50f, MyGameMgr.getBaseKillXpValue(2));
		Assert.Equal(100f / 6f, MyGameMgr.getBaseKillXpValue(10), 3);
		Assert.Equal(30f, MyGameMgr.calcXpNpcKill(5, 5, 30f), 3);
		Assert.Equal(48f, MyGameMgr.calcXpNpcKill(5, 7, 30f), 3);
		Assert.Equal(60f, MyGameMgr.calcXpNpcKill(5, 12, 30f), 3);
		Assert.Equal(10f, MyGameMgr.calcXpNpcKill(5, 3, 30f), 3);
		Assert.Equal(3f, MyGameMgr.calcXpNpcKill(20, 1, 30f), 3);
	}
}
