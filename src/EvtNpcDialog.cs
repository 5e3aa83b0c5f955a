using UnityEngine;

/// <summary>
/// Starts an NPC's dialog: the dialog def's events (its text sections and then its options on the
/// GuiDialogOptionPanel) are spliced in right after this event. With autoConfigure the option panel
/// is set up for this cut scene with only the bye button; callers that set the panel up themselves
/// turn it off.
/// </summary>
public class EvtNpcDialog : CutSceneEvent
{
	protected GameActorNpc npc;
	protected string npcName;
	protected string dialogId;
	protected bool autoConfigure = true;

	public static EvtNpcDialog create(GameActorNpc npc, string dialogId)
	{
		EvtNpcDialog a = (EvtNpcDialog)ScriptableObject.CreateInstance(typeof(EvtNpcDialog));
		a.npc = npc;
		a.dialogId = dialogId;
		return a;
	}

	public static EvtNpcDialog create(string npcName, string dialogId, bool autoConfigure)
	{
		EvtNpcDialog a = (EvtNpcDialog)ScriptableObject.CreateInstance(typeof(EvtNpcDialog));
		a.npcName = npcName;
		a.dialogId = dialogId;
		a.autoConfigure = autoConfigure;
		return a;
	}

	public void setAutoConfigure(bool b)
	{
		autoConfigure = b;
	}

	public override void onActivate(CutScene cs)
	{
		// The named NPC must exist when only a name was given.
		if (npc == null) {
			npc = GameObject.Find(npcName).GetComponent<GameActorNpc>();
		}
		cs.currentNpc = npc;
		if (autoConfigure) {
			GuiDialogOptionPanel.instance.configure(cs, false, false, true);
		}

		DialogDef def = DialogDefMgr.getDialogDef(dialogId);
		if (def != null) {
			cs.resetAppendIndex();
			def.createCutSceneEvents(cs, npc, true, true);
		} else {
			MonoBehaviour.print("no dialog for npc: " + dialogId);
		}
		setComplete();
	}
}
