using UnityEngine;
using Xunit;

/// Cast magic (J43): each GameEffect class started the way the player starts it - a rune in the spell slot
/// and the magic button, a staff and the attack button, or a consumable on the quick slot.
public class PlayMagic
{
	static GameActorPlayer p;

	static void press(string button, bool down)
	{
		Input.mousePosition = Game.find<SimpleGUIElement>(button).r.getCenter();
		Input.setMouseButton(0, down);
		EngineRunner.step();
	}

	/// Equips the item (a rune, a weapon) as the inventory's Equip does.
	static void equip(string itemId)
	{
		p.inventory.addItemInstance(ItemDefMgr.getItemDef(itemId));
		p.equipItem(p.inventory.findItembyId(itemId));
		p.updateGuiIcons(true);
	}

	/// The rune in the spell slot, the magic button held for the given frames.
	static void cast(string rune, GameActor target, int holdFrames = 1)
	{
		equip(rune);
		if (target != null) p.setTarget(target);
		press("BtnMagic", true);
		EngineRunner.step(holdFrames);
		press("BtnMagic", false);
	}

	/// A consumable linked from the backpack (which the intro does not allow) and used from the quick slot; setup
	/// runs after the travel.
	static void use(string itemId, System.Action setup = null)
	{
		Game.travel("SouthAven");
		if (setup != null) setup();
		Game.useFromQuickSlot(p.inventory.addItemInstance(ItemDefMgr.getItemDef(itemId)));
	}

	/// A staff drawn with the first press of the attack button, then charged and released at the target.
	static void shootStaff(string staff, GameActor target)
	{
		equip(staff);
		Game.tap("BtnAttack");
		Assert.Equal(GameActor.CombatState.MAGIC_IDLE, p.combatState);
		p.setTarget(target);
		Assert.True(Game.runUntil(() => p.timerAttack.isReady(), 60));
		press("BtnAttack", true);
		EngineRunner.step(5);
		press("BtnAttack", false);
	}

