/*
 * Shows the player's reputation description when the element appears.
 */
using UnityEngine;

public class TxtReputation : SimpleEventHandler {
	public override void onShowElement( SimpleGUIElement elem ) {
		elem.getTextElement().setText( GameActorPlayer.instance.getReputationDesc() );
	}
}
