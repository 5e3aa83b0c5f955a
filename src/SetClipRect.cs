using UnityEngine;

//use this to set a clipping rectangle for an element.
public class SetClipRect : SimpleEventHandler {

	/// <summary>
	/// The value is passed straight to setClipRect; the default is (0,0,1,1).
	/// </summary>
	public Vector4 clipRect = new Vector4(0,0,1,1);
	
	public override void onShowElement(SimpleGUIElement elem)
	{
		elem.setClipRect (clipRect);
		
	}
}
