/*
 * Shows only the player's integer value of attId plus 10, so 3 becomes 13.
 */
using UnityEngine;

public class TxtAttributeValue : SimpleEventHandler {
	public Attribute.AttributeId	attId;
	
	public override void onShowElement( SimpleGUIElement elem ) {
		elem.getTextElement().setText( ( GameActorPlayer.instance.attMgr.getAttributeValueInt( attId ) + 10 ).ToString() );
	}
}
