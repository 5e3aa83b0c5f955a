using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The GUI and world parts that jobs hand control to through their own fields and base classes: the streamed
/// root's colliders (J19), the quick-slot wheel and the HUD's game panel (J48), the dialog options' press effects
/// (J59), a map position without its own area (J69) and the flat world map (J14).
/// </summary>
public class GuiMoreTests
{
	static GameActorPlayer player { get { return GameActorPlayer.instance; } }

	/// A HUD object as the StartGame scene holds it: its inspector fields set, then known to the GUI and shown.
	static GameObject hud(string name, System.Action<GameObject> setup)
	{
		GameObject go = Game.place(name, Vector3.zero, g => { g.tag = "GuiGame"; g.layer = MyGameMgr.LAYER_GUI0; setup(g); });
		SimpleGUI.instance.notifyGuiObject(go);
		SimpleGUI.instance.showElementsWithTag("GuiGame");
		return go;
	}

	/// A finger pressed on the element, moved dy pixels up the screen (none: a tap), and lifted.
	static void drag(SimpleGUIElement e, float dy)
	{
		Vector2 at = e.r.getCenter();
		Game.drag(false, at, at + new Vector2(0f, dy));
	}

	[Fact]
	public void J19_StreamedRootRestoresColliders()
	{
		Game.boot();
		EngineRunner.registerScene("NodeStreamRoot_Node2", () => {
			GameObject root = new GameObject("NodeStreamRoot_Node2");
			root.AddComponent<NodeRootInfo>().objRestoreMeshCollider = new[] { Build.obj("Wall", root), Build.obj("Floor", root) };
		});
		GameObject nodeObj = new GameObject("Node2");
		nodeObj.transform.position = player.transform.position;
		nodeObj.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
		nodeObj.AddComponent<NodeStream>().distActivate = 10f;
		GameObject wall = null, floor = null;
		Assert.True(Game.runUntil(() => (wall = GameObject.Find("Wall")) != null, 200), "root not streamed");
		floor = GameObject.Find("Floor");
		// one collider each half second, in the listed order
		Assert.True(Game.runUntil(() => wall.GetComponent<MeshCollider>() != null, 40));
		Assert.Null(floor.GetComponent<MeshCollider>());
		Assert.True(Game.runUntil(() => floor.GetComponent<MeshCollider>() != null, 40));
		Game.noExceptions();
	}

