/*
 * Cut-scene event that gathers GameActors, either from every object with a tag or from one object
 * found by name. It calls onRemove on each non-player actor and completes at once.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Removes the specified GameActor. I.e. destroys it.
/// The object specified by actorObjName must have a GameActor attached.
/// </summary>
public class EvtRemoveActor : CutSceneEvent
{
	protected string actorObjName;
	public bool nameIsTag;
	
	public static EvtRemoveActor create(string actorObjName, bool nameIsTag)
	{
		EvtRemoveActor a = (EvtRemoveActor)ScriptableObject.CreateInstance(typeof(EvtRemoveActor));
		a.actorObjName = actorObjName;
		a.nameIsTag = nameIsTag;
		return a;
	}
	
	public override void onActivate(CutScene cs)
	{
		List<GameActor> objs = new List<GameActor>();
		if (nameIsTag) {
			GameObject[] theobjs = GameObject.FindGameObjectsWithTag(actorObjName);
			for (int i = 0; i < theobjs.Length; i++) {
				GameActor act = theobjs[i].GetComponent<GameActor>();
				// Tagged objects without a GameActor are passed over.
				if (act != null) {
					objs.Add(act);
				}
			}
		} else {
			GameObject obj = GameObject.Find(actorObjName);
			if (obj != null) {
				GameActor act = obj.GetComponent<GameActor>();
				if (act != null) {
					objs.Add(act);
				}
			}
		}

		foreach (GameActor act in objs) {
			// The player is never removed, even when it matches the tag or name.
			if (!act.isPlayer()) {
				act.asNpc().onRemove();
			}
		}
		setComplete();
	}
}
