/*
 * Tutorial step and tutorial that teach blocking. The step slows game time to 0.3, shows its
 * message, highlights its element and unsheathes the player's weapons. It completes three seconds
 * after init, or 0.8 seconds after the first block or parry, and restores normal time.
 * TutorialBlocking builds an attack-then-block sequence for controllers and a single combined step
 * for touch input.
 */
using UnityEngine;

public class TutorialStepBlocking : TutorialStepShowGuiElement {

    protected bool hasBlocked;
    protected float timeFinished;

    public TutorialStepBlocking(string id, string txt, SimpleGUIElement elem)
        : base(id, txt, elem) {
    }

    public override void preInit() {
        Time.timeScale = 0.3f;
        elem.show(false);
    }

    public override void onInit() {

        InfoPanel.instance.showInfoMessage("Tutorial", msg, false);
        updateHilight();

        if (GameActorPlayer.instance.sheathedWeapons) {
            GameActorPlayer.instance.unsheatheWeapons();
        }

        // Time.time runs on scaled time, so at timeScale 0.3 this 3-second deadline lasts about 10
        // real seconds.
        timeFinished = Time.time + 3;
        hasBlocked = false;
    }

    public override void onUpdate() {
        // Only the first block or parry resets the deadline, to 0.8 scaled seconds after it; a
        // block at 2.9 seconds moves the end to 3.7, and later blocks do not extend it.
        if (GameActorPlayer.instance.combatState == GameActor.CombatState.BLOCK ||
            GameActorPlayer.instance.combatState == GameActor.CombatState.PARRY) {
            if (!hasBlocked) {
                hasBlocked = true;
                timeFinished = Time.time + 0.8f;
            }
        }
    }

    public override bool isComplete() {

        if (Time.time > timeFinished) {
            return true;
        }

        return false;
    }

    public override void onComplete() {
        Time.timeScale = 1;
    }

}

public class TutorialBlocking : Tutorial {

    public TutorialBlocking() {
    }

    void Start() {

        if (GameMgr.instance == null) {
            return;
        }

        TutorialStep step = null;

        // Controller input gets an attack step and then a blocking step on the element named
        // "BtnBlock"; touch input gets one blocking step on the attack button, highlighted 0.1
        // above it.
        if (InputHandler.inputMode == InputHandler.InputMode.CONTROLLER) {
            step = new TutorialStepShowGuiElement("Attacking", "Press the Right Trigger to attack.",
                GameActorPlayer.instance.attackButton);
            listSteps.Add(step);

            SimpleGUIElement btnBlock = GameObject.Find("BtnBlock").GetComponent<SimpleGUIElement>();
            step = new TutorialStepBlocking("Blocking", "Press and hold the Left Trigger to block.", btnBlock);
            listSteps.Add(step);
        }
        else {
            step = new TutorialStepBlocking("Blocking",
                "Tap the attack button to attack.  Tap and hold down the attack button to block.",
                GameActorPlayer.instance.attackButton);
            step.setHilightInfo(GameActorPlayer.instance.attackButton.relPos + new Vector2(0, 0.1f));
            listSteps.Add(step);
        }
    }

    protected override void onStartTutorial() {
        print("starting blocking tutorial");
    }
}
