using UnityEngine;

/// <summary>
/// The scenes the game loads by name, built from the project's own components: only the objects the code
/// looks up (by name, tag, type or instance) and the inspector fields it reads.
/// </summary>
public static class Scenes
{
	public const string LOGO = "Logo";

	/// Registers every scene and prefab builder with the engine stand-in.
	public static void registerAll()
	{
		EngineRunner.registerScene(LOGO, buildLogo);
		foreach (string name in new[] { "StartGame", "StartGame_desktop", "StartGame_low", "StartGame_controller" }) {
			EngineRunner.registerScene(name, () => buildStartGame(name));
		}
		EngineRunner.registerScene("MainMenu", buildMainMenu);
		EngineRunner.registerScene("GameLoader", buildGameLoader);
		foreach (string level in levelNames) {
			string name = level;
			EngineRunner.registerScene(name, () => buildLevel(name));
		}
		Prefabs.registerAll();
		PrefabsMagic.registerSpellProjectiles();
		PrefabsMagic.registerPrefabs();
		GuiOptionsCharacter.registerPrefabs();
		PrefabsWeapons.registerBow();
		PrefabsWeapons.registerPrefabs();
	}

	/// Builds the first scene (the logo), as the player starts it; its LogoInit loads the rest.
	public static void startFirstScene()
	{
		buildLogo();
	}

	static readonly string[] levelNames = {
		"forest_level3", "aven_city_scaled", "aven_city_north", "meadow", "snow_level", "cliff", "wasteland", "tropical",
		"coastline", "Cave_troll_thomas", "mine", "rocky_hills", "ice_cave", "tropical_temple", "southern_castle",
		"wasteland_caves", "shadowlands", "trollCave02", "homeSmall", "wasteland_intro2", "ZoneTest2",
		"forest_level3_low", "aven_city_scaled_low2", "meadow_low", "snow_level_low"
	};

	static void buildLogo()
	{
		GameObject logo = Build.root("Logo");
		LogoInit logoInit = logo.AddComponent<LogoInit>();
		ControllerConfigure cc = logo.AddComponent<ControllerConfigure>();
		cc.logoInit = logoInit;
		cc.guiTextureCam = Build.camera(logo, "GuiTextureCam");
		cc.objYes = Build.obj("Yes", logo);
		cc.objNo = Build.obj("No", logo);
		cc.objText = Build.obj("Text", logo);
		foreach (GameObject go in new[] { cc.objYes, cc.objNo, cc.objText }) go.AddComponent<GUITexture>();
		controllerChoice(cc);
		Build.activate();
	}

