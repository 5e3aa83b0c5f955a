/*
 * Grows or shrinks the object from the scale it had when first created to targetScale each time it
 * is enabled. Awake records that first scale, and OnEnable snaps back to it before starting a
 * coroutine that waits for delay, plays any attached audio and interpolates over time seconds.
 */
using UnityEngine;
using System.Collections;

public class AnimateScale : MonoBehaviour {

	protected Vector3 startScale;
	public Vector3 targetScale;
	public float time;
	public float delay;

	Transform myTransform;

	void Awake() {
		startScale = transform.localScale;
		myTransform = transform;
	}

	void Start() {
		print("on start animate scale");
	}


	void OnEnable() {
		print("on enable animate scale");
		transform.localScale = startScale;
		StartCoroutine(doAnimateScale());
	}

	IEnumerator doAnimateScale() {
		if (delay > 0f) {
			yield return new WaitForSeconds(delay);
		}
		if (audio != null) {
			audio.Play();
		}
		bool done = false;
		float timeElapsed = 0f;
		while (!done) {
			timeElapsed += Time.deltaTime;
			// With time 2 and 0.5 seconds elapsed, t is 0.25; once t reaches 1 it is clamped, so
			// the last frame lands exactly on targetScale and the loop ends.
			float t = timeElapsed / time;
			if (t >= 1) {
				t = 1;
				done = true;
			}
			myTransform.localScale = Vector3.Lerp(startScale, targetScale, t);
			yield return null;
		}
	}
}
