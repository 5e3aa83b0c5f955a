using UnityEngine;

/// <summary>
/// A horizontal slider: touching or dragging along it sets elemFloat (0 at the left edge, 1 at the right)
/// and sends the event to the button handlers.
/// </summary>
[AddComponentMenu("SimpleGUI/SimpleSlider")]
public class SimpleSlider : SimplePushButton
{
	public void updateSlider(float value)
	{
		elemFloat = Mathf.Clamp01(value);
	}

	protected void slideTo(Vector2 pos)
	{
		updateSlider(r.getWidth() > 0f ? (pos.x - r.left) / r.getWidth() : 0f);
		sendEvent();
	}

	public override bool processActivated(Vector2 pos, int fingerId)
	{
		btnState = ButtonState.BTN_ACTIVATED;
		slideTo(pos);
		return true;
	}

	public override bool processActiveContinued(Vector2 pos, Vector2 posDelta, int fingerId)
	{
		slideTo(pos);
		return true;
	}
}
