/*
 * Holds one conditional state choice for an actor. init collects the non-null conditions and keeps
 * the state manager. configure pushes each basic state data entry into that manager and readies
 * stateId if it is not already current.
 */
using UnityEngine;

/*
 * weather / time based
 * solo/group
 * health level game/actor/target
 * quest step
 */
[System.Serializable]
public class ActorStateConfig
{
	public ConditionDef[] conditions;

	public ActorState.StateId stateId = ActorState.StateId.GUARD;
	public BasicStateData[] basicStateData;

	public bool overrideCombat = true;

	protected ConditionalDataDef condDataDef;
	protected ActorStateMgr stateMgr;

	public void init(ActorStateMgr stateMgr)
	{
		this.stateMgr = stateMgr;

		condDataDef = new ConditionalDataDef();
		for (int i = 0; i < conditions.Length; ++i){
			if (conditions[i] != null) {
				condDataDef.addCondition(conditions[i]);
			}
		}
	}

	public bool isConditionsMet(){
		if (overrideCombat)
		{
			return condDataDef.isConditionsMet();
		}

		// With overrideCombat off, the conditions are checked only after the player has gone more
		// than 5 seconds without being hit.
		if (GameActorPlayer.instance.timeSinceHit() > 5f){
			return condDataDef.isConditionsMet();
		}
		return false;
	}

	public void configure(){
		for (int i = 0; i < basicStateData.Length; ++i){
			stateMgr.setStateData(basicStateData[i].id, basicStateData[i].dataSimple);
		}
		if (stateMgr.getCurrentStateId() != stateId){
			stateMgr.readyState(stateId);
		}
	}
}
