using UnityEngine;

/// <summary>
/// Fades the screen out and back in over fadeTime. While the screen is dark the camera moves to
/// the named object (when one is given). Without waitForFadeDone the event completes at that dark
/// point and the fade back in runs on behind the next events.
/// </summary>
public class EvtFade : CutSceneEvent
{
	protected float fadeTime;
	protected bool waitForFadeDone;
	protected string camPositionName;

	public static EvtFade create(float fadeTime, bool waitForFadeDone, string camPositionName)
	{
		EvtFade a = (EvtFade)ScriptableObject.CreateInstance(typeof(EvtFade));
		a.fadeTime = fadeTime;
		a.waitForFadeDone = waitForFadeDone;
		a.camPositionName = camPositionName;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		MyGameMgr.getInstance().getGuiFader().startFade(new Color(1,1,1,0), new Color(1,1,1,1), fadeTime, true, onFadeStatus);
	}

	protected void onFadeStatus(int status)
	{
		if (status == GuiFader.STATUS_FADE1) {
			if (camPositionName != null) {
				EvtCameraPosition.moveCamera(camPositionName);
			}
			if (!waitForFadeDone) {
				setComplete();
			}
		} else if (status == GuiFader.STATUS_FADE_DONE) {
			setComplete();
		}
	}
}
