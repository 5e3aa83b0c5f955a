using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The guides the player meets (J68: every tutorial, each step advanced by what the player does and shown once)
/// and the stats and progress screens (J62, J63, J65, J67): the texts show the player's real values.
/// </summary>
public class StoryGuideTests
{
	static GameActorPlayer player { get { return GameActorPlayer.instance; } }

	static bool done(string stepId) { return player.achievementMgr.verifyAchievement("__Tutorial" + stepId); }

	/// A tutorial as a level holds it: a trigger box where the player stands, its steps built in Start.
	static Tutorial place(Type type, string id, List<TutorialStep> steps)
	{
		return (Tutorial)Game.place(type.Name, player.transform.position, go => {
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = Vector3.one * 4f;
			Tutorial t = (Tutorial)go.AddComponent(type);
			t.tutorialId = id;
			if (steps != null) t.listSteps = steps;
		}).GetComponent(type);
	}

	/// A press (or release) of a HUD button where the player's finger is.
	static void press(string name, bool down)
	{
		Input.mousePosition = Game.find<SimpleGUIElement>(name).r.getCenter();
		Input.setMouseButton(0, down);
		EngineRunner.step();
	}

	/// What the player does on each step until the tutorial records it.
	static void play(string stepId)
	{
		switch (stepId) {
		case "Combat": // slowed, weapons drawn; only an attack ends it
			Assert.Equal(0.3f, Time.timeScale);
			Assert.False(player.sheathedWeapons);
			Assert.True(Game.runUntil(() => player.timerAttack.isReady(), 120));
			Assert.False(done(stepId));
			Game.tap("BtnAttack");
			break;
		case "Blocking": // slowed; a block ends it 0.8 s later, well before its 3 s time-out
			Assert.Equal(0.3f, Time.timeScale);
			press("BtnBlock", true);
			Assert.True(Game.runUntil(() => done(stepId), 100), "block did not end the step");
			press("BtnBlock", false);
			break;
		case "Health": case "Energy": // slowed, the bar explained is shown
			Assert.Equal(0.4f, Time.timeScale);
			Assert.True(Game.find<SimpleGUIElement>(stepId == "Health" ? "StatusHealth" : "StatusMana").isEnabled);
			Game.tap(InfoPanel.instance.elemBtnOK);
			break;
		case "ViewInventory": // ends when the backpack screen is open
			Game.tap("BtnInventory");
			break;
		case "EquipSword": { // ends when the player equips the sword from the backpack
			GuiInventoryEquip equip = Game.any<GuiInventoryEquip>();
			Game.tapItem(equip, player.inventory.findItembyId("IronLongsword"));
			Game.tap(equip.btnEquip);
			break;
		}
		default: // a message the player reads and closes
			Assert.Equal(1f, Time.timeScale);
			Game.tap(InfoPanel.instance.elemBtnOK);
			break;
		}
	}

	[Theory]
	[InlineData("TutorialIntro", "Movement", "SwipeToLook", "AutoRun", "Jumping", "ViewStyle")]
	[InlineData("TutorialCombat", "Combat")]
	[InlineData("TutorialBlocking", "Blocking")]
	[InlineData("TutorialHealthAndEnergy", "Health", "Energy")]
	[InlineData("TutorialInventory", "BtnInventory")]
	[InlineData("TutorialStealth", "Stealth")]
	[InlineData("Tutorial", "ViewInventory", "EquipSword")]
	public void J68_EveryTutorial(string type, params string[] steps)
	{
		Game.newGame();
		Func<List<TutorialStep>> list = () => null;
		if (type == "Tutorial") { // a level's own steps, where the backpack may be opened
			Game.travel("SouthAven");
			player.inventory.addItemInstance(ItemDefMgr.getItemDef("IronLongsword"));
			list = () => new List<TutorialStep> {
				new TutorialStepViewGuiContainer("ViewInventory", "Open your backpack.", "GuiInventoryEquip"),
				new TutorialStepEquipItem("EquipSword", "Equip the sword.", "IronLongsword") };
		}
		Type t = typeof(Tutorial).Assembly.GetType(type);
		place(t, type, list());
		List<string> texts = new List<string>();
		foreach (string step in steps) {
			Assert.True(Game.runUntil(() => InfoPanel.instance.isShown() && !texts.Contains(InfoPanel.instance.txt.text), 200), step + " not shown");
			texts.Add(InfoPanel.instance.txt.text);
			play(step);
			Assert.True(Game.runUntil(() => done(step), 30), step + " not done");
		}
		if (type == "Tutorial") Game.tap("TabContinue"); // the player closes the backpack
		EngineRunner.step(2);
		Assert.False(InfoPanel.instance.isShown());
		Assert.Equal(1f, Time.timeScale);
		// met again (a later visit, another trigger), every step seen is skipped
		place(t, type, list());
		Assert.False(Game.runUntil(() => InfoPanel.instance.isShown(), 90));
		Game.noExceptions();
	}

