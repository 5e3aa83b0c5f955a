/*
 * Tutorial step and tutorial that teach attacking. The step slows game time to 0.3, shows its
 * message and unsheathes weapons. It completes 0.2 scaled seconds after the player first enters
 * melee, and then restores normal time. TutorialCombat adds one such step on the attack button.
 */
using UnityEngine;

public class TutorialStepShowAttack : TutorialStepShowGuiElement {

    protected bool hasAttacked;
    protected float timeFinished;

    public TutorialStepShowAttack(string id, string txt, SimpleGUIElement elem)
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
    }

    public override void onUpdate() {
        if (GameActorPlayer.instance.combatState == GameActor.CombatState.MELEE) {
            if (!hasAttacked) {
                hasAttacked = true;
                // Only the first melee entry sets the deadline; 0.2 scaled seconds at timeScale
                // 0.3 is about 0.67 real seconds.
                timeFinished = Time.time + 0.2f;
            }
        }
    }

    public override bool isComplete() {
        // Requiring hasAttacked means the step never completes by timeout; the player must attack
        // at least once.
        if (hasAttacked && Time.time > timeFinished) {
            return true;
        }

        return false;
    }

    public override void onComplete() {
        Time.timeScale = 1;
    }

}

public class TutorialCombat : Tutorial {

    public TutorialCombat() {
    }

    void Start() {

        if (GameMgr.instance == null) {
            return;
        }

        TutorialStep step = null;

        step = new TutorialStepShowAttack("Combat", "Tap the attack button to attack.",
            GameActorPlayer.instance.attackButton);
        step.setHilightInfo(GameActorPlayer.instance.attackButton.relPos + new Vector2(0, 0.1f));
        listSteps.Add(step);
    }

    protected override void onStartTutorial() {
    }
}
