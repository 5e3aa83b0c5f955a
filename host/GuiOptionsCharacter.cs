using UnityEngine;

/// <summary>
/// The option extras (graphics tab with fog and quality, FPS display), the character customisation GUI with
/// its cut scene in the intro level, and the customisable heads (face mesh modifiers, eyes).
/// </summary>
public static class GuiOptionsCharacter
{
	const string OPT = "GuiMenuOptions", GRAPHICS = "GuiMenuOptionsGraphics", CUSTOM = "GuiCustomize", FACE = "GuiCustomizeFace";
	static readonly string[] faceMods = { "Brow", "Nose", "Mouth", "JawWidth", "Cheekbone", "JawLength" };

	public static void buildGui(GameObject gui)
	{
		// Options: a General/Graphics tab row; the graphics tab shows the fog toggle and the quality choice.
		SimpleGUIElement fog = Build.elem<SimplePushButton>(gui, "BtnToggleFog", GRAPHICS, 0.5f, 0.5f);
		fog.gameObject.AddComponent<BtnToggleFog>();
		SimpleGUIElement quality = Build.button(gui, "BtnNextQuality", GRAPHICS, 0.5f, 0.62f, "NextQuality");
		quality.gameObject.AddComponent<OptionsPanel>();
		SimpleGUIContainer tabs = Build.elem<SimpleGUIContainer>(gui, "OptionsTabs", OPT, 0.5f, 0.08f);
		tabs.enableSelection = true;
		foreach (string tab in new[] { "General", "Graphics" }) {
			SimplePushButton b = Build.elem<SimplePushButton>(tabs.gameObject, "BtnTab" + tab, OPT, 0f, 0f);
			b.anchorPoint = SimpleGUIElement.AnchorPoint.UPPER_LEFT;
			b.gameObject.AddComponent<BtnSetActiveChild>();
			BtnManageElements manage = b.gameObject.AddComponent<BtnManageElements>();
			SimpleGUIElement[] graphics = { fog, quality };
			if (tab == "Graphics") manage.elementsToShow = graphics;
			else manage.elementsToHide = graphics;
		}

		// HUD: a debug button that shows or hides the FPS counter.
		SimpleText fps = Build.text(gui, "TxtFps", "GuiDebug", 0.05f, 0.95f);
		fps.gameObject.AddComponent<GuiFpsCounter>();
		Build.elem<SimplePushButton>(gui, "BtnToggleFps", MyGameMgr.TAG_GUI_GAME, 0.05f, 0.35f).gameObject.AddComponent<BtnToggleElements>().elements = new SimpleGUIElement[] { fps };
		// The time-scale overlay (it removes itself outside the editor).
		Build.root("DebugGui").AddComponent<RavenswordDebug>().showDebugGui = true;

		// Character customisation: colour sliders, part cycling, profession, apply; the face sliders panel.
		string[] colors = { "BtnHairColor", "BtnEyeColor", "BtnSkinColor" };
		Color[] options = { Color.black, new Color(0.5f, 0.25f, 0.03f), Color.yellow };
		for (int i = 0; i < colors.Length; i++) {
			SimpleSlider s = Build.elem<SimpleSlider>(gui, colors[i], CUSTOM, 0.2f, 0.15f + 0.1f * i);
			if (i == 0) s.gameObject.AddComponent<BtnHairColor>().hairColorOptions = options;
			else if (i == 1) s.gameObject.AddComponent<BtnEyeColor>().eyeColorOptions = options;
			else s.gameObject.AddComponent<BtnSkinColor>().skinColorOptions = options;
		}
		System.Type[] cycles = { typeof(CycleHead), typeof(CycleHair), typeof(CycleBeard), typeof(CycleFace), typeof(CycleFaceDetail), typeof(CycleProfession) };
		Component prof = null;
		for (int i = 0; i < cycles.Length; i++)
			prof = Build.elem<SimplePushButton>(gui, cycles[i].Name, CUSTOM, 0.8f, 0.1f + 0.1f * i).gameObject.AddComponent(cycles[i]);
		((CycleProfession)prof).textId = Build.text(gui, "TxtProfession", CUSTOM, 0.6f, 0.6f);
		((CycleProfession)prof).textDesc = Build.text(gui, "TxtProfessionDesc", CUSTOM, 0.6f, 0.7f);
		Build.elem<SimplePushButton>(gui, "BtnApplyProfession", CUSTOM, 0.8f, 0.75f).gameObject.AddComponent<BtnApplyProfession>();
		Build.elem<SimplePushButton>(gui, "BtnApplyCustomize", CUSTOM, 0.9f, 0.9f).gameObject.AddComponent<BtnApplyCustomize>();

		SimpleGUIContainer face = Build.elem<SimpleGUIContainer>(gui, "PanelCustomizeFace", FACE, 0.3f, 0.6f);
		PanelCustomizeFace panel = face.gameObject.AddComponent<PanelCustomizeFace>();
		BtnMeshModSlider[] sliders = new BtnMeshModSlider[5];
		for (int i = 0; i < sliders.Length; i++) {
			SimpleSlider s = Build.elem<SimpleSlider>(face.gameObject, "SliderFace" + faceMods[i < 4 ? i : 5], FACE, 0f, 0.1f * i);
			s.elemFloat = 0.5f;
			s.anchorPoint = SimpleGUIElement.AnchorPoint.UPPER_LEFT;
			sliders[i] = s.gameObject.AddComponent<BtnMeshModSlider>();
		}
		panel.sliderBrow = sliders[0];
		panel.sliderNose = sliders[1];
		panel.sliderMouth = sliders[2];
		panel.sliderJawWidth = sliders[3];
		panel.sliderJawLength = sliders[4];
	}

