/*
 * Points out the health and energy bars in two steps, each highlighting GUI elements found by
 * name. Game time is slowed to 0.4 and both status bars are reset while the tutorial runs. At the
 * end, normal time returns and the game GUI elements are shown again.
 */
using UnityEngine;

public class TutorialHealthAndEnergy : Tutorial {

    public TutorialHealthAndEnergy() {
    }

    void Start() {

        if (GameMgr.instance == null) {
            return;
        }

        TutorialStepShowGuiElements step = null;

        step = new TutorialStepShowGuiElements("Health", "The red bar shows your current health status. If your health reaches zero, you die.");
        // GameObject.Find returns null when no object has that name, and the GetComponent call
        // then throws, so every named element must exist in the scene.
        step.addElement(GameObject.Find("BtnInventory").GetComponent<SimpleGUIElement>());
        step.addElement(GameObject.Find("StatusBarHealth").GetComponent<SimpleGUIElement>());
        step.addElement(GameObject.Find("StatusHealth").GetComponent<SimpleGUIElement>());
        step.setHilightInfo(new Vector2(0.2f, 0.15f));
        listSteps.Add(step);

        step = new TutorialStepShowGuiElements("Energy", "The blue bar shows your current energy status.  If your energy is depleted, you cannot attack or use magic until it restores.");
        step.addElement(GameObject.Find("StatusBarMana").GetComponent<SimpleGUIElement>());
        step.addElement(GameObject.Find("StatusMana").GetComponent<SimpleGUIElement>());
        step.setHilightInfo(new Vector2(0.8f, 0.15f));
        listSteps.Add(step);
    }

    protected override void onStartTutorial() {
        // The status bars are reset at start so they show current values during the steps.
        Time.timeScale = 0.4f;

        GameObject obj = GameObject.Find("StatusHealth");
        StatusBar statusBar = obj.GetComponent<StatusBar>();
        statusBar.forceReset();
        obj = GameObject.Find("StatusMana");
        statusBar = obj.GetComponent<StatusBar>();
        statusBar.forceReset();
    }
    

    protected override void onEndTutorial() {
        Time.timeScale = 1;
        // Shows the elements tagged TAG_GUI_GAME.
        SimpleGUI.instance.showElementsWithTag(MyGameMgr.TAG_GUI_GAME);
    }
}
