/*
 * Picks an actor's state on every game tick. At init level THREE it gets the ActorStateMgr from
 * the same object and passes it to each config. Each tick, unless the actor is dead, greeting or
 * talking, it applies the first config whose conditions hold.
 */
using UnityEngine;

public class ConditionalStateConfig : GameBehaviour
{
	public ActorStateConfig[] stateConfig;

	protected ActorStateMgr stateMgr;

	void Awake () {
		if (GameMgr.instance == null) return;
		GameMgr.registerGameBehaviour(this);
	}

	public override void onGameInit(GameBehaviour.InitLevel initLevel) {
		if (initLevel == GameBehaviour.InitLevel.THREE) {
			stateMgr = gameObject.GetComponent<ActorStateMgr>();
			for (int i = 0; i < stateConfig.Length; ++i){
				stateConfig[i].init(stateMgr);
			}
		}
	}

	// frequency update
	public override void onGameTick() {
		if (stateMgr.getActor().isDead()){
			return;
		}
		if (stateMgr.getCurrentStateId() == ActorState.StateId.GREET){
			return;
		}
		if (stateMgr.getCurrentStateId() == ActorState.StateId.TALK){
			return;
		}
		// Array order is priority: once one config matches, the later ones are not checked.
		for (int i = 0; i < stateConfig.Length; ++i){
			if (stateConfig[i].isConditionsMet()){
				stateConfig[i].configure();
				return; // first state works
			}
		}
	}
}
