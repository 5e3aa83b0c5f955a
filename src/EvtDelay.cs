/*
 * Keeps a cut-scene event running until delay seconds of game time have passed since it was
 * activated.
 */
using UnityEngine;

/// <summary>
/// Waits the specified number of seconds.
/// </summary>
public class EvtDelay : CutSceneEvent
{
	protected float delay;
	protected float timeFinished;

	public static EvtDelay create(float delay)
	{
		EvtDelay a = (EvtDelay)ScriptableObject.CreateInstance(typeof(EvtDelay));
		a.delay = delay;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		// Counted from activation, not from create.
		timeFinished = Time.time + delay;
	}

	public override void onUpdate(CutScene cs)
	{
		if (Time.time >= timeFinished) {
			setComplete();
		}
	}
}
