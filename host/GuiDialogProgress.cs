/*
 * Builds the dialog options panel, with its option buttons made at run time from a registered
 * prefab and a row of bye, trade and train buttons, plus the quest list and the attribute-point
 * and talent panels of the StartGame GUI. buildPressEffects then finds the option panel by type
 * and gives it a tint effect for presses and a fade for releases, so it has to run after
 * buildPanels, as GuiBuilder.buildGame calls them.
 */
using UnityEngine;

/// <summary>
/// The dialog options (pooled option buttons with their handler and press effects, bye/trade/train buttons) and the
/// progress screens of the StartGame GUI: the quest list, the attribute-point and talent panels.
/// </summary>
public static class GuiDialogProgress
{
	/// <summary>
	/// The colour the press effect sets on an option's mesh.
	/// </summary>
	public static readonly Color PRESSED = new Color(1f, 0.8f, 0.2f, 1f);

	public static void buildPanels(GameObject gui)
	{
		string tag = MyGameMgr.TAG_GUI_DIALOG_OPTIONS;
		SimpleGUIContainer options = Build.elem<SimpleGUIContainer>(gui, "GuiDialogOptionPanel", tag, 0.5f, 0.7f);
		// The factory is registered under the same path that Resources.Load reads a few lines
		// down, so the registration has to come first.
		EngineRunner.registerPrefab("gui/DialogOptionButton", () => {
			GameObject go = new GameObject("DialogOption");
			go.tag = tag;
			go.layer = MyGameMgr.LAYER_GUI0;
			// Each option carries the panel's tag and the GUI layer and starts disabled, as
			// Build.elem does, plus its own option handler.
			go.AddComponent<SimplePushButton>().isEnabled = false;
			go.AddComponent<GuiDialogOptionButton>();
			return go;
		});
		options.prefabPoolGuiElement = (GameObject)Resources.Load("gui/DialogOptionButton");
		GuiDialogOptionPanel panel = options.gameObject.AddComponent<GuiDialogOptionPanel>();
		// Bye, Trade and Train in a row beside the options; the panel adds the ones the dialog offers.
		panel.panelDialogActions = Build.elem<SimpleGUIContainer>(gui, "DialogActions", tag, 0.65f, 0.88f);
		panel.panelDialogActions.layoutMode = SimpleGUIContainer.LayoutMode.HORIZONTAL;
		// Within the horizontal row the layout places them; all three report to the options
		// object.
		panel.elemBye = Build.button(panel.panelDialogActions.gameObject, "BtnBye", tag, 0.2f, 0f, "Bye", options.gameObject);
		panel.elemTrade = Build.button(panel.panelDialogActions.gameObject, "BtnTrade", tag, 0.5f, 0f, "Trade", options.gameObject);
		panel.elemTrain = Build.button(panel.panelDialogActions.gameObject, "BtnTrain", tag, 0.8f, 0f, "Train", options.gameObject);
		// Untagged, so the dialog tag alone does not show them.
		foreach (SimpleGUIElement b in new[] { panel.elemBye, panel.elemTrade, panel.elemTrain }) Build.untagged(b);

		GuiQuestList quests = Build.panel<GuiQuestList>(gui, "GuiQuestList", "GuiQuests", typeof(SimpleQuad));
		SimpleGUIContainer steps = Build.elem<SimpleGUIContainer>(gui, "QuestSteps", "GuiQuests", 0.7f, 0.3f);
		// The steps text made by Build.panel is moved from the parts holder into the QuestSteps
		// container.
		quests.txtQuestSteps.transform.parent = steps.transform;
		foreach (string cmd in new[] { "TrackQuest", "AbandonQuest" })
			Build.button(gui, "Btn" + cmd, "GuiQuests", cmd == "TrackQuest" ? 0.6f : 0.8f, 0.9f, cmd, quests.gameObject);

		GuiIncreaseAttsPanel atts = Build.panel<GuiIncreaseAttsPanel>(gui, "GuiIncreaseAttsPanel", "GuiIncreaseAtts");
		Build.list(atts.GetComponent<SimpleGUIContainer>(), 0.05f, 0.3f, 0.2f, 0.5f);
		string[] attIds = { "STRENGTH", "AGILITY", "ENDURANCE", "INTELLECT", "SPIRIT" };
		for (int i = 0; i < attIds.Length; i++)
			Build.elem<SimpleQuad>(atts.gameObject, "TxtAtt" + attIds[i], "GuiIncreaseAtts", 0.3f, 0.2f + 0.1f * i).elemData1 = attIds[i];
		Build.button(gui, "BtnIncreaseAtt", "GuiIncreaseAtts", 0.7f, 0.8f, "IncreaseAtt", atts.gameObject);
		Build.button(gui, "BtnStats", "GuiMenuTabs", 0.35f, 0.12f, "Stats").gameObject.AddComponent<BtnStats>();

		GuiTalentsPanel talents = Build.panel<GuiTalentsPanel>(gui, "GuiTalentsPanel", "GuiTalents", typeof(SimpleQuad));
		for (int i = 0; i < GuiTalentsPanel.TALENT_TAGS.Length; i++)
			Build.button(gui, "BtnTalentTag" + i, "GuiTalents", 0.2f + 0.15f * i, 0.22f, "TalentTag", talents.gameObject).elemInt = i;
		Build.button(gui, "BtnIncreaseTalent", "GuiTalents", 0.7f, 0.8f, "IncreaseTalent", talents.gameObject);
	}

	/// The dialog option buttons' press effects: a tint while held, fading back on release.
	public static void buildPressEffects(GameObject gui)
	{
		GuiDialogOptionPanel options = Build.get<GuiDialogOptionPanel>(gui);
		GUIEffectBasic press = options.gameObject.AddComponent<GUIEffectBasic>();
		press.doSetMeshColor = true;
		press.targetColor = PRESSED;
		// A second effect on the same object fades the colour back to white over 0.2 seconds.
		GUIEffectBasic release = options.gameObject.AddComponent<GUIEffectBasic>();
		release.doAnimateColor = true;
		release.animColors = new Color[] { Color.white };
		release.animColorTimes = new float[] { 0.2f };
		options.btnEffectActivate = press;
		options.btnEffectReleased = release;
	}
}
