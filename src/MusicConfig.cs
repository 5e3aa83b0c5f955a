/*
 * On start, makes its clip the music manager's current and default track.
 */
using UnityEngine;

public class MusicConfig : MonoBehaviour {
	
	public AudioClip musicClip;
	
	void Start() {	
		if(MusicMgr.instance != null) {
			MusicMgr.instance.setCurrentMusic(musicClip, true);
		}
	}
}
