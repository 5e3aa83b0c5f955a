/*
 * Cut-scene event that restarts shaking on a named object. It replaces any TransformShaker there
 * with a new one set to the given pulse count, power and duration. It completes without waiting
 * for the shake to end.
 */
using UnityEngine;

/// <summary>
/// Causes the specified object to shake for the specified amount of time.
/// </summary>
public class EvtTransformShaker : CutSceneEvent
{
	protected string objName;
	protected int numPulses;
	protected float pulsePower;
	protected float pulseDuration;

	public static EvtTransformShaker create(string objName, int numPulses, float pulsePower, float pulseDuration)
	{
		EvtTransformShaker a = (EvtTransformShaker)ScriptableObject.CreateInstance(typeof(EvtTransformShaker));
		a.objName = objName;
		a.numPulses = numPulses;
		a.pulsePower = pulsePower;
		a.pulseDuration = pulseDuration;
		return a;
	}
	
	public override void onActivate(CutScene cs)
	{
		GameObject obj = GameObject.Find(objName);
		if (obj != null) {
			TransformShaker shaker = obj.GetComponent<TransformShaker>();
			if (shaker != null) {
				// Any shake already running is discarded so the new settings start fresh. Destroy
				// takes effect at the end of the frame.
				GameObject.Destroy(shaker);
			}
			shaker = obj.AddComponent<TransformShaker>();
			shaker.numPulses = numPulses;
			shaker.pulseDuration = pulseDuration;
			shaker.pulsePower = pulsePower;
		}
		setComplete();
	}

}
