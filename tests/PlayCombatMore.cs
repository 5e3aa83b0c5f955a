using UnityEngine;
using Xunit;

/// Ranged weapons, the target ring and blood splatter (J41), a gem's hit effect (J50), the release from the jail
/// cell (J58) and footsteps (J72), played in the intro level.
public class PlayCombatMoreTests
{
	static GameActorPlayer p { get { return GameActorPlayer.instance; } }
	static void hold(SimpleGUIElement e, int frames)
	{
		Input.mousePosition = e.r.getCenter();
		Input.setMouseButton(0, true);
		EngineRunner.step(frames);
		Input.setMouseButton(0, false);
		EngineRunner.step();
	}

	/// The crossbow (aimed while held) and the blunderbuss (fired on release): sheathed on the back, drawn by the
	/// first press; each shot flies from the loaded projectile and hurts the target, and the weapon loads the next.
	[Theory]
	[InlineData("LightCrossbow", GameActor.CombatState.CROSSBOW_IDLE)]
	[InlineData("LightBlunderbuss", GameActor.CombatState.GUN_IDLE)]
	public void J41_EveryRangedWeapon(string id, GameActor.CombatState idle)
	{
		Game.newGame();
		p.equipItem(p.inventory.addItemInstance(ItemDefMgr.getItemDef(id)));
		ActorWeaponRangePreloaded w = p.currentWeapon.GetComponent<ActorWeaponRangePreloaded>();
		Assert.NotNull(w);
		Transform mount = p.getGameModel().getMountPointByName(GameModel.MOUNT_RIGHT_WEAPON);
		Assert.True(p.sheathedWeapons);
		Assert.Same(p.getGameModel().getMountPointByName(GameModel.MOUNT_SPINE), mount.parent);
		Assert.Equal(PrefabsWeapons.sheathedOffset, mount.localPosition); // the weapon's sheathed placement
		Assert.Equal(1, w.mountAmmo.childCount); // loaded when equipped

		GameActorNpc npc = Game.goblin(6f);
		p.setTarget(npc);
		SimplePushButton attack = Game.find<SimplePushButton>("BtnAttack");
		Game.tap(attack);
		Assert.True(Game.runUntil(() => p.combatState == idle, 90), "not drawn");
		Assert.True(Game.runUntil(() => mount.parent == p.getGameModel().transform, 60), "not taken from the back");
		for (int shot = 1; shot <= 2; shot++) {
			int hp = npc.currentHealth;
			Assert.True(Game.runUntil(() => p.combatState == idle && p.timerAttack.isReady(), 150), "not ready for shot " + shot);
			hold(attack, 30);
			Assert.True(Game.runUntil(() => w.mountAmmo.childCount == 0, 30), "shot " + shot + " not fired");
			Assert.True(Game.runUntil(() => npc.currentHealth < hp, 60), "shot " + shot + " did not hurt the goblin");
		}
		Assert.True(Game.runUntil(() => w.mountAmmo.childCount == 1, 90) == (idle == GameActor.CombatState.CROSSBOW_IDLE),
			"the crossbow reloads after the shot, the gun when fired");
		Game.noExceptions();
	}

	/// A foe's blow in first person: the one who struck becomes the target, ringed with its health bar shown,
	/// blood splatters over the view and clears about a second later; without a target the ring hides.
	[Fact]
	public void J41_TargetRingAndBloodSplatter()
	{
		Game.newGame();
		Game.tap("BtnCameraMode");
		EngineRunner.step(20);
		GameActorNpc npc = Game.goblin(1.2f);
		Assert.True(Game.runUntil(() => npc.hasMeleeWeaponEquipped(), 60));
		TargetHilight ring = Game.any<TargetHilight>();
		SimpleGUIElement splatter = Game.find<SimpleGUIElement>("GuiBloodSplatter"), bar = ring.targetHealthBar;
		Assert.Null(p.actorTarget);
		for (int i = 0; i < 10 && !splatter.isEnabled; i++) { p.setCurrentHealth(p.getMaxHealth()); p.onHit(npc.currentWeapon); }
		Assert.True(splatter.isEnabled, "no blood splatter");
		Assert.Same(npc, p.actorTarget);
		EngineRunner.step();
		Assert.True(ring.renderer.enabled && bar.isEnabled && ring.targetHealthBarBg.isEnabled);
		Assert.Equal(npc.transform.position + npc.getCharacterController().center, ring.transform.position);
		Assert.Equal(npc.getCharacterController().radius * ring.sizeFactor, ring.transform.localScale.x, 3);
		Assert.True(Game.runUntil(() => !splatter.isEnabled, 200), "blood splatter stays");
		p.clearTarget();
		EngineRunner.step();
		Assert.False(ring.renderer.enabled || bar.isEnabled);
		Game.noExceptions();
	}