	/// StartGame: the core objects. Only MyGameMgr's object, the player and the main camera outlive it, so
	/// the GUI, its camera and every manager are children of MyGameMgr's object.
	static void buildStartGame(string name)
	{
		GameObject cam = Build.root("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraShakeHandler>();

		GameObject player = Build.root("Player");
		GameObject mgr = Build.root("GameMgr");
		GuiBuilder.buildGame(mgr);
		if (name == "StartGame_controller") GuiPad.buildControllerHud(mgr);
		Prefabs.buildPlayer(player, GuiBuilder.hud);
		buildCombatFeedback(mgr, player);

		Build.root("DefinitionLoader").AddComponent<DefinitionLoader>();
		Build.root("StartGame").AddComponent<StartGame>();
		Build.activate();
	}

	/// MainMenu: the player waits at PlayerPosition inside the menu cut scene's trigger, which shows the menu.
	static void buildMainMenu()
	{
		Build.root("PlayerPosition");
		Build.root("MainMenuInit").AddComponent<MainMenuInit>();
		Build.root("CameraPosition").transform.position = new Vector3(0f, 1.6f, -3f);

		GameObject menuCut = Build.root("CutSceneMenu");
		BoxCollider trigger = menuCut.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(4f, 4f, 4f);
		menuCut.AddComponent<CutSceneMenu>();

		GuiBuilder.buildMainMenu(Build.root("MainMenuGui"));
		Build.activate();
	}

	static void buildGameLoader()
	{
		Build.root("GameLoader").AddComponent<GameLoaderInit>();
		Build.activate();
	}

	/// A level: ground at the height the player arrives at, the objects the game finds there by name (link
	/// targets of the locations, which are its WorldLocations too) and the NPC restore.
	static void buildLevel(string sceneName)
	{
		float groundY = GameActorPlayer.instance.transform.position.y;
		GameObject ground = Build.root("Ground");
		ground.layer = MyGameMgr.LAYER_WORLD;
		ground.transform.position = new Vector3(0f, groundY - 0.5f, 0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(10000f, 1f, 10000f);
		string baseName = sceneName.Replace("_low2", "").Replace("_low", "");
		foreach (LocationDef def in LocationDefMgr.getAllLocationDefs()) {
			if (def.sceneName != baseName || string.IsNullOrEmpty(def.targetObjectName)) continue;
			GameObject target = Build.root(def.targetObjectName);
			target.transform.position = new Vector3(0f, groundY, 0f);
			BoxCollider area = target.AddComponent<BoxCollider>();
			area.isTrigger = true;
			area.size = new Vector3(10f, 10f, 10f);
			target.AddComponent<WorldLocation>().locationId = def.id;
		}
		Build.root("RestoreNpcs").AddComponent<RestoreNpcs>();
		GuiOptionsCharacter.buildLevel(sceneName);
		buildLevelParts(sceneName);
		Build.activate();
	}

	/// Boot scene parts: the controller question's Yes and No buttons (GUITextures in viewport space with a pixel size).
	static void controllerChoice(ControllerConfigure cc)
	{
		cc.objYes.transform.position = new Vector3(0.35f, 0.4f, 0f);
		cc.objNo.transform.position = new Vector3(0.65f, 0.4f, 0f);
		cc.objText.transform.position = new Vector3(0.5f, 0.6f, 0f);
		foreach (GameObject go in new[] { cc.objYes, cc.objNo, cc.objText })
			go.GetComponent<GUITexture>().pixelInset = new Rect(-60f, -25f, 120f, 50f);
	}

	/// StartGame's combat feedback: the target ring and bars, the blood splatter and the player's footsteps.
	static void buildCombatFeedback(GameObject mgr, GameObject player)
	{
		GameObject gui = Build.get<SimpleGUI>(mgr).gameObject;
		GameObject ring = Build.obj("TargetHilight", mgr);
		ring.AddComponent<MeshFilter>();
		ring.AddComponent<MeshRenderer>();
		TargetHilight hilight = ring.AddComponent<TargetHilight>();
		hilight.targetHealthBarBg = Build.elem<SimpleQuad>(gui, "StatusBarTargetHealth", "Untagged", 0.5f, 0.1f);
		hilight.targetHealthBar = Build.elem<SimpleQuad>(gui, "StatusTargetHealth", "Untagged", 0.5f, 0.1f);
		hilight.targetHealthBar.gameObject.AddComponent<StatusBarTargetHealth>();
		Build.elem<SimpleGUIContainer>(gui, "GuiBloodSplatter", "GuiBloodSplatter", 0.5f, 0.5f).gameObject.AddComponent<GuiBloodSplatterPanel>();

		GameObject steps = Build.obj("Footstep", player);
		AudioSource loop = steps.AddComponent<AudioSource>();
		loop.clip = Resources.Load<AudioClip>("sounds/footsteps");
		loop.loop = true;
		player.GetComponent<GameActorPlayer>().footstep = steps.AddComponent<Footstep>();
	}

	/// A level's music, a local map region and the light manager.
	static void buildLevelParts(string sceneName)
	{
		Build.root("Music").AddComponent<MusicConfig>().musicClip = Resources.Load<AudioClip>("music/" + sceneName);
		Build.root("LightMgr").AddComponent<LightMgr>();
		GameObject region = Build.root("MapRegion");
		region.transform.position = new Vector3(0f, GameActorPlayer.instance.transform.position.y, 0f);
		BoxCollider area = region.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.size = new Vector3(2000f, 400f, 2000f);
		region.AddComponent<MapLocalRegion>().groupId = "world";
	}
}
