/*
 * Screen-wide tap catcher for SimpleGUI. A tap whose y lies in a band of the screen height clears
 * an optional container's selection. It then notifies every SimpleEventHandler found on objHandler
 * and on this object, unless a confirm dialog is open.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("SimpleGUI/TapClearSelection")]
public class TapClearSelection : SimpleGUIElement
{
	public GameObject objHandler;
	List<SimpleEventHandler> btnHandlers = new List<SimpleEventHandler>();

	public float minRelY = 0;
	public float maxRelY = 1.0f;
	protected float screenYMin;
	protected float screenYMax;
	public SimpleGUIContainer containerClearSelection;

	public TapClearSelection ()
	{
	}
	
	public override void init()
	{
		if (initialized )
			return;
		
		initialized = true;

		if( objHandler != null ) {
			SimpleEventHandler[] eventHandlers = objHandler.GetComponents<SimpleEventHandler>();
			foreach( SimpleEventHandler handler in eventHandlers ) {
				btnHandlers.Add(handler);
			}
		}
		SimpleEventHandler[] handlers = gameObject.GetComponents<SimpleEventHandler>();
		foreach( SimpleEventHandler handler in handlers ) {
			btnHandlers.Add(handler);
		}
		if( btnHandlers == null ) {
			print ("Warning: Button handler is null for TapCapture: "+gameObject.name);
		}

		// The band is fixed from the screen height at init. With a 1080 pixel screen and the
		// defaults 0 and 1, any y from 0 to 1080 counts.
		screenYMin = minRelY*Screen.height;
		screenYMax = maxRelY*Screen.height;

		SimpleGUI.instance.addElement(this, true);
	}
	
	public override bool processActivated(Vector2 pos, int fingerId)
	{
		// Returning false while the confirm dialog is shown leaves the tap unhandled here.
		if (GuiConfirmDialog.instance.isDialogEnabled())
			return false;

		if( containerClearSelection != null ) {
			containerClearSelection.setSelection(-1);
		}
		if( btnHandlers != null ) {
			foreach( SimpleEventHandler btn in btnHandlers ) {
				print ("handler: "+btn.gameObject.name);
				btn.onEvent(this);
			}
		}

		return true;
	}
	
	public override bool isInBounds(Vector2 pos, int fingerId)
	{
		if( pos.y < screenYMin ) {
			return false;
		}
		if( pos.y > screenYMax ) {
			return false;
		}
		return true;
	}
}
