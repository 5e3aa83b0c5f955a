using UnityEngine;

/// <summary>
/// The world parts of the story screens and levels: the local map's labels and drawn map, the 3-D world map
/// (one location button per world location, the overhead camera that takes the taps), the gamepad axes of the
/// stick and the look area, and in each level its music, a local map region and the light manager.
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
