using UnityEngine;

/// <summary>
/// Restores the camera mode that was pushed when the cut scene started.
/// </summary>
public class EvtCameraModeRestore : CutSceneEvent
{
	public static EvtCameraModeRestore create()
	{
		return (EvtCameraModeRestore)ScriptableObject.CreateInstance(typeof(EvtCameraModeRestore));
	}

	public override void onActivate(CutScene cs)
	{
		MyGameMgr.getInstance().popCameraMode();
		setComplete();
	}
}
