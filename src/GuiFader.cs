using System.Collections;
using UnityEngine;

/// <summary>
/// Fades this object's material color from c1 to c2 in a coroutine, optionally fades it back again,
/// and reports progress to a FadeStatusHandler. The element is shown when the fade begins and
/// hidden at the end. The handler gets STATUS_FADE0 after the optional delay, STATUS_FADE1 on
/// reaching c2, and STATUS_FADE_DONE after the last step.
/// </summary>
public class GuiFader : MonoBehaviour
{
	public static int STATUS_FADE0		= 0;
	public static int STATUS_FADE1		= 1;
	public static int STATUS_FADE_DONE	= 2;
	
	protected FadeStatusHandler notifyFadeStatus;
	protected float delayFadeStart;
	protected float fadeTime;
	protected Color c1 = new Color (1, 1, 1, 0);
	protected Color c2 = new Color (1, 1, 1, 1);
	protected bool reverseFade = true;
	
	public void startFade (Color color1, Color color2, float totalTime, bool doReverseFade, FadeStatusHandler handler)
	{
		startFade (color1, color2, totalTime, doReverseFade, handler, 0f);
	}
	
	public void startFade (Color color1, Color color2, float totalTime, bool doReverseFade, FadeStatusHandler handler, float delayFadeStart)
	{
		c1 = color1;
		c2 = color2;
		reverseFade = doReverseFade;
		notifyFadeStatus = handler;
		this.delayFadeStart = delayFadeStart;
		if (reverseFade) {
			// use half time for each fade direction
			fadeTime = totalTime * .5f;
		} else {
			fadeTime = totalTime;
		}
		if (renderer != null) {
			renderer.material.color = c1;
		}
		StartCoroutine (doFade ());
	}
		
	IEnumerator doFade ()
	{
		// Waits for a renderer, since startFade may run before one is present.
		while (renderer == null) {
			yield return null;
		}
		renderer.material.color = c1;
		float currentTime = 0f;
		bool done = false;
		SimpleGUIElement elem = GetComponent<SimpleGUIElement> ();
		elem.show (true);
		if (delayFadeStart > 0f) {
			yield return new WaitForSeconds (delayFadeStart);
		}
		if (notifyFadeStatus != null) {
			notifyFadeStatus (STATUS_FADE0);
			// Each status call is followed by a yielded frame so the handler's work happens before
			// the next color step.
			yield return null;
		}
		while (!done) {
			currentTime += Time.deltaTime;
			float t = currentTime / fadeTime;
			// t is clamped so the final color is exactly c2, however far the last frame
			// overshoots.
			if (t >= 1f) {
				t = 1f;
				done = true;
			}
			renderer.material.color = Color.Lerp (c1, c2, t);
			yield return null;
		}
		
	
		if (notifyFadeStatus != null) {
			notifyFadeStatus (STATUS_FADE1);
			yield return null;
		}
		yield return null;
			
		if (reverseFade == false) {
			// add one more yield so caller can run code at fade-complete
			yield return null;
		} else {
			currentTime = 0f;
			done = false;
			while (!done) {
				currentTime += Time.deltaTime;
				float t = currentTime / fadeTime;
				if (t >= 1f) {
					t = 1f;
					done = true;
				}
				renderer.material.color = Color.Lerp (c2, c1, t);
				yield return null;
			}
		}
		if (notifyFadeStatus != null) {
			notifyFadeStatus (STATUS_FADE_DONE);
		}
		elem.hide (true);
	}
	
}
