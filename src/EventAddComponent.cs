/*
 * Inspector component that produces an EvtAddComponent from an object name and a component type
 * name.
 */
using UnityEngine;

[AddComponentMenu("CutScenes/EventAddComponent")]
public class EventAddComponent : CutSceneEventSimple
{
	public string					objName;
	public string					compName;

	public EventAddComponent()
	{
	}

	public override CutSceneEvent createEvent()
	{
		return EvtAddComponent.create( objName, compName );
	}
}
