/*
 * Cut-scene event that shows text with an empty title, built at activation by calling the
 * GenerateText delegate, with optional fixed text in front. It completes after duration seconds.
 * Deactivating or skipping hides the text and the cut-sequence GUI elements.
 */
using UnityEngine;

/// <summary>
/// Shows specified text and/or audio for a specified amount of time.
/// Text is generated dynamically by calling the specified GenerateText delegate.
/// </summary>
public class EvtShowTextGenerated : CutSceneEvent
{
	protected string txtStatic;
	protected GenerateText txtGenerator;
	protected float duration;
	protected float timeFinished;

	public static EvtShowTextGenerated create(string txtStatic, GenerateText txtGenerator, float duration)
	{
		EvtShowTextGenerated a = (EvtShowTextGenerated)ScriptableObject.CreateInstance(typeof(EvtShowTextGenerated));
		a.txtStatic = txtStatic;
		a.txtGenerator = txtGenerator;
		a.duration = duration;
		return a;
	}
	
	public override void onActivate(CutScene cs)
	{
		SimpleGUI.instance.showElementsWithTag(CutScene.TAG_GUI_CUT_SEQUENCE);

		if (txtStatic != null) {
			// The delegate runs once per activation. For example, a prefix "Gold: " plus a
			// generated "40" shows "Gold: 40".
			GuiCutSequence.instance.showText(string.Empty, txtStatic + txtGenerator());
		} else {
			GuiCutSequence.instance.showText(string.Empty, txtGenerator());
		}

		timeFinished = Time.time + duration;
	}
	
	public override void onUpdate(CutScene cs)
	{
		if (Time.time > timeFinished) {
			setComplete();
		}
	}
	
	public override void onDeactivate(CutScene cs)
	{
		GuiCutSequence.instance.hideText();
		SimpleGUI.instance.hideElementsWithTag(CutScene.TAG_GUI_CUT_SEQUENCE);
	}
	
	public override void onSkip(CutScene cs)
	{
		GuiCutSequence.instance.hideText();
		SimpleGUI.instance.hideElementsWithTag(CutScene.TAG_GUI_CUT_SEQUENCE);
	}
}
