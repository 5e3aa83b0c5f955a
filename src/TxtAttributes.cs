/*
 * Builds a tab-aligned table of every attribute from startAtt through endAtt inclusive, with the
 * player's raw integer values, and fills the element's text when it is shown.
 */
using UnityEngine;
using System.Text;

public class TxtAttributes : SimpleEventHandler {
	public Attribute.AttributeId	startAtt, endAtt;
	public int		tabCountToText = 2;
	public int		tabCountToNumber = 2;
	public int		attributesPerRow = 2;
	
	public override void onShowElement( SimpleGUIElement elem ) {
		StringBuilder sb = new StringBuilder();
		int count = 0;
		
		for( Attribute.AttributeId attId = startAtt; attId <= endAtt; attId++ ) {
			sb.Append( Attribute.attInfo[attId].name );
			for( int i = 0; i < tabCountToNumber; i++ ) {
				sb.Append( "\t" );
			}
			sb.Append( GameActorPlayer.instance.attMgr.getAttributeValueInt( attId ) );
			count++;
			// attributesPerRow must be non-zero. With 2, every even-numbered entry ends a row and
			// each other entry is followed by tabCountToText tabs.
			if( ( count % attributesPerRow ) == 0 ) {
				sb.Append( "\n" );
			}
			else {
				for( int i = 0; i < tabCountToText; i++ ) {
					sb.Append( "\t" );
				}
			}
		}
		
		elem.getTextElement().setText( sb.ToString() );
	}
}
