/*
 * A cutscene step that shows the player's attack button and finishes once the player has attacked
 * within the last second and the button is released. With hideAfterComplete it hides the button
 * again at that point.
 */
using UnityEngine;

public class EvtWaitForAttack : CutSceneEvent {
	public bool hideAfterComplete = false;
	
	// Use this for initialization
	public EvtWaitForAttack() {
	}

    /// <summary>
    /// Unity requires ScriptableObject instances to come from CreateInstance rather than from the
    /// constructor.
    /// </summary>
    public static EvtWaitForAttack create(bool hideAfterComplete) {
		EvtWaitForAttack evt = ScriptableObject.CreateInstance(typeof(EvtWaitForAttack)) as EvtWaitForAttack;
		evt.hideAfterComplete = hideAfterComplete;
		return evt;
	}
	
	public override void onActivate(CutScene cs) {
		GameActorPlayer.instance.attackButton.show();
	}
	
	public override void onUpdate(CutScene cs) {
        if (GameActorPlayer.instance.getTimeSinceLastAttack() < 1
            && GameActorPlayer.instance.attackButton.btnState == SimpleButton.ButtonState.BTN_RELEASED
            ) {
            setComplete();
            if (hideAfterComplete) {
                GameActorPlayer.instance.attackButton.hide();
            }
        }
        else if (InputHandler.inputMode == InputHandler.InputMode.CONTROLLER) {
            GameActorPlayer.instance.getSwipeLook().processController();
        }
    }
}
