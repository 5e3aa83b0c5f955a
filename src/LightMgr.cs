using UnityEngine;

/*
 * manage base lighting from scene
 */
public class LightMgr : MonoBehaviour
{
	public static LightMgr instance;

	public enum WorldLightMode {OUTDOOR, INDOOR};
	public WorldLightMode worldLightMode;

	public Light[] outdoorLights;

	public ConfigureFog fogConfigOutdoors;

	/// <summary>
	/// Instance is set even without a GameMgr; lights are set up only when one exists.
	/// </summary>
	void Awake(){
		instance = this;
		
		if (GameMgr.instance == null) return;

		// hack: would have to find and check each new object
		Light[] lights = GameObject.FindObjectsOfType(typeof(Light)) as Light[];
		for (int i = 0; i < lights.Length; ++i){
			enableLightMasks(lights[i]);
		}

		setLightMode(worldLightMode);
	}

	/// <summary>
	/// Layer is masked to 0 to 31, since culling masks hold 32 layers.
	/// </summary>
	public static void unCullLayer(Light light, int layer){
		light.cullingMask |= 1 << (layer & 31);
	}
	
	/// <summary>
	/// Clears the bit only if set, so the XOR cannot turn a culled layer back on.
	/// </summary>
	public static void cullLayer(Light light, int layer){
		if ((light.cullingMask & (1 << layer)) != 0) {
			light.cullingMask ^= 1 << (layer & 31);
		}
	}

	// lights need to hit some layers, don't hit others
	public static void enableLightMasks(Light light){		
		for (int i = 0; i < MyGameMgr.getInstance().specialLights.Length; ++i) {
			if (light == MyGameMgr.getInstance().specialLights[i]){
				return;
			}
		}

		LightMgr.unCullLayer(light, MyGameMgr.LAYER_ACTIVATABLE);
		LightMgr.unCullLayer(light, MyGameMgr.LAYER_WORLD_PHYSICS);

		LightMgr.cullLayer(light, MyGameMgr.LAYER_POST_GUI);
		for (int i = 0; i < 4; ++i) {
			LightMgr.cullLayer(light, MyGameMgr.LAYER_GUI0 + i);
		}
	}

	//
	// this function moved to lightmgr
	//
	public void setLightMode(WorldLightMode lightMode){
		// Outdoor mode turns the outdoor lights back on and reapplies their masks and outdoor fog;
		// indoor only turns them off.
		worldLightMode = lightMode;
		if (worldLightMode == WorldLightMode.OUTDOOR) {
			setLightState(outdoorLights, true);

			// hack: shouldn't have to do this
			// who is setting these to false? static?
			for (int i = 0; i < outdoorLights.Length; ++i) {
				enableLightMasks(outdoorLights[i]);
			}

			if (fogConfigOutdoors != null){
				fogConfigOutdoors.onConfigure();
			}
		} else if (worldLightMode == WorldLightMode.INDOOR) {
			setLightState(outdoorLights, false);
		}
	}

	protected void setLightState(Light[] lights, bool b){
		for (int i = 0; i < lights.Length; ++i) {
			if (lights[i] != null) {
				lights[i].enabled = b;
			}
		}
	}
}
