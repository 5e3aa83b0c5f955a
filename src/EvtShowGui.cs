/*
 * Cut-scene event that shows SimpleGUI elements with a tag and completes at once. It uses
 * showOnlyElementsWithTag when showOnly is set, otherwise showElementsWithTag.
 */
using UnityEngine;

/// <summary>
/// Shows the gui.
/// </summary>
public class EvtShowGui : CutSceneEvent
{
	protected string guiTag;
	protected bool showOnly;
	
	public static EvtShowGui create(string guiTag, bool showOnly)
	{
		EvtShowGui a = (EvtShowGui)ScriptableObject.CreateInstance(typeof(EvtShowGui));
		a.guiTag = guiTag;
		a.showOnly = showOnly;
		return a;
	}
	
	public override void onActivate(CutScene cs)
	{
		MonoBehaviour.print ("running EvtShowGui: " + guiTag);
		if (showOnly) {
			SimpleGUI.instance.showOnlyElementsWithTag(guiTag);
		} else {
			SimpleGUI.instance.showElementsWithTag(guiTag);
		}
		setComplete();
	}
}
