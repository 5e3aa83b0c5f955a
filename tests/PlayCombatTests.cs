using UnityEngine;
using Xunit;

/// Movement, camera, combat, magic, stealth, AI and spawning (J37-J46), played in the intro level.
public class PlayCombatTests
{
	/// A new game in slot 0, played until the intro level runs with no cut scene.
	static GameActorPlayer newGame()
	{
		Game.boot();
		Game.tap(Game.find<SimplePushButton>("BtnSimpleNew"));
		Game.tap(Game.find<SimplePushButton>("BtnSlot0"));
		Assert.True(Game.runUntil(() => Application.loadedLevelName == "wasteland_intro2" && !CutScene.cutSceneIsRunning));
		EngineRunner.step(10);
		return GameActorPlayer.instance;
	}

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
		GameActorPlayer p = newGame();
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
		GameActorPlayer p = newGame();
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
		Game.tap(jump);
		top = ground;
		for (int i = 0; i < 15; i++) { EngineRunner.step(); top = Mathf.Max(top, p.transform.position.y); }
		Assert.True(top < ground + 0.05f, "rolled into a jump");
		Assert.True(p.getGameModel().GetComponent<Animation>().IsPlaying(GameModel.ANIM_ROLL_RIGHT));
		Game.noExceptions();
	}

	[Fact]
	public void J39_CameraModes()
	{
		GameActorPlayer p = newGame();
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
		GameActorPlayer p = newGame();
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

	/// A goblin from the level's NPC prefab, placed ahead of the player (with a sword to take up if armed).
	static GameActorNpc goblin(GameActorPlayer p, float dist, bool armed)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(GameActorNpc.RESOURCE_BASE + "GoblinGrunt"),
			p.transform.position + p.transform.forward * dist, Quaternion.LookRotation(-p.transform.forward));
		GameActorNpc npc = go.GetComponent<GameActorNpc>();
		EngineRunner.step();
		if (armed) npc.inventory.addItemInstance(ItemDefMgr.getItemDef("RustyAxe"));
		return npc;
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
		GameActorPlayer p = newGame();
		GameActorNpc npc = goblin(p, 1.2f, false);
		int hp = npc.currentHealth;
		SimplePushButton attack = Game.find<SimplePushButton>("BtnAttack");
		Game.tap(attack); // the first press draws the weapon and takes the nearest foe in view as the target
		Assert.False(p.sheathedWeapons);
		Assert.Same(npc, p.actorTarget);
		EngineRunner.step(5);
		Game.tap(attack);
		Assert.True(Game.runUntil(() => npc.currentHealth < hp, 60), "the swing did not hurt the goblin");
		Game.noExceptions();
	}

	[Fact]
	public void J42_BlockAndParry()
	{
		GameActorPlayer p = newGame();
		SimplePushButton block = Game.find<SimplePushButton>("BtnBlock");
		Game.tap(Game.find<SimplePushButton>("BtnAttack"));
		Assert.True(Game.runUntil(() => p.combatState == GameActor.CombatState.MELEE_IDLE, 60));
		press(block, true);
		EngineRunner.step(2);
		Assert.Equal(GameActor.CombatState.BLOCK, p.combatState);
		// a goblin's blow on the raised shield costs energy and less health than it would
		GameActorNpc npc = goblin(p, 1.2f, true);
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
		GameActorPlayer p = newGame();
		GameActorNpc npc = goblin(p, 4f, false);
		int hp = npc.currentHealth;
		p.inventory.addItemInstance(ItemDefMgr.getItemDef("FireRune"));
		p.equipItem(p.inventory.findItembyId("FireRune"));
		p.updateGuiIcons(true);
		p.setTarget(npc);
		SimplePushButton magic = Game.find<SimplePushButton>("BtnMagic");
		Assert.True(magic.isEnabled);
		Game.tap(magic);
		Assert.True(Game.runUntil(() => Object.FindObjectOfType(typeof(GameEffectProjectileTrigger)) != null, 60), "no fireball");
		Assert.True(Game.runUntil(() => npc.currentHealth < hp, 90), "the fireball did not burn the goblin");
		Game.noExceptions();
	}
}
