/*
 * Third-person camera mode that first turns toward the control transform, then eases toward a goal
 * point near the player each update; entering unparents the camera.
 */
using UnityEngine;

public class CameraModeCustomize : CameraModeThird
{
	public CameraModeCustomize(Camera cam, Transform tCamControl) : base(cam, tCamControl)
	{
		
	}
	
	override public void update(Quaternion qCameraTarget)
	{
		slerpLookAtPlayer();
		updateTargetCamPos();
		slerpToTargetCamPos();
	}
	
	override protected void updateTargetCamPos()
	{
		targetCamPos = GameActorPlayer.instance.myTransform.TransformPoint(GameActorPlayer.instance.cameraOffset);
		// The goal sits one unit in front of the control, not behind it, and there is no wall
		// check as in the base mode.
		targetCamPos += tCamControl.forward * 1.0f;
		targetCamPos += tCamControl.up * GameActorPlayer.instance.camHeightThirdPerson;
	}
	
	override public void onEnter()
	{
		tCam.parent = null;
		
		GameActorPlayer.instance.setActiveModel(GameActorPlayer.instance.getGameModelThird());
	}
}
