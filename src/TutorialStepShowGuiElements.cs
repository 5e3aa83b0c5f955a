/*
 * Calls show(false) on a set of GUI elements just before the step's message appears; the step
 * completes when the message is dismissed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialStepShowGuiElements: TutorialStep {
	
	protected List<SimpleGUIElement> listElem = new List<SimpleGUIElement>();

	public TutorialStepShowGuiElements (string id, string txt): base (id, txt) {
	}
	
	public void addElement (SimpleGUIElement elem) {
		// Duplicates are ignored, so each element gets show(false) once per preInit.
		if (!listElem.Contains(elem)) {
			listElem.Add (elem);
		}
	}
	
	public override void preInit () {
		foreach (SimpleGUIElement elem in listElem) {
			elem.show (false);
		}
	}
	
}
