/*
 * XP bar that passes the player's xp, cast to int, as the percent, so StatusBar clamps it to
 * 0–100; with no player it reads 0.
 */
using UnityEngine;

public class StatusBarXP : StatusBar {
	protected int tmp = 1;
	protected int mod = 1;
	
	private void Start() {
		init();
	}
	
	public override int getPercent() {
		if (GameActorPlayer.instance == null) {
			return 0;
		}
		return (int)GameActorPlayer.instance.xp;
	}
}
