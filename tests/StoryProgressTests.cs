using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// Story and progress jobs (J59-J60, J62-J67, J75-J77): dialog, quests, progression, reputation, achievements
/// and the pathfinding utilities.
public class StoryProgressTests
{
	/// An NPC from its prefab (as a level or a spawner places it), two metres in front of the player.
	static GameActorNpc npc(string id)
	{
		Transform p = GameActorPlayer.instance.transform;
		GameActorNpc npc = Game.npc(id, p.position + p.forward * 2f);
		if (id == "Perdis") npc.merchantLootDefId = "MerchantPerdis"; // the level's inspector value
		return npc;
	}

	static bool shown(Component panel)
	{
		return panel.GetComponent<SimpleGUIElement>().isEnabled;
	}

	/// The option buttons the dialog panel shows now, by their label.
	static SimplePushButton option(string text)
	{
		Assert.True(Game.runUntil(() => shown(GuiDialogOptionPanel.instance) && !GuiDialogOptionPanel.instance.isDone, 900), "no dialog options");
		return GuiDialogOptionPanel.instance.GetComponentsInChildren<SimplePushButton>()
			.FirstOrDefault(b => ((DialogOption)b.getDataObject()).getText() == text);
	}

	static void killed(GameActorNpc enemy)
	{
		Game.swingUntilDead(enemy);
		EngineRunner.step(2);
	}

	[Fact]
	public void J59_TalkToNpc()
	{
		Game.newGame();
		Game.activate(npc("Perdis"));
		SimplePushButton wares = option("Show me your wares.");
		Assert.True(CutScene.cutSceneIsRunning);
		Assert.NotNull(option("Is there any work?"));
		Assert.True(Game.find<SimpleGUIElement>("BtnBye").isEnabled);
		Assert.False(Game.find<SimpleGUIElement>("BtnTrain").isEnabled); // not a trainer
		Game.tap(wares);
		GuiInventoryTrade trade = GuiInventoryTrade.instance;
		Assert.True(Game.runUntil(() => trade.shopInventory.getAllItems().Count > 0, 300), "no trade");
		// Done goes back to the options, and Buy (shown by the selection) goes with the trade screen
		Game.tapItem(trade, trade.shopInventory.getAllItems()[0]);
		Assert.True(trade.btnBuy.isEnabled);
		Game.tap("BtnTrade" + DialogOption.CMD_TRADE_DONE);
		Assert.NotNull(option("Is there any work?"));
		Assert.False(trade.btnBuy.isEnabled);
		Game.noExceptions();
	}

	[Fact]
	public void J60_Quests()
	{
		GameActorPlayer player = Game.newGame();
		Game.travel("SouthAven"); // the backpack and its tabs open there
		Game.activate(npc("Perdis"));
		Game.tap(option("Is there any work?"));
		Assert.True(player.questMgr.isStepActive("Main", "GetReady"));
		Assert.Equal("Main", player.questMgr.getTrackedQuestId());
		option("Is there any work?");
		Game.tap("BtnBye");
		Assert.True(Game.runUntil(() => !CutScene.cutSceneIsRunning, 600), "dialog not ended");
		// automatic advance: the kill meets the step's condition on the next game tick
		killed(Game.goblin(1.2f));
		Assert.True(Game.runUntil(() => player.questMgr.isStepActive("Main", "FindLamil"), 200));
		player.questMgr.addQuest("Bread");
		// the quest list: track, then abandon (Main cannot be abandoned)
		Game.tap("BtnInventory");
		Game.tap("TabQuests");
		GuiQuestList list = Game.any<GuiQuestList>();
		SimpleGUIContainer c = list.GetComponent<SimpleGUIContainer>();
		Action selectBread = () => Game.tap(c.getChildren().Find(e => e.isEnabled && e.elemData1 == "Bread"));
		selectBread();
		Game.tap("BtnTrackQuest");
		Assert.Equal("Bread", player.questMgr.getTrackedQuestId());
		Game.tap("BtnAbandonQuest");
		Assert.Equal("You cannot abandon this quest.", MyGameMgr.getInstance().txtGameMessage.text); // Main is first now
		selectBread();
		Game.tap("BtnAbandonQuest");
		Game.tap(GuiConfirmDialog.instance.btnOK);
		Assert.False(player.questMgr.isStarted("Bread"));
		// the marker of the tracked step, in the scene it names
		player.questMgr.trackQuest("Main");
		Game.tap("TabContinue");
		GameActorNpc lamil = Game.npc("Lamil", player.transform.position - 2f * player.transform.forward); // behind, Perdis stands ahead
		Assert.Same(lamil.gameObject, player.questMgr.getTrackedQuestMarker());
		// complete: Lamil's option (shown only on step FindLamil) completes and rewards
		Game.activate(lamil);
		Game.tap(option("The goblin is dead."));
		Assert.True(player.questMgr.isComplete("Main"));
		Assert.True(Game.runUntil(() => player.inventory.findItembyId("Lockpick") != null, 600));
		Game.noExceptions();
	}

