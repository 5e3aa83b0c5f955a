using UnityEngine;

/// <summary>
/// Opens the training list for the NPC's training configs and waits until the player is done.
/// </summary>
public class EvtNpcTrain : CutSceneEvent
{
	protected GameActorNpc npc;

	public static EvtNpcTrain create(GameActorNpc npc)
	{
		EvtNpcTrain a = (EvtNpcTrain)ScriptableObject.CreateInstance(typeof(EvtNpcTrain));
		a.npc = npc;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		GuiTrainSkillList.instance.initTraining(npc);
		SimpleGUI.instance.showOnlyElementsWithTag(MyGameMgr.TAG_GUI_TRAINING);
	}

	public override void onUpdate(CutScene cs)
	{
		if (GuiTrainSkillList.instance.isDone) {
			setComplete();
		}
	}

	public override void onDeactivate(CutScene cs)
	{
		SimpleGUI.instance.hideElementsWithTag(MyGameMgr.TAG_GUI_TRAINING);
	}
}
