using UnityEngine;

/// <summary>
/// Per-scene view distance of the main camera; scenes without one get the default.
/// </summary>
public class LayerCullConfig : MonoBehaviour {
	public static float DEFAULT_FAR_CLIP = 300f;

	public float farClipPlane = DEFAULT_FAR_CLIP;

	public void configureCulling(Camera cam) {
		cam.farClipPlane = farClipPlane;
	}

	public static void setDefaultCulling(Camera cam) {
		cam.farClipPlane = DEFAULT_FAR_CLIP;
	}
}
