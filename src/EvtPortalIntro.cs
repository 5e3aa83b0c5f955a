/*
 * Cut-scene event that sets the health of living, active NPCs in listAllNpc to zero, one per
 * update tick. onActivate spaces the kills over duration seconds, and the event completes once
 * none is left.
 */
using UnityEngine;

/// <summary>
/// Kills all the NPCs in the map, one at a time.
/// </summary>
public class EvtPortalIntro : CutSceneEvent
{
	protected float killInterval;
	protected float timeLastKill;
	protected float duration = 0.5f;

	public static EvtPortalIntro create()
	{
		return (EvtPortalIntro)ScriptableObject.CreateInstance(typeof(EvtPortalIntro));
	}
	
	public override void onActivate(CutScene cs)
	{
		timeLastKill = 0;
		int numNpcs = 0;
		foreach (GameActorNpc npc in GameActorNpc.listAllNpc) {
			if (!npc.isDead() && npc.gameObject.active) {
				numNpcs++;
			}
		}
		if (numNpcs > 0) {
			// For example, 4 NPCs give 0.5 / 4 = 0.125 s between kills. With none, the interval
			// keeps its previous value.
			killInterval = duration / numNpcs;
		}
	}
	
	public override void onUpdate(CutScene cs)
	{
		if (Time.time - timeLastKill < killInterval) {
			return;
		}

		int totalKilled = 0;
		foreach (GameActorNpc npc in GameActorNpc.listAllNpc) {
			if (!npc.isDead()  && npc.gameObject.active) {
				npc.setCurrentHealth(0);
				totalKilled++;
				timeLastKill = Time.time;
				return;
			}
		}

		if (totalKilled == 0) {
			setComplete();
		}
	}

	public override void onSkip(CutScene cs)
	{
		
	}

}
