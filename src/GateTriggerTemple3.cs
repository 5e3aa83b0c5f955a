/*
 * Each tick, once the GiantSnake kill achievement verifies, opens both gates if they are closed.
 */
using UnityEngine;

public class GateTriggerTemple3 : GameBehaviour
{
	public Gate gate1;
	public Gate gate2;

	void Awake () {
		if (GameMgr.instance != null) {
			GameMgr.registerGameBehaviour(this);
		}
	}
	public override void onGameTick() {
		if (GameActorPlayer.instance.achievementMgr.verifyAchievement(AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.KILL, "GiantSnake"), 1)){
			if (!gate1.isOpen) {
				gate1.open(true);
			}

			if (!gate2.isOpen) {
				gate2.open(true);
				// Set after opening, and the auto-close check runs on later ticks, so an AUTO
				// gate2 stays open for 999 seconds.
				gate2.autoCloseSeconds = 999f;
			}
		}
	}
}
