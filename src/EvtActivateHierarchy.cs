using UnityEngine;

/// <summary>
/// Activates or deactivates an object and all its children.
/// </summary>
public class EvtActivateHierarchy : CutSceneEvent
{
	protected GameObject objRoot;
	protected bool activeState;

	public static EvtActivateHierarchy create(GameObject objRoot, bool activeState)
	{
		EvtActivateHierarchy a = (EvtActivateHierarchy)ScriptableObject.CreateInstance(typeof(EvtActivateHierarchy));
		a.objRoot = objRoot;
		a.activeState = activeState;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		objRoot.SetActiveRecursively(activeState);
		setComplete();
	}
}
