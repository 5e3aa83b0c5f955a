/*
 * Each tick while the Main quest step FindRavensword1 is active, it measures the player's distance
 * to the closed gate. Within 10 units it logs a glow message on every tick. Within 5 units it
 * opens the gate directly, bypassing conditions and locks.
 */
using UnityEngine;

public class GateTriggerCrypt : GameBehaviour
{
	protected Gate gate;
	protected float dist;

	void Awake () {
		if (GameMgr.instance != null) {
			GameMgr.registerGameBehaviour(this);
		}

		gate = gameObject.GetComponent<Gate>();
	}

	public override void onGameTick() {
		if (GameActorPlayer.instance.questMgr.isStepActive("Main", "FindRavensword1")){
			dist = Vector3.Distance(GameActorPlayer.instance.myTransform.position, transform.position);
			if (dist < 10f && !gate.isOpen){
				GameEventLog.instance.onGameEvent("The Ravenstones begin to glow.");
			}
			if (dist < 5f && !gate.isOpen){
				gate.open(true);
			}
		}
	}
}