	[Fact]
	public void J62_XpAndLevelUp()
	{
		GameActorPlayer player = Game.newGame();
		float xp = 0f;
		// goblins killed with the sword until a level's worth (100) comes in
		for (int i = 0; i < 5 && player.level == 1; i++) {
			player.transform.position += player.transform.right * 3f; // a goblin on the same spot would be the dead one (its id)
			GameActorNpc goblin = Game.goblin(1.2f);
			player.applyHealthChange(-5, null);
			Game.swingUntilDead(goblin);
			xp += MyGameMgr.calcXpNpcKill(1, goblin.level, 50f);
		}
		Assert.Equal(2, player.level);
		Assert.Equal(xp - 100f, player.xp, 3);
		Assert.Equal(1, player.attMgr.attributePointsToSpend);
		Assert.Equal(1, player.talentMgr.talentPointsToSpend);
		Assert.Equal(player.getMaxHealth(), player.currentHealth);
		Game.noExceptions();
	}

	[Fact]
	public void J63_SpendAttributePoints()
	{
		GameActorPlayer player = Game.newGame();
		Game.travel("SouthAven"); // the backpack and its tabs open there
		player.addXP(100);
		float agility = player.attMgr.getAttribute(Attribute.AttributeId.AGILITY).getBaseValue();
		Game.tap("BtnInventory"); // the paused menu
		Game.tap("BtnStats");
		Game.tap("TxtAttAGILITY");
		Game.tap("BtnIncreaseAtt");
		Assert.Equal(agility + 1, player.attMgr.getAttribute(Attribute.AttributeId.AGILITY).getBaseValue());
		Assert.Equal(0, player.attMgr.attributePointsToSpend);
		Game.noExceptions();
	}

	[Fact]
	public void J64_SkillsImproveThroughUse()
	{
		GameActorPlayer player = Game.newGame();
		GameActorNpc goblin = npc("GoblinGrunt");
		int magic = player.attMgr.getAttributeValueInt(Attribute.AttributeId.MAGIC);
		for (int i = 0; i < 200 && player.attMgr.getAttributeValueInt(Attribute.AttributeId.MAGIC) == magic; i++)
			goblin.onHitAbility(player, 0, 0f);
		Assert.Equal(magic + 1, player.attMgr.getAttributeValueInt(Attribute.AttributeId.MAGIC));
		Game.noExceptions();
	}

	[Fact]
	public void J65_Talents()
	{
		GameActorPlayer player = Game.newGame();
		Game.travel("SouthAven"); // the backpack and its tabs open there
		player.addXP(100);
		Game.tap("BtnInventory");
		Game.tap("TabTalents");
		SimpleGUIContainer list = Game.any<GuiTalentsPanel>().GetComponent<SimpleGUIContainer>();
		Game.tap(list.getChildren()[0]);
		Assert.Equal(0, list.getSelectionIndex());
		Game.tap("BtnIncreaseTalent");
		Assert.Equal(0, player.talentMgr.getTalentInstance("Toughness").rank);
		Assert.Equal(0, player.talentMgr.talentPointsToSpend);
		Game.noExceptions();
	}

	[Fact]
	public void J66_Reputation()
	{
		GameActorPlayer player = Game.newGame();
		player.modifyReputation(5000);
		Assert.Equal(1000, player.getReputation());
		player.modifyReputationWithMax(-100, Factions.FactionStandingId.HATED); // a witnessed crime
		Assert.Equal(Factions.FactionStandingId.HATED, player.getReputation());
		player.modifyReputation(-5000);
		Assert.Equal(0, player.getReputation());
		Game.noExceptions();
	}

	[Fact]
	public void J67_Achievements()
	{
		GameActorPlayer player = Game.newGame();
		Assert.False(AchievementMgr.isSocialActive); // the stand-in never signs in
		killed(npc("GoblinGrunt"));
		Assert.Equal(1, player.achievementMgr.getAchievementQuantity("KILL_GoblinGrunt"));
		player.setReputation(900);
		Assert.False(player.achievementMgr.verifyAchievement("SOCIAL_Legendary"));
		Game.noExceptions();
	}

