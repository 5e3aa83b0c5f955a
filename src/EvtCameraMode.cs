using UnityEngine;

/// <summary>
/// Switches the camera to the specified mode.
/// </summary>
public class EvtCameraMode : CutSceneEvent
{
	protected CameraMgr.Mode mode;

	public static EvtCameraMode create(CameraMgr.Mode mode)
	{
		EvtCameraMode a = (EvtCameraMode)ScriptableObject.CreateInstance(typeof(EvtCameraMode));
		a.mode = mode;
		return a;
	}

	public override void onActivate(CutScene cs)
	{
		CameraMgr.instance.cameraModeId = mode;
		setComplete();
	}
}
