using UnityEngine;

/// <summary>
/// More StartGame GUI: the dialog option buttons' press effects (a tint while held, fading back on release)
/// and the flat world map screen (GuiMapWorldOverlay) with its travel panel.
/// </summary>
public static class SceneGuiMore
{
	public const string TAG_MAP_2D = "GuiMapWorldOverlay";
	public static readonly Color PRESSED = new Color(1f, 0.8f, 0.2f, 1f);

	public static void buildGui(GameObject gui)
	{
		GuiDialogOptionPanel options = Build.get<GuiDialogOptionPanel>(gui);
		GUIEffectBasic press = options.gameObject.AddComponent<GUIEffectBasic>();
		press.doSetMeshColor = true;
		press.targetColor = PRESSED;
		GUIEffectBasic release = options.gameObject.AddComponent<GUIEffectBasic>();
		release.doAnimateColor = true;
		release.animColors = new Color[] { Color.white };
		release.animColorTimes = new float[] { 0.2f };
		options.btnEffectActivate = press;
		options.btnEffectReleased = release;

		GuiMapWorldOverlay map = Build.panel<GuiMapWorldOverlay>(gui, "GuiMapWorldOverlay", TAG_MAP_2D);
		map.btnMat = Build.material("mapButton", 64);
		map.btnTravel.elemData1 = "QuickTravel";
		// The travel panel shows and hides with its container only.
		foreach (SimpleGUIElement e in new SimpleGUIElement[] { map.travelContainer, map.txtLoc, map.btnTravel }) {
			e.gameObject.tag = "Untagged";
			if (e != map.travelContainer) e.transform.parent = map.travelContainer.transform;
		}
	}
}
