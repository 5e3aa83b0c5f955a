/*
 * A touch button that can be dragged around the screen while a finger holds it. init gathers
 * SimpleEventHandler components from objHandler and from its own GameObject and registers the
 * button with SimpleGUI. The GUI then drives the process callbacks: activation records the finger
 * and grabs the button, each continued move shifts its relative position by the finger's delta,
 * and release notifies the handlers. isInBounds keeps the grabbing finger attached even after it
 * leaves the button's rectangle.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SimpleGUI/MoveableButton")]
public class MoveableButton : SimpleButton
{
	/// <summary>
	/// When true, the handlers also hear activation and deactivation, not just release.
	/// </summary>
	public bool sendActivateEvent;
	
	public GameObject objHandler;
	protected bool isGrabbed;
	protected int fingerId = -1;
	protected List<SimpleEventHandler> btnHandlers = new List<SimpleEventHandler>();
	
	public override void init ()
	{
		// Returns at once if already initialized, so handlers are collected only on the first
		// call.
		if(this.initialized) return;
		base.init ();
		fingerId = -1;
		this.isGrabbed = false;
		this.createQuad();
		
		if(objHandler != null)
		{
			SimpleEventHandler[] handlers = objHandler.GetComponents<SimpleEventHandler>();
			foreach(SimpleEventHandler h in handlers)
			{
				btnHandlers.Add(h);
			}
		}
		// Handlers on objHandler were added first, so they are notified before the button's own
		// handlers.
		SimpleEventHandler[] thisHandlers = this.gameObject.GetComponents<SimpleEventHandler>();
		foreach(SimpleEventHandler h in thisHandlers)
		{
			btnHandlers.Add(h);
		}

		if(btnHandlers == null) 
		{
			MonoBehaviour.print ("Warning: Button handler is null for Button: "+this.gameObject.name);
		}
		if(btnHandlers.Count < 1) 
		{
			MonoBehaviour.print ("Warning no button handlers for button : "+this.gameObject.name);
		}
		
		btnState = ButtonState.BTN_DEACTIVATED;
		SimpleGUI.instance.addElement(this,true);
	}
	
	//show the button
	public override void onShow()
	{
		this.meshRenderer.enabled = true;
		calcScreenRect();
		this.fingerId = -1;
		this.isGrabbed = false;
		
		if(btnHandlers != null)
		{
			foreach(SimpleEventHandler h in btnHandlers)
			{
				h.onShowElement (this);
			}
		}
	}
	
	public override bool processActivated (Vector2 pos, int fingerId)
	{
		btnState = ButtonState.BTN_ACTIVATED;
		this.fingerId = fingerId;
		isGrabbed = true;
		
		if(sendActivateEvent && btnHandlers != null)
		{
			foreach(SimpleEventHandler h in btnHandlers)
			{
				h.onEvent (this);
			}
		}
		return true;
	}
	
	public override bool processActiveContinued(Vector2 pos, Vector2 posDelta, int fingerId)
	{
		// The pixel delta is converted to relative units and its y is flipped before it is added
		// to relPos; a relative delta of (0.1, 0.05) moves the button by (0.1, -0.05).
		Vector2 moveDelta = this.screenToRel(posDelta);

		moveDelta.y *=-1;

		Vector2 newPos = this.relPos+moveDelta;
		
		this.setPositionGuiRelative(newPos);
		
		return true;
	}
	
	public override bool processDeactivated (Vector2 pos, int fingerId)
	{
		btnState = ButtonState.BTN_DEACTIVATED;
		if(sendActivateEvent && btnHandlers != null)
		{
			foreach(SimpleEventHandler h in btnHandlers)
			{
				h.onEvent (this);
			}
		}
		fingerId = -1;
		isGrabbed = false;
		
		return true;
	}
	
	public override bool processReleased (Vector2 pos, int fingerId)
	{
		btnState = ButtonState.BTN_RELEASED;
		
		if(btnHandlers != null)
		{
			foreach(SimpleEventHandler h in btnHandlers)
			{
				h.onEvent (this);
			}
		}
		fingerId = -1;
		isGrabbed = false;
		return true;
	}
	
	public override bool isInBounds(Vector2 pos, int fingerId)
	{
		// While grabbed, the grabbing finger counts as in bounds anywhere; any other finger must
		// hit the rectangle r.
		if(isGrabbed)
		{
			if(fingerId == this.fingerId)
			{
				return true;
			}
		}
		if(r.Contains(pos)) 
		{
			return true;
		}
		return false;
	}
}
