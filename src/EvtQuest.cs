/*
 * Cut-scene event that starts a quest for the player if it has not started. When a valid step name
 * is given, it makes that step active and shows the quest update message. It then completes at
 * once.
 */
using UnityEngine;

public class EvtQuest : CutSceneEvent
{
	protected string questId;
	protected string stepName;

	public static EvtQuest create(string questId, string stepName)
	{
		EvtQuest a = (EvtQuest)ScriptableObject.CreateInstance(typeof(EvtQuest));
		a.questId = questId;
		a.stepName = stepName;
		return a;
	}
	
	public override void onActivate(CutScene cs)
	{
		if (!GameActorPlayer.instance.questMgr.isStarted(questId)) {
			GameActorPlayer.instance.questMgr.addQuest(questId);
		}

		QuestInstance qi = GameActorPlayer.instance.questMgr.getQuestInstance(questId);
		if (Util.isValid(stepName)) {
			qi.setActiveStep(stepName);
			GameActorPlayer.instance.questMgr.showQuestUpdateMsg(qi);
		}

		setComplete();
	}
}