	static string text(string name) { return Game.find<SimpleGUIElement>(name).getTextElement().text; }

	[Fact]
	public void J63_StatsScreens()
	{
		GameActorPlayer p = Game.newGame();
		Game.travel("SouthAven"); // the backpack and its tabs open there
		p.addXP(150); // level 2 with 50 XP and one attribute point to spend
		p.applyHealthChange(-5, null);
		p.setReputation(350);
		GameActorNpc goblin = Game.npc("GoblinGrunt", p.transform.position + p.transform.forward * 2f);
		goblin.applyHealthChange(-goblin.getMaxHealth() / 4, null);
		p.setTarget(goblin);
		EngineRunner.step(20);
		Assert.Equal(50, Game.find<StatusBarXP>("StatusXP").varPercent);
		Assert.Equal((int)(100f * goblin.currentHealth / goblin.getMaxHealth()), Game.find<StatusBarTargetHealth>("StatusTargetHealth").varPercent);

		Game.tap("BtnInventory"); // the paused menu
		Game.tap("TabStats");
		EngineRunner.step();
		Assert.Equal(MyGameMgr.LAYER_POST_GUI, p.getGameModel().gameObject.layer); // the player model beside the stats
		Assert.Equal("Level 2", text("TxtLevel"));
		Assert.Equal("Health  " + (p.getMaxHealth() - 5) + " / " + p.getMaxHealth(), text("TxtHealth"));
		Assert.Equal("Energy  " + p.currentMana + " / " + p.getMaxMana(), text("TxtMana"));
		Assert.Equal("Reputation: 350\n(Neutral)", text("TxtReputation"));
		Func<Attribute.AttributeId, int> att = id => p.attMgr.getAttributeValueInt(id);
		int str = att(Attribute.AttributeId.STRENGTH);
		Assert.Equal("Strength\t\t" + str + "\t\tAgility\t\t" + att(Attribute.AttributeId.AGILITY) + "\n", text("TxtAttributes").Split('\n')[0] + "\n");
		Assert.Equal(3, text("TxtAttributes").Split('\n').Length); // two a row
		Assert.Equal("Strength", text("TxtStrengthDesc"));
		Assert.Equal((str + 10).ToString(), text("TxtStrengthValue"));
		Assert.Equal("Agility: " + (att(Attribute.AttributeId.AGILITY) + 10), text("TxtAgility"));
		string blade = att(Attribute.AttributeId.BLADE).ToString();
		Assert.Equal("Blade" + new string(' ', 20 - 5 - blade.Length) + blade, text("BtnSkillBlade"));

		// the point left to spend: its button leads to the attribute screen, which returns to the stats
		Game.tap("BtnSpendPoints");
		Assert.True(Game.find<SimpleGUIElement>("GuiIncreaseAttsPanel").isEnabled);
		Game.tap("BtnIncreaseAtt");
		Assert.Equal((str + 11).ToString(), text("TxtStrengthValue"));
		Assert.False(Game.find<SimpleGUIElement>("BtnSpendPoints").isEnabled);

		Game.tap("TabInventory");
		GuiInventoryEquip equip = Game.any<GuiInventoryEquip>();
		p.inventory.setGold(p.inventory.getGold() + 25);
		Game.tap("BtnRefreshInventory");
		Assert.Equal(p.inventory.getGold().ToString(), equip.elemGold.getTextElement().text);
		Game.tap("TabContinue");
		Assert.Equal(MyGameMgr.LAYER_PLAYER_MODEL, p.getGameModel().gameObject.layer);
		Game.noExceptions();
	}
}
