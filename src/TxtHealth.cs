/*
 * Shows the player's current and max health, as "Health current / max", when the element appears.
 */
using UnityEngine;

public class TxtHealth : SimpleEventHandler {
	public override void onShowElement( SimpleGUIElement elem ) {
		elem.getTextElement().setText( "Health  " + GameActorPlayer.instance.currentHealth + " / " + GameActorPlayer.instance.getMaxHealth() );
	}
}
