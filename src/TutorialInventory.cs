/*
 * Builds a single-step tutorial on the inventory button, with wording by input mode and a
 * highlight only for touch.
 */
using UnityEngine;

public class TutorialInventory : Tutorial {

	public TutorialInventory() {
	}

    void Start() {

        if (GameMgr.instance == null) {
            return;
        }

        TutorialStep step = null;

        SimpleGUIElement btnInventory = GameObject.Find("BtnInventory").GetComponent<SimpleGUIElement>();
        if (InputHandler.inputMode == InputHandler.InputMode.CONTROLLER) {
            step = new TutorialStepShowGuiElement("BtnInventory", "Press the B button to view your inventory and stats.", btnInventory);
        }
        else {
            step = new TutorialStepShowGuiElement("BtnInventory", "Tap the backpack to view your inventory and stats.", btnInventory);
            step.setHilightInfo(btnInventory.relPos + new Vector2(0.035f, 0.12f));
        }
        listSteps.Add(step);
    }

    protected override void onStartTutorial() {
    }
}
