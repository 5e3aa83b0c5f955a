using UnityEngine;

/// <summary>
/// A quad that can be pressed; btnState tells its handlers which phase of the press they are seeing.
/// </summary>
[AddComponentMenu("SimpleGUI/SimpleButton")]
public class SimpleButton : SimpleQuad
{
	public enum ButtonState
	{
		BTN_INACTIVE,
		BTN_ACTIVATED,
		BTN_DEACTIVATED,
		BTN_RELEASED
	}

	public ButtonState btnState = ButtonState.BTN_INACTIVE;

	/** Controller button (or trigger) that presses the button while held, as SimpleGUIContainer's controlBtnPress. */
	public InputHandler.ControllerInput controlBtnPress;

	protected bool controlBtnDown;

	/** Presses and releases the button at its centre, as a tap would. */
	public void simulatePress()
	{
		Vector2 pos = r.getCenter();
		processActivated(pos, 0);
		processReleased(pos, 0);
	}

	/** Presses on the controller button's down and releases when it is let go; a trigger is an axis, held past half way. */
	public override void processController()
	{
		if (controlBtnPress == InputHandler.ControllerInput.None)
			return;
		ControllerInputInfo input = InputHandler.instance.mapControllerInput[controlBtnPress];
		bool held = input.isAxis ? input.getAxis() > 0.5f : input.getButton();
		if (!controlBtnDown && held && (input.isAxis || input.getButtonDown()))
		{
			controlBtnDown = true;
			processActivated(r.getCenter(), 0);
		}
		else if (controlBtnDown && !held)
		{
			controlBtnDown = false;
			processReleased(r.getCenter(), 0);
		}
	}
}