	[Theory]
	[InlineData("IceRune")]
	[InlineData("FlameRune")]
	[InlineData("LightningRune")]
	[InlineData("ExpulsionRune")]
	[InlineData("TelekinesisRune")]
	[InlineData("PowerRune")]
	[InlineData("PowerRuneUnarmed")]
	[InlineData("EnergyPotion")]
	[InlineData("XpPotion")]
	[InlineData("GoldChest")]
	[InlineData("TalentScroll")]
	[InlineData("ApprenticeStaff")]
	[InlineData("FireStaff")]
	public void J43_CastByEffect(string item)
	{
		p = Game.newGame();
		int mana = p.currentMana;
		GameActorNpc g;
		int hp;
		switch (item) {
		case "IceRune": // the bolt hurts and freezes; the spell costs energy
			g = Game.goblin(4f);
			hp = g.currentHealth;
			cast(item, g);
			Assert.True(Game.runUntil(() => g.isFrozen(), 90), "not frozen");
			Assert.True(g.currentHealth < hp && p.currentMana < mana);
			break;
		case "FlameRune": // held: the spray burns what is in it once a second, its energy cost growing
			g = Game.goblin(2.5f);
			hp = g.currentHealth;
			cast(item, g, 150);
			Assert.True(g.currentHealth <= hp - 4, "spray did not burn twice");
			Assert.True(p.currentMana < mana - 5);
			Assert.Empty(p.gameEffectMgr.listGameEffects); // released: the spray ends
			break;
		case "LightningRune": // strikes foes within 10 m and knocks them down; one farther off is spared
			g = Game.goblin(4f);
			GameActorNpc far = Game.goblin(14f);
			hp = g.currentHealth;
			int hpFar = far.currentHealth;
			cast(item, g);
			Assert.True(Game.runUntil(() => g.currentHealth < hp, 90), "not struck");
			Assert.True(g.isKnockedDown());
			Assert.Equal(hpFar, far.currentHealth);
			break;
		case "ExpulsionRune": // throws the foe ahead away from the caster
			g = Game.goblin(2f);
			float d0 = Vector3.Distance(g.transform.position, p.transform.position);
			cast(item, g);
			Assert.True(Game.runUntil(() => g.isRagdoll(), 60), "not thrown");
			EngineRunner.step(10);
			Assert.True(Vector3.Distance(g.transform.position, p.transform.position) > d0 + 0.5f, "not pushed away");
			Assert.Equal(mana - p.getManaCost(10), p.currentMana);
			break;
		case "TelekinesisRune": // held: a loose body in the beam floats without gravity, the caster stands still
			GameObject crate = Game.place("Crate", p.transform.position + p.transform.forward * 3f + Vector3.up, go => {
				go.layer = MyGameMgr.LAYER_WORLD_PHYSICS;
				go.AddComponent<BoxCollider>();
				go.AddComponent<Rigidbody>();
			});
			equip(item);
			press("BtnMagic", true);
			EngineRunner.step(40);
			Assert.False(crate.rigidbody.useGravity, "not lifted");
			Assert.NotEmpty(p.gameEffectMgr.listGameEffects);
			press("BtnMagic", false);
			EngineRunner.step(3);
			Assert.True(crate.rigidbody.useGravity, "not let go");
			break;
		case "PowerRune": // a crushing blow: the melee bonus for the swing, and the legendary sword's wave kills at range
			equip("Ravensword");
			g = Game.goblin(5f);
			cast(item, g);
			Assert.True(Game.runUntil(() => p.timePowerAttackBonus > Time.time, 60), "no power attack");
			Assert.Equal(100f, p.powerAttackAttMod);
			Assert.True(Game.runUntil(() => g.isDead(), 120), "the wave did not kill");
			break;
		case "PowerRuneUnarmed": // without a melee weapon the blow is refused and costs nothing
			p.inventory.unequip(Inventory.EquipSlot.PRIMARY);
			cast("PowerRune", null);
			EngineRunner.step(30);
			Assert.Equal("You need a melee weapon.", GameEventLog.instance.txtEvent.text);
			Assert.Equal(mana, p.currentMana);
			break;
		case "EnergyPotion": // restores half the energy, and the potion is used up
			use(item, () => p.setCurrentMana(0));
			Assert.Equal(p.getMaxMana() / 2, p.currentMana);
			Assert.Null(p.inventory.findItembyId(item));
			break;
		case "XpPotion": // 100 experience, a level's worth at the start
			int level = p.level;
			use(item);
			Assert.Equal(level + 1, p.level);
			Assert.Null(p.inventory.findItembyId(item));
			break;
		case "GoldChest":
			int gold = p.inventory.getGold();
			use(item);
			Assert.Equal(gold + 1000, p.inventory.getGold());
			break;
		case "TalentScroll":
			int points = p.talentMgr.talentPointsToSpend;
			use(item);
			Assert.Equal(points + 2, p.talentMgr.talentPointsToSpend);
			break;
		case "ApprenticeStaff": // the bolt flies from the staff and hurts the target
			g = Game.goblin(5f);
			hp = g.currentHealth;
			shootStaff(item, g);
			Assert.True(Game.runUntil(() => Object.FindObjectOfType(typeof(GameTriggerProjectile)) != null, 60), "no bolt");
			Assert.True(Game.runUntil(() => g.currentHealth < hp, 60), "the bolt missed");
			break;
		case "FireStaff": // the fire bomb explodes on the target: hurt and thrown down
			g = Game.goblin(5f);
			hp = g.currentHealth;
			shootStaff(item, g);
			Assert.True(Game.runUntil(() => g.currentHealth < hp, 90), "no explosion");
			Assert.True(g.isKnockedDown());
			break;
		}
		Game.noExceptions();
	}
}
