/*
 * Label that shows an attribute's name and the player's value for it plus 10, so a stored 5 reads
 * 15.
 */
using UnityEngine;

public class TxtAttributeDescAndValue : SimpleEventHandler {
	public Attribute.AttributeId	attId;
    protected SimpleGUIElement elem;

    void Awake() {
        elem = gameObject.GetComponent<SimpleGUIElement>();
    }
	
	public override void onShowElement( SimpleGUIElement elem ) {
		refresh();
	}
	
	/// <summary>
	/// Uses the element cached in Awake rather than a parameter, so it can be called at any time
	/// after Awake.
	/// </summary>
	public void refresh() {
		elem.getTextElement().setText( Attribute.attInfo[attId].name + ": " + ( GameActorPlayer.instance.attMgr.getAttributeValueInt( attId ) + 10 ) );
	}
}
