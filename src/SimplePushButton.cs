using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The common button. Its handlers are the SimpleEventHandlers on objHandler and on its own object; they get
/// onEvent on release, and also on press and on sliding off with sendActivateEvent. A continuous button
/// sends every frame while held instead of on release.
/// </summary>
[AddComponentMenu("SimpleGUI/SimplePushButton")]
public class SimplePushButton : SimpleButton
{
	public GameObject objHandler;
	public bool isContinuous;
	public bool sendActivateEvent;

	protected List<SimpleEventHandler> btnHandlers = new List<SimpleEventHandler>();

	public override void init()
	{
		if (initialized)
			return;
		base.init();

		if (objHandler != null)
			btnHandlers.AddRange(objHandler.GetComponents<SimpleEventHandler>());
		btnHandlers.AddRange(GetComponents<SimpleEventHandler>());
		if (btnHandlers.Count < 1)
			print("Warning no button handlers for button : " + gameObject.name);

		btnState = ButtonState.BTN_DEACTIVATED;
		SimpleGUI.instance.addElement(this, true);
	}

	protected void sendEvent()
	{
		foreach (SimpleEventHandler h in btnHandlers.ToArray())
			h.onEvent(this);
	}

	public override void onShow()
	{
		foreach (SimpleEventHandler h in btnHandlers.ToArray())
			h.onShowElement(this);
	}

	public override bool processActivated(Vector2 pos, int fingerId)
	{
		btnState = ButtonState.BTN_ACTIVATED;
		if (effectActivated != null)
			effectActivated.execute(this);
		if (isContinuous || sendActivateEvent)
			sendEvent();
		return true;
	}

	public override bool processActiveContinued(Vector2 pos, Vector2 posDelta, int fingerId)
	{
		if (isContinuous)
			sendEvent();
		return true;
	}

	public override bool processDeactivated(Vector2 pos, int fingerId)
	{
		btnState = ButtonState.BTN_DEACTIVATED;
		if (effectDeactivated != null)
			effectDeactivated.execute(this);
		if (sendActivateEvent)
			sendEvent();
		return true;
	}

	public override bool processReleased(Vector2 pos, int fingerId)
	{
		btnState = ButtonState.BTN_RELEASED;
		if (effectReleased != null)
			effectReleased.execute(this);
		if (!isContinuous)
			sendEvent();
		return true;
	}
}
