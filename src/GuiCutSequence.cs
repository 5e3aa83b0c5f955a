using UnityEngine;

/// <summary>
/// Shows title and body text for the current cut scene and forwards tap-to-continue and skip button
/// presses to it. setCutScene must be called first; until then, events are ignored.
/// </summary>
public class GuiCutSequence : SimpleEventHandler
{
	public static GuiCutSequence instance;
	
	public SimpleGUIElement elemTitleText;
	public SimpleGUIElement elemCutText;
	
	protected CutScene cs;
	
	void Start ()
	{
		instance = this;
	}
	
	public void setCutScene (CutScene cs)
	{
		this.cs = cs;	
	}
	
	public void showText (string sTitle, string s)
	{	
		if (sTitle != null) {
			elemTitleText.setLabelText (sTitle);
		} else {
			// A null title clears the title text, which is still shown.
			elemTitleText.setLabelText (string.Empty);
		}
		elemTitleText.show (true);
		
		elemCutText.setLabelText (s);
		elemCutText.show (true);
	}
	
	public void hideText ()
	{
		elemCutText.hide (true);
		elemTitleText.hide (true);
	}
	
	#region SimpleEventHandler
	public override void onEvent (SimpleGUIElement elem)
	{	
		if (cs == null) {
			return;
		}
		
		string action = elem.elemData1;
		
		// A null elemData1 becomes empty, so it falls through to the unknown-action case.
		if (action == null) {
			action = string.Empty;
		}
		
		print ("onEvent: cut sequence action: " + action);
		
		if (action == "TapContinue") {
			cs.onCutSceneContinue ();
		} else if (action == "Skip") {
			cs.onSkip ();
		} else {
			// unknown action
		}
	}
	#endregion
}
