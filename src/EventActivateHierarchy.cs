/*
 * Inspector component that yields an event applying activeState, which defaults to true, to
 * objRoot.
 */
using UnityEngine;

[AddComponentMenu("CutScenes/EventActivateHierarchy")]
public class EventActivateHierarchy : CutSceneEventSimple
{
	public GameObject				objRoot;
	public bool						activeState = true;

	public EventActivateHierarchy()
	{
	}

	public override CutSceneEvent createEvent()
	{
		return EvtActivateHierarchy.create( objRoot, activeState );
	}
}
