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

	/** Presses and releases the button at its centre, as a tap would. */
	public void simulatePress()
	{
		Vector2 pos = r.getCenter();
		processActivated(pos, 0);
		processReleased(pos, 0);
	}
}
