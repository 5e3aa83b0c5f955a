/*
 * Health bar fed by the player's current health over max health, truncated to a whole percent (37
 * of 120 gives 30); without a player it reads 0.
 */
using UnityEngine;

public class StatusBarHealth : StatusBar {
	private void Start() {
		init();
	}
	
	public override int getPercent() {
		if( GameActorPlayer.instance != null ) {
			return (int)( ( (float)GameActorPlayer.instance.currentHealth / (float)GameActorPlayer.instance.getMaxHealth() ) * 100.0f );
		}
		else {
			return 0;
		}
	}
}
