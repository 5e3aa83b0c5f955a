/*
 * Cut-scene event that shows the cut-sequence GUI with a title and text, can play a one-shot audio
 * clip from the cut scene, and completes after duration seconds. Deactivating or skipping hides
 * the text and the tagged GUI elements again.
 */
using UnityEngine;

/// <summary>
/// Shows specified text and/or audio for a specified amount of time.
/// </summary>
public class EvtShowText : CutSceneEvent
{
	protected string titleText;
	protected string txt;
	protected float duration;
	protected float timeFinished;
	protected AudioClip audioClip;

	public static EvtShowText create(string titleText, string txt, float duration, AudioClip audioClip)
	{
		EvtShowText a = (EvtShowText)ScriptableObject.CreateInstance(typeof(EvtShowText));
		a.titleText = titleText;
		a.txt = txt;
		a.duration = duration;
		a.audioClip = audioClip;
		return a;
	}
	
	public override void onActivate(CutScene cs)
	{
		SimpleGUI.instance.showElementsWithTag(CutScene.TAG_GUI_CUT_SEQUENCE);
		
		GuiCutSequence.instance.showText(titleText, txt);
		
		if (audioClip != null) {
			// An AudioSource is added to the cut scene's object the first time one is needed, so
			// PlayOneShot has a source.
			if (cs.audio == null) {
				cs.gameObject.AddComponent<AudioSource>();
			}
			cs.audio.PlayOneShot(audioClip);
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
