using UnityEngine;

/// <summary>
/// A push button that also passes the touch to the AnimatedButtonHandlers on its object. power is how far the
/// finger has dragged from where it pressed, in button heights, up to 1. The pressing finger stays in bounds
/// until it lifts, so it can drag off the button.
/// </summary>
[AddComponentMenu("SimpleGUI/AnimatedButton")]
public class AnimatedButton : SimplePushButton
{
	public float power;

	protected Vector2 posActivated;
	protected int fingerId = -1;
	protected AnimatedButtonHandler[] animHandlers = new AnimatedButtonHandler[0];

	public override void init()
	{
		if (initialized)
			return;
		base.init();
		animHandlers = GetComponents<AnimatedButtonHandler>();
	}

	public void setNewGuiPos(Vector2 pos)
	{
		setPositionGuiRelative(pos);
	}

	public override bool isInBounds(Vector2 pos, int fingerId)
	{
		return fingerId == this.fingerId || r.Contains(pos);
	}

	public override bool processActivated(Vector2 pos, int fingerId)
	{
		this.fingerId = fingerId;
		posActivated = pos;
		power = 0f;
		base.processActivated(pos, fingerId);
		foreach (AnimatedButtonHandler h in animHandlers)
			h.processButtonActivated(this, pos, fingerId);
		return true;
	}

	public override bool processActiveContinued(Vector2 pos, Vector2 posDelta, int fingerId)
	{
		power = r.getHeight() > 0f ? Mathf.Min(1f, Vector2.Distance(pos, posActivated) / r.getHeight()) : 0f;
		base.processActiveContinued(pos, posDelta, fingerId);
		foreach (AnimatedButtonHandler h in animHandlers)
			h.processButtonActiveContinued(this, pos, posDelta, fingerId);
		return true;
	}

	public override bool processDeactivated(Vector2 pos, int fingerId)
	{
		this.fingerId = -1;
		power = 0f;
		base.processDeactivated(pos, fingerId);
		foreach (AnimatedButtonHandler h in animHandlers)
			h.processButtonDeactivated(this, pos, fingerId);
		return true;
	}

	public override bool processReleased(Vector2 pos, int fingerId)
	{
		this.fingerId = -1;
		power = 0f;
		base.processReleased(pos, fingerId);
		foreach (AnimatedButtonHandler h in animHandlers)
			h.processButtonReleased(this, pos, fingerId);
		return true;
	}
}
