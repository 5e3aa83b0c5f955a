/*
 * Mana bar fed by the player's current mana over max mana, truncated to a whole percent; without a
 * player it reads 0.
 */
using UnityEngine;

public class StatusBarMana : StatusBar {
	private void Start() {
		init();
	}
	
	public override int getPercent() {
		if( GameActorPlayer.instance != null ) {
			return (int)( ( (float)GameActorPlayer.instance.currentMana / (float)GameActorPlayer.instance.getMaxMana() ) * 100.0f );
		}
		else {
			return 0;
		}
	}
}
