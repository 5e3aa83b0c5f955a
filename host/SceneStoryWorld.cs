using UnityEngine;

/// <summary>
/// The world parts of the story screens and levels: the local map's labels and drawn map, the 3-D world map
/// (one location button per world location, the overhead camera that takes the taps), the gamepad axes of the
/// stick and the look area, the pad buttons of the HUD, confirm dialog and main menu lists, and in each level its
/// music, a local map region and the light manager.
/// </summary>
public static class SceneStoryWorld
{
	public static void buildGui(GameObject gui)
	{
		GuiMapLocalOverlay local = Build.get<GuiMapLocalOverlay>(gui);
		EngineRunner.registerPrefab("gui/MapLabel", () => {
			SimplePushButton b = Build.elem<SimplePushButton>(null, "MapLabel", "GuiMapLocal", 0f, 0f);
			b.useAutoLayout = false; // at its map position (GuiMapLocalOverlay.createMapLabel), not in a list
			b.textLabel = Build.text(b.gameObject, "MapLabelText", "GuiMapLocal", 0f, 0f);
			return Build.serialized(b.gameObject);
		});
		local.GetComponent<SimpleGUIContainer>().prefabPoolGuiElement = (GameObject)Resources.Load("gui/MapLabel");
		local.mapElem.gameObject.AddComponent<MeshRenderer>();
		local.mapElem.relPos = Vector2.zero; // map positions count from its upper left corner
		// The map, the player and the quest marker sit on the map container, which the compass shows and hides.
		foreach (SimpleGUIElement e in new[] { local.mapElem, local.playerElem, local.questMarkerElem }) {
			e.useAutoLayout = false;
			e.transform.parent = local.transform;
		}
		Build.get<BtnToggleElements>(gui, "CompassButton").elements = new SimpleGUIElement[] { local.GetComponent<SimpleGUIContainer>() };

		// The world map lies flat at its default height under the post-GUI camera, which looks straight down.
		GuiMapWorld3D world = Build.get<GuiMapWorld3D>(gui);
		Transform camPos = Build.get<Transform>(gui.transform.parent.gameObject, "tPostGuiCamWorldMap");
		camPos.position = GuiMapWorld3D.DEFAULT_WORLD_MAP_POS + new Vector3(0f, 20f, 0f);
		camPos.rotation = Quaternion.Euler(90f, 0f, 0f);
		world.objWorldRoot.transform.position = GuiMapWorld3D.DEFAULT_WORLD_MAP_POS;
		Mesh box = new Mesh();
		box.vertices = new[] { new Vector3(-0.5f, -0.1f, -0.3f), new Vector3(0.5f, 0.1f, 0.3f) };
		int i = 0;
		// The definitions load after this scene is built: the buttons follow the data file.
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		doc.LoadXml(FileMgr.getResourceDataString("locations"));
		foreach (System.Xml.XmlElement loc in doc.SelectNodes("//Location[@group='world']")) {
			GameObject go = Build.obj("MapLoc" + loc.GetAttribute("id"), world.objWorldRoot);
			go.transform.position = GuiMapWorld3D.DEFAULT_WORLD_MAP_POS + new Vector3(-8f + 4f * (i % 5), 0f, -4f + 4f * (i++ / 5));
			go.AddComponent<TextMesh>();
			go.AddComponent<MeshFilter>().sharedMesh = box;
			GuiButtonWorldLoc btn = go.AddComponent<GuiButtonWorldLoc>();
			btn.locationId = loc.GetAttribute("id");
			btn.btnMesh = go.AddComponent<MeshRenderer>();
		}
		CameraOverhead overhead = Build.elem<CameraOverhead>(world.btnDrag.gameObject, "CameraOverhead", "GuiMapWorld", 0.5f, 0.5f);
		overhead.tCam = Build.get<Transform>(gui.transform.parent.gameObject, "CameraPostGui");
		overhead.tFollow = Build.obj("MapCamFollow", gui).transform;
		overhead.tFollow.position = camPos.position;
		overhead.camBounds = new Bounds(camPos.position, new Vector3(100f, 10f, 100f));

		VirtualStick stick = Build.get<VirtualStick>(gui);
		stick.controlAxisX = InputHandler.ControllerInput.LStickX;
		stick.controlAxisY = InputHandler.ControllerInput.LStickY;
		SwipeLook look = Build.get<SwipeLook>(gui);
		look.controlAxisX = InputHandler.ControllerInput.RStickX;
		look.controlAxisY = InputHandler.ControllerInput.RStickY;
		// the pad's buttons as the tutorials name them, and A and B answer the confirm dialog
		Build.get<SimpleButton>(gui, "BtnJump").controlBtnPress = InputHandler.ControllerInput.BtnUp;
		Build.get<SimpleButton>(gui, "BtnAttack").controlBtnPress = InputHandler.ControllerInput.RTrigger;
		Build.get<SimpleButton>(gui, "BtnBlock").controlBtnPress = InputHandler.ControllerInput.LTrigger;
		Build.get<SimpleButton>(gui, "BtnCameraModeOnly").controlBtnPress = InputHandler.ControllerInput.BtnRStick;
		GuiConfirmDialog confirm = Build.get<GuiConfirmDialog>(gui);
		confirm.btnOK.controlBtnPress = InputHandler.ControllerInput.BtnDown;
		confirm.btnCancel.controlBtnPress = InputHandler.ControllerInput.BtnRight;
	}

