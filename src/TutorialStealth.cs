/*
 * Builds a single-step stealth tutorial on the camera mode button, with wording by input mode and
 * a highlight only for touch input.
 */
using UnityEngine;

public class TutorialStealth : Tutorial {

	public TutorialStealth() {
	}

    void Start() {

        if (GameMgr.instance == null) {
            return;
        }

        TutorialStep step = null;

        // The camera mode button is the step's element in both modes; only the touch branch adds a
        // highlight, offset 0.035 and 0.15 from it.
        SimpleGUIElement btnCameraMode = GameObject.Find("BtnCameraMode").GetComponent<SimpleGUIElement>();

        if (InputHandler.inputMode == InputHandler.InputMode.CONTROLLER) {
            step = new TutorialStepShowGuiElement("Stealth", "You can use your stealth skill to approach enemies unseen, or attempt to steal items undetected.  Press the Left Thumb button to use stealth.",
                btnCameraMode);
        }
        else {
            step = new TutorialStepShowGuiElement("Stealth", "You can use your stealth skill to approach enemies unseen, or attempt to steal items undetected.  Tap and hold the camera view button to use stealth.",
                btnCameraMode);
            step.setHilightInfo(btnCameraMode.relPos + new Vector2(0.035f, 0.15f));
        }
        listSteps.Add(step);
    }

    protected override void onStartTutorial() {
    }
}