	/// A fire gem set in the sword: its enhancement's hit effect flares where the swing strikes.
	[Fact]
	public void J50_EnhancementActsOnHit()
	{
		Game.newGame();
		ItemInstance sword = p.inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		string msg;
		Assert.True(sword.addEnhancement(new ItemEnhancement(ItemDefMgr.getItemDef("FireGem"), 2), out msg));
		Assert.Equal("FireGemHit", p.currentWeapon.getHitEffectPoolName());
		Assert.True(ObjectPoolMgr.instance.hasPool("FireGemHit"));
		GameActorNpc npc = Game.goblin(1.2f);
		int hp = npc.currentHealth;
		SimplePushButton attack = Game.find<SimplePushButton>("BtnAttack");
		Game.tap(attack);
		Assert.True(Game.runUntil(() => p.timerAttack.isReady(), 60));
		Game.tap(attack);
		Assert.True(Game.runUntil(() => npc.currentHealth < hp, 60), "the swing did not hurt the goblin");
		GameObject flare = GameObject.Find("FireGemHit");
		Assert.True(flare != null, "no fire flare");
		Assert.True(Vector3.Distance(flare.transform.position, npc.transform.position) < 2f);
		Assert.Equal(1, sword.listEnhancements[0].currentCharges); // each hit spends a charge
		Game.noExceptions();
	}

	/// A criminal in the jail cell earns reputation toward 300 (at most 25 every 10 seconds) and is fed; once no
	/// longer a criminal, the cell door opens.
	[Fact]
	public void J58_ReleaseThroughCell()
	{
		Game.newGame();
		Vector3 at = p.transform.position;
		KeyLock door = Game.place("CellDoor", at, go => go.AddComponent<KeyLock>().lockLevel = KeyLock.LockLevel.Impossible).GetComponent<KeyLock>();
		Game.place("Jail", at, go => go.AddComponent<Jail>().cellLock = door);
		p.modifyReputation(270 - p.getReputation());
		p.setHungerLevel(8);
		Assert.Equal(0.5f, p.getHungerRegenerationFactor());
		Game.place("JailCell", at, go => { go.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f); go.AddComponent<JailCell>(); });
		EngineRunner.step();
		Assert.Equal(295, p.getReputation());
		Assert.Equal(1f, p.getHungerRegenerationFactor()); // fed
		Assert.True(door.isLocked());
		float t = Time.time;
		Game.runUntil(() => Time.time > t + 9.5f, 900);
		Assert.True(door.isLocked());
		Assert.True(Game.runUntil(() => !door.isLocked(), 60), "not released");
		Assert.Equal(300, p.getReputation());
		Assert.False(p.isCriminal());
		Game.noExceptions();
	}

	static void stick(TouchPhase phase, Vector2 pos)
	{
		InputHandler.inputMode = InputHandler.InputMode.TOUCH;
		Input.setTouches(new Touch(1, pos, phase));
		EngineRunner.step();
		Input.setTouches();
	}

	/// Walking plays the footstep loop; standing or sneaking stops it.
	[Fact]
	public void J72_FootstepsWhileWalking()
	{
		Game.newGame();
		AudioSource steps = p.footstep.audio;
		Assert.False(steps.isPlaying);
		stick(TouchPhase.Began, new Vector2(100f, 100f));
		for (int i = 0; i < 10; i++) stick(TouchPhase.Moved, new Vector2(100f, 180f));
		Assert.True(steps.isPlaying, "no footsteps while walking");
		p.isSneaking = true;
		stick(TouchPhase.Moved, new Vector2(100f, 180f));
		Assert.False(steps.isPlaying, "footsteps while sneaking");
		p.isSneaking = false;
		stick(TouchPhase.Moved, new Vector2(100f, 180f));
		Assert.True(steps.isPlaying);
		stick(TouchPhase.Ended, new Vector2(100f, 180f));
		Assert.True(Game.runUntil(() => !steps.isPlaying, 30), "footsteps after stopping");
		Game.noExceptions();
	}
}
