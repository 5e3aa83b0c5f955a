/*
 * Shows the player's current and max mana under the label "Energy" when the element appears.
 */
using UnityEngine;

public class TxtMana : SimpleEventHandler {
	public override void onShowElement( SimpleGUIElement elem ) {
		elem.getTextElement().setText( "Energy  " + GameActorPlayer.instance.currentMana + " / " + GameActorPlayer.instance.getMaxMana() );
	}
}
