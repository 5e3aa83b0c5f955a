/*
 * Cut-scene event that stops what is playing on a GameObject's AudioSource and completes at once.
 */
using UnityEngine;

/// <summary>
/// Stops the audio playing on the specified GameObject.
/// </summary>
public class EvtStopAudioClip : CutSceneEvent
{
	protected GameObject objSource;

	public static EvtStopAudioClip create(GameObject objSource)
	{
		EvtStopAudioClip a = (EvtStopAudioClip)ScriptableObject.CreateInstance(typeof(EvtStopAudioClip));
		a.objSource = objSource;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		// Objects without an AudioSource are passed over.
		if (objSource.audio != null) {		
			objSource.audio.Stop();
		}
		setComplete();
	}

	public override void onSkip(CutScene cs)
	{

	}
	
}
