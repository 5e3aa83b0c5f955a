using UnityEngine;

/// <summary>
/// The map screens: the local map's labels and drawn map, the 3-D world map (one location button per world
/// location, the overhead camera that takes the taps) and the flat world map with its travel panel.
/// </summary>
public static class GuiMaps
{
	public const string TAG_MAP_2D = "GuiMapWorldOverlay";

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
		local.mapElem.size = new Vector2(8f, 8f);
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
	}

	/// The flat world map screen (GuiMapWorldOverlay) with its travel panel.
	public static void buildFlatMap(GameObject gui)
	{
		GuiMapWorldOverlay map = Build.panel<GuiMapWorldOverlay>(gui, "GuiMapWorldOverlay", TAG_MAP_2D);
		map.btnMat = Build.material("mapButton", 64);
		map.mapElem.size = new Vector2(8f, 8f); // most of the screen's height: the locations' map positions spread over it
		map.btnTravel.elemData1 = "QuickTravel";
		// The travel panel shows and hides with its container only.
		foreach (SimpleGUIElement e in new SimpleGUIElement[] { map.travelContainer, map.txtLoc, map.btnTravel }) {
			e.gameObject.tag = "Untagged";
			if (e != map.travelContainer) e.transform.parent = map.travelContainer.transform;
		}
	}
}