	/// The intro level: the customisation cut scene's trigger (away from where a new game puts the player)
	/// and the camera position it looks from.
	public static void buildLevel(string sceneName)
	{
		if (sceneName != GameConfig.INTRO_SCENE) return;
		float y = GameActorPlayer.instance.transform.position.y;
		GameObject cut = Build.root("CutSceneCustomizeCharacter");
		cut.transform.position = new Vector3(30f, y, 0f);
		BoxCollider trigger = cut.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(4f, 4f, 4f);
		cut.AddComponent<CutSceneCustomizeCharacter>().cutSceneID = "CustomizeCharacter";
		Build.root("CustomizeFace").transform.position = new Vector3(30f, y + 1.6f, 1f);
	}

	/// The customisable heads: a small mesh with the face modifiers and the eyes.
	public static void registerPrefabs()
	{
		foreach (string head in GameModel.CUSTOM_HEADS) {
			string name = head;
			EngineRunner.registerPrefab(GameModel.CUSTOMIZE_MODEL_BASE + name, () => Build.serialized(buildHead(name)));
		}
	}

	static GameObject buildHead(string name)
	{
		GameObject go = new GameObject(name);
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] { new Vector3(0f, 0.05f, 0.1f), new Vector3(0f, 0f, 0.12f), new Vector3(0f, -0.05f, 0.1f), new Vector3(0.06f, -0.08f, 0.05f), new Vector3(0f, -0.12f, 0.06f) };
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>();
		for (int i = 0; i < faceMods.Length; i++) {
			MeshModifier mm = Build.obj(faceMods[i], go).AddComponent<MeshModifier>();
			mm.id = faceMods[i];
			mm.center = mesh.vertices[Mathf.Min(i, 4)];
			mm.displacement = new Vector3(0f, 0f, 0.01f);
		}
		go.AddComponent<MeshModMgr>();
		GameObject eyes = Build.obj("Eyes", go);
		eyes.AddComponent<MeshRenderer>();
		go.AddComponent<ModelEyes>().objEyes = eyes;
		return go;
	}

	/// The customise screen's swipe area that turns the player.
	public static void buildCustomizeSwipe(GameObject gui)
	{
		Build.elem<SwipeLookCustomize>(gui, "SwipeLookCustomize", "GuiCustomize", 0.5f, 0.5f);
	}
}
