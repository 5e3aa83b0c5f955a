using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the player does, through the host's scene builders: boot from the first scene,
/// taps on GUI elements, frames.
/// </summary>
public static class Game
{
	/// A fresh engine with an empty save folder and every scene registered.
	public static void reset()
	{
		EngineRunner.reset();
		// The same rolls every run, so a test never depends on luck.
		UnityEngine.Random.seed = 1;
		EngineRunner.exceptions.Clear();
		EngineRunner.setEditorForTest(false);
		// The game's own statics outlive a test, as they would not outlive a program run.
		MyGameMgr.globalState = MyGameMgr.GlobalState.MAIN_MENU;
		CutScene.cutSceneIsRunning = false;
		InputHandler.enableControllers = true; // the pad choice at boot
		CutScene.currentCutScene = null;
		foreach (string f in new[] { "timeLastTick", "isPaused" }) // the game clock's tick and pause
			typeof(GameMgr).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, f == "isPaused" ? (object)false : 0f);
		// The last test's save folder goes with the next test, the final one with the test run.
		removeSaveFolder();
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		EngineRunner.persistentDataPath = dir;
		EngineRunner.resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		Scenes.registerAll();
	}

	static Game()
	{
		AppDomain.CurrentDomain.ProcessExit += (s, e) => removeSaveFolder();
	}

	static void removeSaveFolder()
	{
		string dir = EngineRunner.persistentDataPath;
		if (dir != null && dir.StartsWith(Path.Combine(Path.GetTempPath(), "game-tests")) && Directory.Exists(dir))
			Directory.Delete(dir, true);
	}

	/// Boots from the logo scene to the main menu, as the program starts.
	public static void boot()
	{
		reset();
		Scenes.startFirstScene();
		Assert.True(runUntil(() => Application.loadedLevelName == "MainMenu"), "main menu not reached");
		EngineRunner.step(3);
		noExceptions();
	}

	/// A new game from the menu without saves (New, slot 0), played until the intro level runs with no cut scene.
	public static GameActorPlayer newGame()
	{
		boot();
		tap(find<SimplePushButton>("BtnSimpleNew"));
		tap(find<SimplePushButton>("BtnSlot0"));
		Assert.True(runUntil(() => Application.loadedLevelName == GameConfig.INTRO_SCENE && !CutScene.cutSceneIsRunning, 1000), "intro not reached");
		EngineRunner.step(10);
		return GameActorPlayer.instance;
	}

	/// Runs frames until the condition holds; false if it never does within maxFrames.
	public static bool runUntil(Func<bool> condition, int maxFrames = 600)
	{
		for (int i = 0; i < maxFrames; i++) {
			if (condition()) return true;
			EngineRunner.step();
		}
		return condition();
	}

	/// A player's tap (mouse press and release) on the middle of a GUI element.
	public static void tap(SimpleGUIElement elem) { tapAt(elem.r.getCenter()); }

	/// A tap on a screen point (what the GUI or the view has there takes it), and a frame for what it started
	/// (a dialog frees the other elements a frame after it closes).
	public static void tapAt(Vector2 pos)
	{
		Input.mousePosition = pos;
		Input.setMouseButton(0, true);
		EngineRunner.step();
		Input.setMouseButton(0, false);
		EngineRunner.step(2);
	}

	public static void tap(string objectName) { tap(find<SimpleGUIElement>(objectName)); }

	/// A finger on the boot screen's answer to the pad question (Yes or No), lifted the frame after.
	public static void answerPad(bool yes)
	{
		ControllerConfigure cc = any<ControllerConfigure>();
		Input.setTouches(new Touch(0, (yes ? cc.objYes : cc.objNo).guiTexture.GetScreenRect(cc.guiTextureCam).center, TouchPhase.Began));
		EngineRunner.step();
		Input.setTouches();
	}

	/// A tap on the entry of a shown inventory screen's list that holds the item, once a finger has dragged the
	/// list until the entry is in its area.
	public static void tapItem(GuiInventory gui, ItemInstance item)
	{
		int index = gui.getItemIndex(item);
		Assert.True(index >= 0, item.def.id + " not listed");
		SimpleGUIContainer list = gui.GetComponent<SimpleGUIContainer>();
		SimpleGUIElement entry = list.getChildren()[index];
		for (int i = 0; i < 10; i++) {
			entry.calcScreenRect();
			float y = entry.r.getCenter().y;
			if (y > list.r.bottom && y < list.r.top) break;
			Vector2 at = list.r.getCenter(), step = new Vector2(0f, y < list.r.bottom ? 8f : -8f);
			Vector2[] path = new Vector2[26];
			for (int f = 0; f < path.Length; f++) path[f] = at + step * f;
			drag(false, path);
			EngineRunner.step(30);
		}
		tap(entry);
	}

	/// The player turns to a world object with the mouse (as a desktop player looks around) until the look holds it
	/// under the reticle, then taps the activate button the look offers for it, or else the object itself.
	public static void activate(Component obj)
	{
		Transform cam = Camera.main.transform;
		SimpleText label = find<SimpleText>("TxtLookAt");
		float degPerFrame = GameActorPlayer.instance.getSwipeLook().sensitivity * EngineRunner.frameTime; // a unit of axis, one frame
		for (int i = 0; i < 5 && !label.text.StartsWith(obj.name); i++) {
			Vector3 to = Quaternion.LookRotation(obj.collider.bounds.center - cam.position).eulerAngles;
			Input.setAxis("Mouse X", Mathf.DeltaAngle(cam.eulerAngles.y, to.y) / degPerFrame);
			Input.setAxis("Mouse Y", Mathf.DeltaAngle(cam.eulerAngles.x, to.x) / degPerFrame);
			EngineRunner.step();
			Input.setAxis("Mouse X", 0f);
			Input.setAxis("Mouse Y", 0f);
			EngineRunner.step(40);
		}
		Assert.True(label.text.StartsWith(obj.name), obj.name + " not under the reticle");
		SimpleGUIElement button = find<SimpleGUIElement>("BtnActivate");
		if (button.isEnabled) tap(button);
		else tapAt(Camera.main.WorldToScreenPoint(obj.collider.bounds.center));
	}

	/// The item put on the first quick slot with the backpack's Link, then used with a tap on the slot.
	public static void useFromQuickSlot(ItemInstance item)
	{
		tap("BtnInventory");
		GuiInventoryEquip equip = any<GuiInventoryEquip>();
		tapItem(equip, item);
		tap(equip.btnLink);
		SimpleGUIElement slot = GameActorPlayer.instance.actionPanel.actionButtons[0];
		tap(slot);
		Assert.Equal(item.def.id, slot.elemData2);
		tap("TabContinue");
		tap(slot);
	}

	/// A press, moves and release at screen points (a finger on a phone, else the mouse).
	public static void drag(bool touch, params Vector2[] path)
	{
		InputHandler.inputMode = touch ? InputHandler.InputMode.TOUCH : InputHandler.InputMode.MOUSE_AND_KEY;
		for (int i = 0; i <= path.Length; i++) {
			Vector2 at = path[Mathf.Min(i, path.Length - 1)];
			TouchPhase phase = i == 0 ? TouchPhase.Began : i == path.Length ? TouchPhase.Ended : TouchPhase.Moved;
			if (touch) Input.setTouches(new Touch(0, at, phase, i == 0 || i == path.Length ? Vector2.zero : at - path[i - 1], 1));
			else { Input.mousePosition = at; Input.setMouseButton(0, phase != TouchPhase.Ended); }
			EngineRunner.step();
		}
		Input.setTouches();
		InputHandler.inputMode = InputHandler.InputMode.MOUSE_AND_KEY;
	}

	/// A press and release at the slider's relative position v.
	public static void slide(SimpleSlider s, float v)
	{
		Input.mousePosition = new Vector2(s.r.left + v * s.r.getWidth(), s.r.getCenter().y);
		Input.setMouseButton(0, true);
		EngineRunner.step();
		Input.setMouseButton(0, false);
		EngineRunner.step();
	}

	/// Fast travel to a location, played until its level runs.
	public static void travel(string locationId)
	{
		LocationDef def = LocationDefMgr.getLocationDef(locationId);
		MyGameMgr.getInstance().travelToLocation(def, 0f);
		Assert.True(runUntil(() => Application.loadedLevelName == def.sceneName && Time.timeScale > 0f, 900), "not in " + def.sceneName);
		EngineRunner.step(10);
	}

	/// An object of the level as the editor saves it: inactive while its parts and inspector fields are set, then woken.
	public static GameObject place(string name, Vector3 pos, Action<GameObject> setup)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = pos;
		setup(go);
		Build.serialized(go).SetActive(true);
		return go;
	}

	/// An NPC from its prefab (as a level or a spawner places it), named after it.
	public static GameActorNpc npc(string id, Vector3 pos)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(GameActorNpc.RESOURCE_BASE + id));
		go.name = id;
		go.transform.position = pos;
		EngineRunner.step(5);
		return go.GetComponent<GameActorNpc>();
	}

	/// A goblin from the level's NPC prefab, dist ahead of the player and facing it (with an axe to take up if armed).
	public static GameActorNpc goblin(float dist, bool armed = true)
	{
		Transform p = GameActorPlayer.instance.transform;
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(GameActorNpc.RESOURCE_BASE + "GoblinGrunt"),
			p.position + p.forward * dist, Quaternion.LookRotation(-p.forward));
		GameActorNpc npc = go.GetComponent<GameActorNpc>();
		EngineRunner.step();
		npc.inventory.clear(); // its rolled loot may hold an axe
		if (armed) npc.inventory.addItemInstance(ItemDefMgr.getItemDef("RustyAxe"));
		return npc;
	}

	/// Attack-button taps at the player's target until it dies (at most 20 swings).
	public static void swingUntilDead(GameActorNpc npc)
	{
		GameActorPlayer p = GameActorPlayer.instance;
		for (int i = 0; i < 20 && !npc.isDead(); i++) {
			Assert.True(runUntil(() => p.timerAttack.isReady(), 60));
			tap("BtnAttack");
			EngineRunner.step(20);
		}
		Assert.True(npc.isDead(), "the swings did not kill the goblin");
	}

	/// A level object with a trigger box of the given size around pos, its inspector fields set before it wakes.
	public static T zone<T>(Vector3 pos, float size, Action<T> setup = null) where T : Component
	{
		return place(typeof(T).Name, pos, go => {
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = Vector3.one * size;
			T t = go.AddComponent<T>();
			if (setup != null) setup(t);
		}).GetComponent<T>();
	}

	/// A gate whose bars rise 3 m when it opens; more scripts of the level may sit on the same object.
	public static Gate gate(Vector3 pos, Action<GameObject> more = null)
	{
		return Game.place("Gate", pos, go => {
			go.AddComponent<BoxCollider>();
			Gate g = go.AddComponent<Gate>();
			GatePiece piece = new GatePiece();
			piece.tObj = Build.obj("Bars", go).transform;
			piece.tOpen = Build.obj("BarsOpen", go).transform;
			piece.tObj.position = pos;
			piece.tOpen.position = pos + Vector3.up * 3f;
			g.gatePieces = new[] { piece };
			if (more != null) more(go);
		}).GetComponent<Gate>();
	}

	/// The lockpick screen with two fingers: one holds the lock, the other circles the pick until it finds the opening.
	public static void pickLock(KeyLock keyLock)
	{
		InputHandler.inputMode = InputHandler.InputMode.TOUCH;
		Vector2 center = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f), hold = center + new Vector2(50f, -50f);
		for (int i = 0; i < 32 && keyLock.isLocked(); i++) {
			Vector2 pick = center + 100f * new Vector2(Mathf.Cos(i * Mathf.PI / 8f), Mathf.Sin(i * Mathf.PI / 8f));
			TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
			Input.setTouches(new Touch(0, pick, phase), new Touch(1, hold, phase == TouchPhase.Began ? phase : TouchPhase.Stationary));
			EngineRunner.step();
		}
		Input.setTouches();
	}

	public static T find<T>(string objectName) where T : Component
	{
		GameObject go = GameObject.Find(objectName);
		Assert.True(go != null, objectName + " not found");
		return go.GetComponent<T>();
	}

	public static T any<T>() where T : UnityEngine.Object
	{
		T obj = (T)UnityEngine.Object.FindObjectOfType(typeof(T));
		Assert.True(obj != null, typeof(T).Name + " not found");
		return obj;
	}

	public static void noExceptions()
	{
		Assert.True(EngineRunner.exceptions.Count == 0, string.Join("\n", EngineRunner.exceptions));
	}
}
