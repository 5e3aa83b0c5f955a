/*
 * Each tick, once the SkeletonSwarm kill achievement verifies with 9 and the player is out of
 * combat, opens the gate on this object.
 */
using UnityEngine;

public class GateTriggerTemple2 : GameBehaviour
{
	protected Gate gate;
	void Awake () {
		if (GameMgr.instance != null) {
			GameMgr.registerGameBehaviour(this);
		}

		gate = GetComponent<Gate>();
	}
	public override void onGameTick() {
		if (GameActorPlayer.instance.achievementMgr.verifyAchievement(AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.KILL, "SkeletonSwarm"), 9)){
			if (!GameActorPlayer.instance.isInCombat() && !gate.isOpen) {
				gate.open(true);
			}
		}
	}
}
