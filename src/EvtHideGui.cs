using UnityEngine;

/// <summary>
/// Hides the GUI elements with the given tags, or every element when hideAll is set.
/// </summary>
public class EvtHideGui : CutSceneEvent
{
	protected string[] guiTags;
	protected bool hideAll;

	public static EvtHideGui create(string[] guiTags, bool hideAll)
	{
		EvtHideGui a = (EvtHideGui)ScriptableObject.CreateInstance(typeof(EvtHideGui));
		a.guiTags = guiTags;
		a.hideAll = hideAll;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		if (hideAll) {
			SimpleGUI.instance.hideAllElements();
		} else {
			foreach (string tag in guiTags) {
				SimpleGUI.instance.hideElementsWithTag(tag);
			}
		}
		setComplete();
	}
}
