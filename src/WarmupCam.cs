/*
 * Keeps its camera disabled, rendering one frame on each warmUp call and enabling it for three
 * frames after each level load; Awake stores the static instance.
 */
using System.Collections;
using UnityEngine;

public class WarmupCam : MonoBehaviour {
    public static WarmupCam instance;

    private void Awake() {
        instance = this;
        camera.enabled = false;
    }

	private void Start () {
	}

    public void warmUp() {
        camera.Render();
    }

    private IEnumerator doWarmup() {
        camera.enabled = true;
        yield return null;
        camera.enabled = true;
        yield return null;
        camera.enabled = true;
        yield return null;
        camera.enabled = false;
    }

    private void OnLevelWasLoaded(int level) {
        StartCoroutine(doWarmup());
    }
}
