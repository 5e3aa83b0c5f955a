using UnityEngine;

/// <summary>
/// Builds a clip that moves an object to a target's position and rotation over the given time.
/// </summary>
public class EvtCreateAnimation : EvtCreateMultiAnimation
{
	public static EvtCreateAnimation create(string animName, float time, GameObject objToAnimate, GameObject objTarget, bool playNow)
	{
		EvtCreateAnimation a = (EvtCreateAnimation)ScriptableObject.CreateInstance(typeof(EvtCreateAnimation));
		a.animName = animName;
		a.objToAnimate = objToAnimate;
		a.playNow = playNow;
		a.addDestKey(objTarget, time);
		return a;
	}
}
