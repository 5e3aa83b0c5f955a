/*
 * Bar for the player's target's health as a truncated percent; with no player or no target it
 * reports 100, a full bar.
 */
using UnityEngine;

public class StatusBarTargetHealth : StatusBar {
	private void Start() {
		init();
	}
	
	public override int getPercent() {
		if( GameActorPlayer.instance != null && GameActorPlayer.instance.actorTarget != null ) {
			return (int)( ( (float)GameActorPlayer.instance.actorTarget.currentHealth / (float)GameActorPlayer.instance.actorTarget.getMaxHealth() ) * 100.0f );
		}
		else {
			return 100;
		}
	}
}
