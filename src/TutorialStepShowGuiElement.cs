/*
 * Calls show(false) on one GUI element just before the step's message appears; the step completes
 * when the message is dismissed.
 */
using UnityEngine;

public class TutorialStepShowGuiElement: TutorialStep {
	
	protected SimpleGUIElement elem;

	public TutorialStepShowGuiElement (string id, string txt, SimpleGUIElement elem): base (id, txt) {
		this.elem = elem;
	}
	
	public override void preInit () {
		elem.show (false);
	}

}
