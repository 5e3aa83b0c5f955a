/*
 * Cut-scene event that assigns a clip to a GameObject's AudioSource, starts it, and completes at
 * once without waiting for playback to end.
 */
using UnityEngine;

/// <summary>
/// Plays the specified AudioClip.
/// </summary>
public class EvtPlayAudioClip : CutSceneEvent
{
	protected GameObject objSource;
	protected AudioClip clip;

	public static EvtPlayAudioClip create(GameObject objSource, AudioClip clip)
	{
		EvtPlayAudioClip a = (EvtPlayAudioClip)ScriptableObject.CreateInstance(typeof(EvtPlayAudioClip));
		a.objSource = objSource;
		a.clip = clip;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		objSource.audio.clip = clip;
		objSource.audio.Play();
		setComplete();
	}

	public override void onSkip(CutScene cs)
	{

	}
	
}