	/// The pad's scene shows the view-only button (its right thumb) in play, beside the camera button.
	public static void buildControllerHud(GameObject mgrObj)
	{
		SimpleGUIElement view = Build.get<SimpleGUIElement>(mgrObj, "BtnCameraModeOnly");
		view.gameObject.tag = MyGameMgr.TAG_GUI_GAME;
		view.relPos = new Vector2(0.95f, 0.4f);
	}

	/// The main menu's lists as the pad drives them: the left stick moves the selection, A presses it, B cancels.
	public static void buildMenuPad(GameObject root)
	{
		padList(root, "MainMenuList", MyGameMgr.TAG_GUI_MAIN_MENU, "BtnContinue", "BtnNew", "BtnLoad", "BtnOptions", "BtnQuickstart");
		padList(Build.get<Transform>(root, "MainMenuSimple").gameObject, "MainMenuSimpleList", MyGameMgr.TAG_GUI_MAIN_MENU_SIMPLE, "BtnSimpleNew", "BtnSimpleOptions");
		padList(Build.get<Transform>(root, "SelectSlot").gameObject, "SlotList", "GuiSelectSlot", "BtnSlot0", "BtnSlot1", "BtnSlot2");
		Build.get<SimpleGUIContainer>(root, "GameList").controlAxis = InputHandler.ControllerInput.LStickY;
		Build.get<SimpleButton>(root, "BtnSelectGame").controlBtnPress = InputHandler.ControllerInput.BtnDown;
		Build.get<SimpleButton>(root, "BtnSlotCancel").controlBtnPress = InputHandler.ControllerInput.BtnRight;
		Build.get<SimpleButton>(root, "BtnGameCancel").controlBtnPress = InputHandler.ControllerInput.BtnRight;
	}

	/// A selection list at the first button's place that takes the buttons as its entries, laid out downward at
	/// their own spacing.
	static void padList(GameObject parent, string name, string tag, params string[] buttons)
	{
		SimpleButton first = Build.get<SimpleButton>(parent, buttons[0]);
		SimpleGUIContainer list = Build.elem<SimpleGUIContainer>(parent, name, tag, first.relPos.x, first.relPos.y);
		list.vRelPadding = new Vector2(0f, Build.get<SimpleButton>(parent, buttons[1]).relPos.y - first.relPos.y);
		list.enableSelection = list.setActiveChildAutoSelect = true;
		list.autoSelectIndex = 0;
		list.controlAxis = InputHandler.ControllerInput.LStickY;
		list.controlBtnPress = InputHandler.ControllerInput.BtnDown;
		foreach (string b in buttons)
			Build.get<Transform>(parent, b).parent = list.transform;
	}

	public static void buildLevel(string sceneName)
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