	[Fact]
	public void J48_QuickWheel()
	{
		Game.newGame();
		player.inventory.addItemInstance(ItemDefMgr.getItemDef("IronLongsword"));
		player.inventory.addItemInstance(ItemDefMgr.getItemDef("HealthPotion"));
		System.Func<int> potions = () => player.inventory.getAllItems().Where(i => i.def.id == "HealthPotion").Sum(i => i.currentQuantity);
		int before = potions();
		// the wheel's slots hold linked items (as the action panel's slots do)
		SelectWheel wheel = hud("QuickWheel", g => {
			SelectWheel w = g.AddComponent<SelectWheel>();
			w.relPos = new Vector2(0.3f, 0.5f);
			w.anchorPoint = SimpleGUIElement.AnchorPoint.CENTER;
			w.size = new Vector2(0.6f, 0.6f);
			w.guiLayer = 10;
			w.wheelElements = new[] { "HealthPotion", "IronLongsword" }.Select(id => {
				SimpleQuad q = Build.obj("Wheel" + id, g).AddComponent<SimpleQuad>();
				q.elemData1 = "Link";
				q.elemData2 = id;
				return (SimpleGUIElement)q;
			}).ToArray();
			g.AddComponent<WheelListener>();
		}).GetComponent<SelectWheel>();
		// the HUD panel shows Attack only with a weapon in hand
		hud("GamePanel", g => {
			GamePanel p = g.AddComponent<SimpleGUIContainer>().gameObject.AddComponent<GamePanel>();
			p.elemAttack = Game.find<SimpleGUIElement>("BtnAttack");
			p.elemJump = Game.find<SimpleGUIElement>("BtnJump");
			p.elemMagic = Game.find<SimpleGUIElement>("BtnMagic");
		});
		System.Func<bool> attackShown = () => {
			SimpleGUI.instance.showOnlyElementsWithTag("GuiGame");
			EngineRunner.step();
			return Game.find<SimpleGUIElement>("BtnAttack").isEnabled;
		};
		Assert.Equal(0, wheel.elemInt);
		Assert.Equal(Vector3.zero, wheel.wheelElements[1].transform.localScale);

		drag(wheel, 12f); // swipe up: the next slot, and its item linked
		Assert.Equal(1, wheel.elemInt);
		Assert.Equal("IronLongsword", player.inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY).def.id);
		Assert.True(attackShown());
		drag(wheel, 0f); // a tap: the shown slot again, the sword put away
		Assert.Null(player.inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY));
		Assert.False(attackShown());
		drag(wheel, -12f); // swipe down: back to the potion, drunk
		Assert.Equal(0, wheel.elemInt);
		Assert.Equal(before - 1, potions());
		Game.noExceptions();
	}

	[Fact]
	public void J59_DialogOptionPressEffects()
	{
		Game.newGame();
		Transform p = player.transform;
		Game.activate(Game.npc("Perdis", p.position + p.forward * 2f));
		Assert.True(Game.runUntil(() => GuiDialogOptionPanel.instance.GetComponentsInChildren<SimplePushButton>().Any(b => b.isEnabled), 900), "no options");
		SimplePushButton option = GuiDialogOptionPanel.instance.GetComponentsInChildren<SimplePushButton>().First(b => b.isEnabled);
		Input.mousePosition = option.r.getCenter();
		Input.setMouseButton(0, true);
		EngineRunner.step();
		Assert.Equal(GuiDialogProgress.PRESSED, option.color);
		Input.setMouseButton(0, false);
		EngineRunner.step(30); // the tint fades back
		Assert.Equal(Color.white, option.color);
		Game.noExceptions();
	}

	[Fact]
	public void J69_MapPositionInsideAnotherRegion()
	{
		Game.newGame();
		// a house interior: the player is drawn at its door on the region around it
		Vector3 door = player.transform.position + new Vector3(30f, 0f, -50f);
		Game.place("HouseInterior", player.transform.position, g => {
			BoxCollider box = g.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(4f, 4f, 4f);
			MapLocalPosition pos = g.AddComponent<MapLocalPosition>();
			pos.masterRegion = Game.find<MapLocalRegion>("MapRegion");
			pos.tPlayerRegionPosition = Build.obj("HouseDoor", g).transform;
			pos.tPlayerRegionPosition.position = door;
			pos.groupId = "world";
		});
		EngineRunner.step(2);
		Game.tap("CompassButton");
		Assert.Equal(new Vector2((door.x + 1000f) / 2000f, (door.z + 1000f) / 2000f), GuiMapLocalOverlay.instance.playerMapPos);
		Game.noExceptions();
	}

	[Fact]
	public void J14_FlatWorldMapTravel()
	{
		Game.newGame();
		Game.travel("EasternForest");
		player.achievementMgr.ensureAchievement(AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.LOCATION, "SouthAven"));
		Game.tap("BtnInventory");
		Game.tap("TabMapFlat");
		GuiMapWorldOverlay map = Game.any<GuiMapWorldOverlay>();
		SimplePushButton[] shown = map.mapContainer.getChildren().OfType<SimplePushButton>().Where(b => b.isEnabled).ToArray();
		Assert.Equal(new[] { "EasternForest", "SouthAven" }, shown.Select(b => b.elemData2));
		Assert.False(map.travelContainer.isEnabled);
		Game.tap(shown[1]);
		Assert.Equal("South Aven", map.txtLoc.text);
		Assert.True(map.travelContainer.isEnabled);
		Game.tap(map.btnTravel);
		Assert.Equal("Travel to South Aven", GuiConfirmDialog.instance.txtConfirmMsg.text);
		Game.tap(GuiConfirmDialog.instance.btnOK);
		Assert.True(Game.runUntil(() => Application.loadedLevelName == "aven_city_scaled" && MyGameMgr.globalState == MyGameMgr.GlobalState.PLAY, 900), "not travelled");
		Game.noExceptions();
	}
}
