/*
 * Switches the scene to indoor presentation while the player is inside this trigger. Entering sets
 * LightMgr to INDOOR and applies the optional indoor light, ambient colour, fog, shadow position
 * and music. Leaving switches back to OUTDOOR, restores the ambient colour captured in Awake,
 * resets the shadow position and plays the default music.
 */
using UnityEngine;

public class IndoorLightingArea : MonoBehaviour
{
	public Light indoorDirectionalLight;
	public bool adjustAmbientLight;
	public Color ambientLight;
	public ConfigureFog fogConfig;
	public Transform tShadowMgrPos;

	public AudioClip clipMusic;
	protected Color originalAmbientLight;
	
	void Awake(){
		// Captured in Awake, before any trigger can change it, so exiting restores the scene's
		// starting ambient colour.
		originalAmbientLight = RenderSettings.ambientLight;
	}

	// Use this for initialization
	void Start () {
		if (indoorDirectionalLight != null){
			indoorDirectionalLight.enabled = false;
		}
	}
	
	void OnTriggerEnter(Collider other){
		if (other.gameObject.layer == MyGameMgr.LAYER_PLAYER) {
			setLightMode(LightMgr.WorldLightMode.INDOOR);
			if (indoorDirectionalLight != null){
				indoorDirectionalLight.enabled = true;
			}
			if (adjustAmbientLight){
				RenderSettings.ambientLight = ambientLight;
			}

			if (fogConfig != null){
				fogConfig.onConfigure();
			}
			if (tShadowMgrPos != null && ShadowMgr.instance != null){
				ShadowMgr.instance.setShadowCastPosition(tShadowMgrPos.position);
			}
			if (clipMusic != null){
				MusicMgr.instance.setCurrentMusic(clipMusic, false);
			}
		}
	}

	void OnTriggerExit(Collider other){
		if (other.gameObject.layer == MyGameMgr.LAYER_PLAYER) {
			// Outdoor fog comes back through LightMgr.setLightMode, which reapplies
			// fogConfigOutdoors in OUTDOOR mode.
			setLightMode(LightMgr.WorldLightMode.OUTDOOR);

			if (indoorDirectionalLight != null){
				indoorDirectionalLight.enabled = false;
			}
			if (adjustAmbientLight){
				RenderSettings.ambientLight = originalAmbientLight;
			}
			if (ShadowMgr.instance != null){
				ShadowMgr.instance.resetShadowCastPosition();
			}

			MusicMgr.instance.playDefault();
		}
	}

	protected void setLightMode(LightMgr.WorldLightMode lightMode){
		// Without a LightMgr in the scene, the light mode change is skipped.
		if (LightMgr.instance != null) {
			LightMgr.instance.setLightMode(lightMode);
		}
	}
}
