/*
 * Builds the opening controls tutorial as a sequence of steps chosen by input mode: movement,
 * looking, auto-run on touch only, jumping and view style. Controller input gets four steps and
 * touch input five. Highlight positions are set only in the touch branches.
 */
using UnityEngine;

public class TutorialIntro : Tutorial  {

	public TutorialIntro() {
	}

    void Start() {

        if (GameMgr.instance == null) {
            return;
        }

        TutorialStep step = null;

        if (InputHandler.inputMode == InputHandler.InputMode.CONTROLLER) {
            step = new TutorialStepShowGuiElement("Movement", "Use the left stick to move forward, backward, left, and right.",
                GameActorPlayer.instance.getVirtualStick());
        }
        else {
            step = new TutorialStepShowGuiElement("Movement",
                "Touch and swipe the lower left side of the screen to move forward, backward, left, and right.",
                GameActorPlayer.instance.getVirtualStick());
            // Highlight positions are screen-relative; here the lower left, matching the touch
            // move area.
            step.setHilightInfo(new Vector2(0.2f, 0.75f));
        }
        listSteps.Add(step);


        if (InputHandler.inputMode == InputHandler.InputMode.CONTROLLER) {
            step = new TutorialStepShowGuiElement("Look", "Use the right stick to look around.",
                GameActorPlayer.instance.getSwipeLook());
        }
        else {
            step = new TutorialStepShowGuiElement("SwipeToLook", "Touch and swipe the view area to look around.",
                GameActorPlayer.instance.getSwipeLook());
            step.setHilightInfo(new Vector2(0.75f, 0.7f));
        }
        listSteps.Add(step);


        // Auto-run by double-tap exists only for touch input, so controller players skip this
        // step.
        if (InputHandler.inputMode != InputHandler.InputMode.CONTROLLER) {
            step = new TutorialStep("AutoRun", "Double-tap the view area to start running. Double-tap again to stop.");
            step.setHilightInfo(new Vector2(0.75f, 0.7f));
            listSteps.Add(step);
        }


        if (InputHandler.inputMode == InputHandler.InputMode.CONTROLLER) {
            step = new TutorialStepShowGuiElement("Jumping", "Tap the Y button to jump.  Jump while moving right or left to Dodge.",
                GameActorPlayer.instance.jumpButton);
        }
        else {
            step = new TutorialStepShowGuiElement("Jumping",
                "Tap the Jump button to jump.  Tap the Jump button while moving right or left to Dodge.",
                GameActorPlayer.instance.jumpButton);
            // Highlights just above the jump button, 0.15 higher than its position.
            step.setHilightInfo(GameActorPlayer.instance.jumpButton.relPos + new Vector2(0, 0.15f));
        }
        listSteps.Add(step);


        // "BtnCameraMode" is looked up in both modes, so it must exist even for controllers, which
        // then switch to "BtnCameraModeOnly".
        SimpleGUIElement btnCameraMode = GameObject.Find("BtnCameraMode").GetComponent<SimpleGUIElement>();
        if (InputHandler.inputMode == InputHandler.InputMode.CONTROLLER) {
            btnCameraMode = GameObject.Find("BtnCameraModeOnly").GetComponent<SimpleGUIElement>();
            step = new TutorialStepShowGuiElement("ViewStyle", "Press the Right Thumb button to switch your point of view.", btnCameraMode);
        }
        else {
            step = new TutorialStepShowGuiElement("ViewStyle", "Tap the Camera Mode button to switch your point of view.",
                btnCameraMode);
            step.setHilightInfo(btnCameraMode.relPos + new Vector2(0.035f, 0.15f));
        }
        listSteps.Add(step);

    }

    protected override void onStartTutorial() {
    }
}