	[Fact]
	public void J75_ObjExporter()
	{
		Mesh m = new Mesh();
		m.name = "tri";
		m.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up };
		m.normals = new[] { Vector3.back, Vector3.back, Vector3.back };
		m.uv = new[] { Vector2.zero, Vector2.right, Vector2.up };
		m.triangles = new[] { 0, 1, 2 };
		string file = Path.Combine(Path.GetTempPath(), "t5-" + Guid.NewGuid().ToString("N") + ".obj");
		Pathfinding.Serialize.ObjExporter.MeshToFile(m, file);
		string[] lines = File.ReadAllLines(file).Where(l => l != "").ToArray();
		File.Delete(file);
		Assert.Equal(new[] { "g tri", "v 0 0 0", "v 1 0 0", "v 0 1 0", "vn 0 0 -1", "vn 0 0 -1", "vn 0 0 -1", "vt 0 0", "vt 1 0", "vt 0 1", "f 1/1/1 2/2/2 3/3/3" }, lines);
	}

	[Fact]
	public void J76_ParallelFor()
	{
		int[] hits = new int[1003];
		Pathfinding.Threading.Parallel.For(0, 1003, i => System.Threading.Interlocked.Increment(ref hits[i]));
		Assert.All(hits, h => Assert.Equal(1, h));
		int[] stepped = new int[100];
		Pathfinding.Threading.Parallel.For(1, 100, 3, i => System.Threading.Interlocked.Increment(ref stepped[i]));
		for (int i = 0; i < 100; i++) Assert.Equal(i % 3 == 1 ? 1 : 0, stepped[i]);
	}

	[Fact]
	public void J77_LockFreeStack()
	{
		var stack = new Pathfinding.Util.LockFreeStack();
		Pathfinding.Path[] paths = Enumerable.Range(0, 400).Select(i => new Pathfinding.Path()).ToArray();
		System.Threading.Tasks.Parallel.ForEach(paths, stack.Push);
		var popped = new List<Pathfinding.Path>();
		for (Pathfinding.Path p = stack.PopAll(); p != null; p = p.next) popped.Add(p);
		Assert.Equal(paths.Length, popped.Distinct().Count());
		Assert.Null(stack.PopAll());
	}

	[Fact]
	public void StoryProgressRules_DialogQuestXpTalents()
	{
		GameActorPlayer player = Game.newGame();
		// dialog links and conditions
		DialogOption reward = DialogDefMgr.getDialogDef("LamilGreet").dialogOptions[1];
		Assert.Same(DialogDefMgr.getDialogDef("LamilReward"), reward.getChildDialogDef());
		Assert.False(reward.isConditionsMet());
		DialogOption work = DialogDefMgr.getDialogDef("PerdisGreet").dialogOptions[1];
		Assert.True(work.isConditionsMet());
		Assert.Equal("GoblinThreat", NpcDefMgr.getNpcDef("GoblinGrunt").getCurrentDialogId());
		player.achievementMgr.ensureAchievement("GoblinPaid");
		Assert.Equal("GoblinPaid", NpcDefMgr.getNpcDef("GoblinGrunt").getCurrentDialogId());
		// quest steps: Bread advances on its item condition, once per tick, and stops at the last step
		player.questMgr.addQuest("Main");
		player.questMgr.addQuest("Bread");
		Assert.False(work.isConditionsMet());
		player.questMgr.onUpdateQuests();
		Assert.True(player.questMgr.isStepActive("Bread", "Fetch"));
		player.inventory.addItemInstance(ItemDefMgr.getItemDef("Bread"));
		player.questMgr.onUpdateQuests();
		player.questMgr.onUpdateQuests();
		Assert.True(player.questMgr.isStepActive("Bread", "Eat"));
		Assert.True(player.questMgr.isEnded("Bread"));
		player.questMgr.getQuestInstance("Main").setActiveStep("FindLamil");
		Assert.True(reward.isConditionsMet());
		// several levels gained at once carry the rest over
		player.addXP(90);
		player.addXP(230);
		Assert.Equal(4, player.level);
		Assert.Equal(20f, player.xp, 3);
		// talent requirements: character level and attribute base
		Assert.True(player.talentMgr.canIncreaseTalentRank("Toughness"));
		player.talentMgr.increaseTalentRank("Toughness");
		Assert.True(player.talentMgr.canIncreaseTalentRank("Toughness"));
		player.talentMgr.increaseTalentRank("Toughness");
		Assert.False(player.talentMgr.canIncreaseTalentRank("Toughness"));
		Assert.False(player.talentMgr.canIncreaseTalentRank("BladeMaster"));
		player.attMgr.getAttribute(Attribute.AttributeId.BLADE).modifyBase(10f);
		Assert.True(player.talentMgr.canIncreaseTalentRank("BladeMaster"));
	}
}
