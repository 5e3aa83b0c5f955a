/*
 * Cut scene event that snaps the main camera to a named marker object's position and rotation in
 * one step.
 */
using UnityEngine;

/// <summary>
/// Places the main camera at the position and rotation of the named object.
/// </summary>
public class EvtCameraPosition : CutSceneEvent
{
	protected string objName;

	public static EvtCameraPosition create(string objName)
	{
		EvtCameraPosition a = (EvtCameraPosition)ScriptableObject.CreateInstance(typeof(EvtCameraPosition));
		a.objName = objName;
		return a;
	}

	/// <summary>
	/// Static, so the same snap can be done outside a cut scene.
	/// </summary>
	public static void moveCamera(string objName)
	{
		GameObject obj = GameObject.Find(objName);
		// A missing marker leaves the camera where it is, and the event still completes.
		if (obj == null) {
			MonoBehaviour.print("camera position not found: " + objName);
			return;
		}
		Transform tCam = CameraMgr.instance.camMain.transform;
		tCam.position = obj.transform.position;
		tCam.rotation = obj.transform.rotation;
	}

	public override void onActivate(CutScene cs)
	{
		moveCamera(objName);
		setComplete();
	}
}
