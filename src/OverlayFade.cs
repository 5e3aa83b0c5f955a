/*
 * Fades this object's material colour from c1 to c2 after an optional delay, optionally fades it
 * back, then destroys its parent, or itself when unparented, after delayFadeDestroy seconds.
 * Between the two fades it can move the main camera to this object.
 */
using System.Collections;
using UnityEngine;

public class OverlayFade : MonoBehaviour {
    public float totalTime = 1.0f;
    public Color c1 = new Color(1.0f, 1.0f, 1.0f, 0);
    public Color c2 = new Color(1.0f, 1.0f, 1.0f, 1f);
    public float delayFadeStart;
    public bool reverseFade = true;
    public bool moveMainCam = true;
    public float delayFadeDestroy = 0.1f;

    protected float fadeTime;

    private void Start() {
        if(reverseFade) {
            // With a reverse fade the two halves share totalTime, e.g. 1.0 gives 0.5 s each way.
            fadeTime = totalTime * 0.5f;
        }
        else {
            fadeTime = totalTime;
        }
        renderer.material.color = c1;
        StartCoroutine(doFade());
    }

    private IEnumerator doFade() {
        if (delayFadeStart > 0) {
            yield return new WaitForSeconds(delayFadeStart);
        }
		float currentTime = 0;
        bool done = false;
        while (!done) {
            currentTime += Time.deltaTime;
            float t = currentTime / fadeTime;
            // Clamping t makes the final frame show exactly c2.
            if (t >= 1) {
                t = 1;
                done = true;
            }
            renderer.material.color = Color.Lerp(c1, c2, t);
            yield return null;
        }

        if(moveMainCam) {
            // The camera keeps its own z but takes this object's x, and its y plus 3.
            float camZ = CameraMgr.instance.camMain.transform.position.z;
            Vector3 pos = transform.position;
            pos.z = camZ;
            pos.y += 3f;
            CameraMgr.instance.camMain.transform.position = pos;
        }

        if(!reverseFade) {
            yield return null;
        }
        else {
            currentTime = 0;
            done = false;
            while(!done) {
                currentTime += Time.deltaTime;
                float t = currentTime / fadeTime;
                if(t >= 1) {
                    t = 1;
                    done = true;
                }
                renderer.material.color = Color.Lerp(c2, c1, t);
                yield return null;
            }
        }
            
        // Destroying the parent removes this object along with it.
        if(transform.parent != null) {
            Destroy(transform.parent.gameObject, delayFadeDestroy);
        }
        else {
            Destroy(gameObject, delayFadeDestroy);
        }
    }
}
