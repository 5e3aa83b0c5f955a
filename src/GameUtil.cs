using UnityEngine;

/// <summary>
/// Static helpers for object hierarchies, particles, audio and random values.
/// </summary>
public class GameUtil {

	public static int AUDIO_SAMPLE_RATE = 44100;

	/// <summary>
	/// AudioSource.Play takes its delay in samples at 44.1 kHz; this converts from seconds.
	/// </summary>
	public static ulong getAudioDelay(float seconds) {
		return (ulong)(seconds * AUDIO_SAMPLE_RATE);
	}

	public static bool convertIntToBool(int n) {
		return n != 0;
	}

	public static int convertBoolToInt(bool b) {
		return b ? 1 : 0;
	}

	/// <summary>
	/// A screen-space delta in percent of the screen size, e.g. 64 pixels on a 640 wide screen is 10.
	/// </summary>
	public static Vector2 getPosDeltaScreenPercent(Vector2 delta) {
		return new Vector2(delta.x * 100f / Screen.width, delta.y * 100f / Screen.height);
	}

	/// <summary>
	/// Searches the object and all its descendants, depth first, for the first transform with this
	/// name; null when there is none.
	/// </summary>
	public static Transform FindTFromBase(GameObject objBase, string name) {
		return findTransform(objBase.transform, name, false);
	}

	/// <summary>
	/// Like FindTFromBase, but a transform matches when its name contains the given name.
	/// </summary>
	public static Transform FindTFromBaseWildcard(GameObject objBase, string name) {
		return findTransform(objBase.transform, name, true);
	}

	public static GameObject FindFromBase(GameObject objBase, string name) {
		Transform t = FindTFromBase(objBase, name);
		if (t == null) {
			return null;
		}
		return t.gameObject;
	}

	protected static Transform findTransform(Transform t, string name, bool wildcard) {
		if (wildcard ? t.name.Contains(name) : t.name == name) {
			return t;
		}
		for (int i = 0; i < t.childCount; i++) {
			Transform found = findTransform(t.GetChild(i), name, wildcard);
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	public static void setActiveRecursively(Transform t, bool active) {
		t.gameObject.SetActiveRecursively(active);
	}

	public static void setActiveState(GameObject obj, bool active) {
		obj.SetActive(active);
	}

	public static void setLayerRecursively(GameObject obj, int layer) {
		obj.layer = layer;
		Transform t = obj.transform;
		for (int i = 0; i < t.childCount; i++) {
			setLayerRecursively(t.GetChild(i).gameObject, layer);
		}
	}

	public static void enableAllParticleEffects(GameObject obj) {
		foreach (ParticleEmitter emitter in obj.GetComponentsInChildren<ParticleEmitter>()) {
			emitter.emit = true;
		}
	}

	/// <summary>
	/// Stops emitting; particles already emitted live out their time, so the effect fades.
	/// </summary>
	public static void disableAllParticleEffects(GameObject obj) {
		foreach (ParticleEmitter emitter in obj.GetComponentsInChildren<ParticleEmitter>()) {
			emitter.emit = false;
		}
	}

	/// <summary>
	/// A trail time of zero hides a trail (see ActorWeaponMelee).
	/// </summary>
	public static void hideAllTrailRenderers(GameObject obj) {
		foreach (TrailRenderer trail in obj.GetComponentsInChildren<TrailRenderer>()) {
			trail.time = 0f;
		}
	}

	/// <summary>
	/// A random value within variance of value: getRandomVariance(3, 1) lies between 2 and 4.
	/// </summary>
	public static float getRandomVariance(float value, float variance) {
		return value + Random.Range(-variance, variance);
	}

	public static Vector3 getRandomPosInBounds(Bounds bounds) {
		return new Vector3(
			Random.Range(bounds.min.x, bounds.max.x),
			Random.Range(bounds.min.y, bounds.max.y),
			Random.Range(bounds.min.z, bounds.max.z));
	}
}
