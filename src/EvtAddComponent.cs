using System;
using UnityEngine;

/// <summary>
/// Adds the component with the given class name (a game class or a UnityEngine one) to the named
/// object.
/// </summary>
public class EvtAddComponent : CutSceneEvent
{
	protected string objName;
	protected string compName;

	public static EvtAddComponent create(string objName, string compName)
	{
		EvtAddComponent a = (EvtAddComponent)ScriptableObject.CreateInstance(typeof(EvtAddComponent));
		a.objName = objName;
		a.compName = compName;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		GameObject obj = GameObject.Find(objName);
		Type t = Type.GetType(compName);
		if (t == null) {
			t = typeof(Component).Assembly.GetType("UnityEngine." + compName);
		}
		if (obj != null && t != null) {
			obj.AddComponent(t);
		} else {
			MonoBehaviour.print("cannot add component " + compName + " to " + objName);
		}
		setComplete();
	}
}
