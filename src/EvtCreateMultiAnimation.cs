using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds an animation clip on an object that moves it from where it is when the event runs through
/// each destination key's position and rotation at that key's time. The clip can be played at once
/// (optionally waiting for its end) or later by name, e.g. with EvtPlayAnimation.
/// </summary>
public class EvtCreateMultiAnimation : CutSceneEvent
{
	protected string animName;
	protected GameObject objToAnimate;
	protected bool playNow;
	protected bool waitForFinish;
	protected List<Transform> listDest = new List<Transform>();
	protected List<float> listTimes = new List<float>();
	protected float timeFinish;

	public static EvtCreateMultiAnimation create(string animName, GameObject objToAnimate, bool playNow, bool waitForFinish)
	{
		EvtCreateMultiAnimation a = (EvtCreateMultiAnimation)ScriptableObject.CreateInstance(typeof(EvtCreateMultiAnimation));
		a.animName = animName;
		a.objToAnimate = objToAnimate;
		a.playNow = playNow;
		a.waitForFinish = waitForFinish;
		return a;
	}

	public void addDestKey(GameObject objDest, float time)
	{
		listDest.Add(objDest.transform);
		listTimes.Add(time);
	}

	public override void onActivate(CutScene cs)
	{
		Transform t = objToAnimate.transform;
		int n = listDest.Count + 1;
		Keyframe[][] keys = new Keyframe[7][];
		for (int k = 0; k < 7; k++) {
			keys[k] = new Keyframe[n];
		}
		setKeys(keys, 0, 0f, t.position, t.rotation);
		for (int i = 0; i < listDest.Count; i++) {
			setKeys(keys, i + 1, listTimes[i], listDest[i].position, listDest[i].rotation);
		}

		string[] props = { "localPosition.x", "localPosition.y", "localPosition.z", "localRotation.x", "localRotation.y", "localRotation.z", "localRotation.w" };
		AnimationClip clip = new AnimationClip();
		for (int k = 0; k < 7; k++) {
			clip.SetCurve(string.Empty, typeof(Transform), props[k], new AnimationCurve(keys[k]));
		}
		if (objToAnimate.animation == null) {
			objToAnimate.AddComponent<Animation>();
		}
		objToAnimate.animation.AddClip(clip, animName);

		if (playNow) {
			objToAnimate.animation.Play(animName);
		}
		if (playNow && waitForFinish) {
			timeFinish = Time.time + listTimes[listTimes.Count - 1];
		} else {
			setComplete();
		}
	}

	protected void setKeys(Keyframe[][] keys, int i, float time, Vector3 pos, Quaternion rot)
	{
		keys[0][i] = new Keyframe(time, pos.x);
		keys[1][i] = new Keyframe(time, pos.y);
		keys[2][i] = new Keyframe(time, pos.z);
		keys[3][i] = new Keyframe(time, rot.x);
		keys[4][i] = new Keyframe(time, rot.y);
		keys[5][i] = new Keyframe(time, rot.z);
		keys[6][i] = new Keyframe(time, rot.w);
	}

	public override void onUpdate(CutScene cs)
	{
		if (Time.time >= timeFinish) {
			setComplete();
		}
	}
}
