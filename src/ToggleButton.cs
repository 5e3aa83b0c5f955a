/*
 * Event handler that shows targetGUIContainer when it is hidden and hides it when it is enabled.
 */
using UnityEngine;

public class ToggleButton : SimpleEventHandler
{
	public SimpleGUIContainer targetGUIContainer;

	void Start ()
	{
	
	}

	public override void onEvent(SimpleGUIElement elem)
	{
		if( targetGUIContainer == null ) {
			return;
		}

		if( targetGUIContainer.isEnabled == true ) {
			targetGUIContainer.hide(false);
		}
		else {
			targetGUIContainer.show(false);
		}
	}
}
