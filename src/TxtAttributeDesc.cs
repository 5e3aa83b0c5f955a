/*
 * Writes the display name of attribute attId into the element's text when it is shown.
 */
using UnityEngine;

public class TxtAttributeDesc : SimpleEventHandler {
	public Attribute.AttributeId	attId;
	
	public override void onShowElement( SimpleGUIElement elem ) {
		elem.getTextElement().setText( Attribute.attInfo[attId].name );
	}
}
