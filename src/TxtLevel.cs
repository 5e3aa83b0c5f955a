/*
 * Shows the player's level when the element appears.
 */
using UnityEngine;

public class TxtLevel : SimpleEventHandler {
	public override void onShowElement( SimpleGUIElement elem ) {
		elem.getTextElement().setText( "Level " + GameActorPlayer.instance.level );
	}
}
