/*
 * Builds a single-step tutorial on the compass button, highlighted slightly above it.
 */
using UnityEngine;

public class TutorialMap : Tutorial {

	public TutorialMap() {
	}

    void Start() {

        if (GameMgr.instance == null) {
            return;
        }

        TutorialStep step = null;

        SimpleGUIElement btnCompass = GameObject.Find("CompassButton").GetComponent<SimpleGUIElement>();
        step = new TutorialStepShowGuiElement("LocalMap", "Tap the compass to show the local map overlay. Tap again to hide it.", btnCompass);
        step.setHilightInfo(btnCompass.relPos + new Vector2(0, 0.04f));
        listSteps.Add(step);
    }

    protected override void onStartTutorial() {
    }
}
