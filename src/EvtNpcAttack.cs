using UnityEngine;

/// <summary>
/// Sets the named NPC on the player. With waitForEnd the event lasts until one of them is dead.
/// </summary>
public class EvtNpcAttack : CutSceneEvent
{
	protected string npcName;
	protected bool waitForEnd;
	protected GameActorNpc npc;

	public static EvtNpcAttack create(string npcName, bool waitForEnd)
	{
		EvtNpcAttack a = (EvtNpcAttack)ScriptableObject.CreateInstance(typeof(EvtNpcAttack));
		a.npcName = npcName;
		a.waitForEnd = waitForEnd;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		GameObject obj = GameObject.Find(npcName);
		if (obj != null) {
			npc = obj.GetComponent<GameActorNpc>();
		}
		if (npc == null) {
			MonoBehaviour.print("npc to attack not found: " + npcName);
			setComplete();
			return;
		}
		npc.getStateMgr().attackGameActor(GameActorPlayer.instance);
		if (!waitForEnd) {
			setComplete();
		}
	}

	public override void onUpdate(CutScene cs)
	{
		if (npc.isDead() || GameActorPlayer.instance.isDead()) {
			setComplete();
		}
	}
}
