/*
 * Turns a touch on the button into a one-axis slider: only a negative vertical offset from the
 * rect's center counts, giving a power from 0 to 1 and moving the button along that offset.
 * Activation grabs the touching finger, each later move recomputes the state, and deactivation
 * zeroes power and animates the button back to relPos. init must run first so that centerPos and
 * the span limits are set.
 */
using UnityEngine;

[AddComponentMenu("SimpleGUI/SlideButton")]
public class SlideButton : SimplePushButton
{
	public Vector2 vDir = new Vector2();
	public float  power = 0;

	protected Vector2 centerPos = new Vector2();
	protected float   span = 0;

	protected float   minSpan		= 0;
	protected float   maxSpan		= 0;

	public	float	minRadius		= 0.1f;
	public	float	maxRadius		= 1.0f;

	protected float	totalSpan		= 0.0f;

	protected bool	isGrabbed		= false;
	protected int	fingerId		= -1; // id of the finger that grabbed us

	protected Vector2	vDiff = new Vector2();
	protected float		vDiffMag;

	public override void init()
	{
		if (initialized)
			return;
		base.init();

		fingerId = -1;

		calcScreenRect();
		centerPos = r.getCenter();

		// Span is half the rect width; with a width of 200 and the default radii, minSpan is 10
		// and maxSpan is 100.
		span		= r.getSize().x * 0.5f;
		minSpan		= minRadius * span;
		maxSpan		= maxRadius * span;

		reset(true);
	}

	public override bool processActivated (Vector2 pos, int fingerId)
	{
		btnState = ButtonState.BTN_ACTIVATED;
		if (isContinuous || sendActivateEvent)
		{
			if (btnHandlers != null)
				foreach (SimpleEventHandler eventHandler in btnHandlers)
					eventHandler.onEvent(this);
		}
		isGrabbed	= true;
		this.fingerId= fingerId;

		calcState(pos);
		return true;
	}

	public override bool processActiveContinued (Vector2 pos, Vector2 posDelta, int fingerId)
	{
		if (isContinuous)
			if (btnHandlers != null)
				foreach (SimpleEventHandler eventHandler in btnHandlers)
					eventHandler.onEvent(this);
		calcState(pos);
		return true;
	}

	public override bool processDeactivated (Vector2 pos, int fingerId)
	{
		btnState = ButtonState.BTN_DEACTIVATED;
		if (sendActivateEvent)
			if (btnHandlers != null)
				foreach (SimpleEventHandler eventHandler in btnHandlers)
					eventHandler.onEvent(this);

		reset(true);
		return true;
	}

	public override bool processReleased (Vector2 pos, int fingerId)
	{
		btnState = ButtonState.BTN_RELEASED;
		if (!isContinuous)
			if (btnHandlers != null)
				foreach (SimpleEventHandler eventHandler in btnHandlers)
					eventHandler.onEvent(this);
		return true;
	}

	private void reset(bool animateToCenter)
	{
		power		= 0f;
		isGrabbed	= false;
		fingerId = -1;
		vDir		= Vector2.zero;

		if (animateToCenter)
			animateToPositionGuiRelative(relPos, 0.0f, 0.3f);
		else
			setPositionGuiRelative(relPos);
	}

	private void calcState(Vector2 pos)
	{
		vDir = (pos - centerPos);

		// Only a negative y offset survives, so a touch above center leaves vDir zero, power
		// becomes 0 and the button resets.
		vDir.x = 0.0f;
		if (vDir.y > 0.0f)
			vDir.y = 0.0f;

		// With maxSpan 100 and an offset of y -50, power is 0.5 and the button sits 50 below
		// center; offsets past maxSpan clamp power to 1.
		power = vDir.magnitude / maxSpan;
		if (power > 1.0f)
			power = 1.0f;

		if (power == 0.0f)
		{
			reset(true);
			return;
		}

		vDir = vDir.normalized;

		setPositionScreenAbsolute(centerPos + vDir * (power * maxSpan));
	}

	// check if the passed finger is touching within this button
	public override bool isInBounds(Vector2 pos, int fingerId)
	{
		// The grabbing finger stays in bounds anywhere, so a drag continues past the ring; other
		// touches must land between minSpan and maxSpan.
		if (isGrabbed && fingerId == this.fingerId)
			return true;

		vDiff		= pos - centerPos;
		vDiffMag	= vDiff.magnitude;

		if (vDiffMag > maxSpan)
			return false;

		if (vDiffMag < minSpan)
			return false;

		return true;
	}
}
