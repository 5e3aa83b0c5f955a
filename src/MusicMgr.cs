using UnityEngine;
using System.Collections;

public class MusicMgr : MonoBehaviour
{
	public static MusicMgr instance;
	
	protected AudioClip clipDefault;
	
	private int fadeId;
	private bool fading;
	private float restoreVolume;
	
	void Awake() {
		instance = this;
	}
	
	public void playDefault() {
		if(clipDefault != null) {
			setCurrentMusic(clipDefault, false);
		}
	}
	
	public void setCurrentMusic(AudioClip clip, bool setDefault) {
		if(clip == null) {
			return;
		}
		
		if(setDefault) {
			clipDefault = clip;	
		}
		
		// if we're already playing this clip, bail out
		if(audio.clip == clip) {
			return;	
		}
		
		// A newer call supersedes any earlier fade and keeps the original level.
		if(!fading) {
			restoreVolume = audio.volume;
		}
		fading = true;
		fadeId++;
		StartCoroutine(doPlayClip(clip));
	}
	
	IEnumerator doPlayClip(AudioClip clip) {
		int id = fadeId;
		// Volume before the first fade-out is restored on fade-in, so one-second fades out and in keep the
		// level.
		float startVolume = audio.volume;

		// fade out
		bool done = false;
		float timeElapsed = 0f;
		float rate = 1.0f;
		
		while(!done) {
			timeElapsed += Time.deltaTime;
			// Progress over rate seconds, clamped to 1 so the last step lands exactly on the
			// target.
			float t = timeElapsed / rate;
			if(t > 1f) {
				t = 1f;
				done = true;
			}
			audio.volume = Mathf.Lerp(startVolume, 0, t);
			yield return null;
			if(id != fadeId) {
				yield break;
			}
		}
		
		// play clip
		audio.clip = clip;
		audio.Play();
		
		// fade in
		float targetVolume = restoreVolume;
		timeElapsed = 0f;
		rate = 1.0f; // how many seconds to complete lerp
		done = false;
		
		while(!done) {
			timeElapsed += Time.deltaTime;
			float t = timeElapsed / rate;
			if(t > 1f) {
				t = 1f;
				done = true;
			}
			audio.volume = Mathf.Lerp(0, targetVolume, t);
			yield return null;
			if(id != fadeId) {
				yield break;
			}
		}
		fading = false;
	}
}
