using UnityEngine;
using Xunit;

/// <summary>
/// The parts of J32 (turning the model on the customise screen), J45 (a level's conditional NPC states) and J48
/// (an item that changes the model's material; the inventory model posed on real time) the other tests leave out.
/// </summary>
public class OptionsCharacterMore
{
	/// A finger pressed, moved through the points and lifted.
	static void drag(params Vector2[] path)
	{
		InputHandler.inputMode = InputHandler.InputMode.TOUCH;
		for (int i = 0; i <= path.Length; i++) {
			Vector2 at = path[Mathf.Min(i, path.Length - 1)];
			TouchPhase phase = i == 0 ? TouchPhase.Began : i == path.Length ? TouchPhase.Ended : TouchPhase.Moved;
			Input.setTouches(new Touch(0, at, phase, i == 0 || i == path.Length ? Vector2.zero : at - path[i - 1], 1));
			EngineRunner.step();
		}
		Input.setTouches();
		InputHandler.inputMode = InputHandler.InputMode.MOUSE_AND_KEY;
	}

	[Fact]
	public void J32_CustomizeScreenTurnsModel()
	{
		GameActorPlayer p = Game.newGame();
		p.transform.position = GameObject.Find("CutSceneCustomizeCharacter").transform.position;
		Assert.True(Game.runUntil(() => Game.find<SwipeLookCustomize>("SwipeLookCustomize").isEnabled, 200), "customise screen not shown");
		float yaw = p.transform.eulerAngles.y;
		Vector2 mid = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		// A swipe to the right in the middle of the screen turns the player (and the model shown) to the left.
		drag(mid, mid + new Vector2(30f, 0f), mid + new Vector2(60f, 0f), mid + new Vector2(90f, 0f));
		float turned = p.transform.eulerAngles.y;
		Assert.True(Mathf.DeltaAngle(yaw, turned) < -1f, "model not turned");
		// The turn is the actor's own facing: the look control does not swing it back.
		EngineRunner.step(10);
		Assert.Equal(turned, p.transform.eulerAngles.y, 2);
		Game.noExceptions();
	}

	/// A townsman whose level sets his states: he roams (radius 3) once the player has a game flag, else he works.
	[Fact]
	public void J45_LevelConfiguredStates()
	{
		GameActorPlayer p = Game.newGame();
		GameActorNpc n = Game.npc("Perdis", p.transform.position + p.transform.forward * 8f);
		ActorStateDataSimple radius = new ActorStateDataSimple();
		radius.fData = 3f;
		ActorStateConfig roam = new ActorStateConfig(), work = new ActorStateConfig();
		roam.conditions = new[] { new ConditionDef(ConditionDef.ConditionType.HAS_GAME_FLAG, "PerdisRoams", null, 0) };
		roam.stateId = ActorState.StateId.ROAM;
		roam.basicStateData = new[] { new BasicStateData { id = ActorState.StateId.ROAM, dataSimple = radius } };
		work.conditions = new ConditionDef[0];
		work.stateId = ActorState.StateId.WORK;
		work.basicStateData = new BasicStateData[0];
		n.gameObject.AddComponent<ConditionalStateConfig>().stateConfig = new[] { roam, work };
		ActorStateMgr ai = n.getStateMgr();
		Assert.True(Game.runUntil(() => ai.getCurrentStateId() == ActorState.StateId.WORK, 200), "not at work");
		Assert.Null(ai.getStateData(ActorState.StateId.ROAM));
		// The first config that holds wins: with the flag he roams with the level's radius.
		p.achievementMgr.ensureAchievement("PerdisRoams");
		Assert.True(Game.runUntil(() => ai.getCurrentStateId() == ActorState.StateId.ROAM, 200), "not roaming");
		Assert.Same(radius, ai.getStateData(ActorState.StateId.ROAM));
		Game.noExceptions();
	}

	[Fact]
	public void J48_EquipChangesMaterial()
	{
		Game.newGame();
		Game.travel("SouthAven");
		Inventory inv = GameActorPlayer.instance.inventory;
		ItemInstance armor = inv.findItembyId("FineNickel"); // worn from the start
		Game.tap("BtnInventory");
		EngineRunner.step(3);
		GameModel model = GameActorPlayer.instance.getGameModelEquip();
		Assert.Same(model, GameActorPlayer.instance.getGameModel());
		// The paused inventory model keeps its idle pose moving on real time.
		AnimationState idle = model.animation["idle"];
		float t = idle.time;
		EngineRunner.step(5);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(idle.enabled && idle.time > t, "idle pose stopped");
		// The worn armor has its Material element's material on the body mesh;
		// taking it off brings back the body's own, putting it on again the armor's.
		Material mat = (Material)Resources.Load(ItemDefMgr.RESOURCE_BASE_EQUIP + "FineNickel", typeof(Material));
		SkinnedMeshRenderer body = model.getSkinnedMeshRenderer();
		Assert.True(inv.isEquipped(armor));
		Assert.Same(mat, body.sharedMaterial);
		GuiInventoryEquip equip = Game.any<GuiInventoryEquip>();
		Game.tapItem(equip, armor);
		Game.tap(equip.btnUnequip);
		Assert.False(inv.isEquipped(armor));
		Assert.Equal("Diffuse", body.sharedMaterial.name);
		Game.tap(equip.btnEquip);
		Assert.Same(mat, body.sharedMaterial);
		Game.noExceptions();
	}
}
