/*
 * Top-down mode. Entering unparents the camera and fixes its rotation at 60 degrees pitch and 45
 * yaw. Each update eases the camera toward a point above the player.
 */
using UnityEngine;

public class CameraModeOverview : CameraModeThird
{
	public CameraModeOverview(Camera cam, Transform tCamControl) : base(cam, tCamControl)
	{
		
	}
	
	override public void update(Quaternion qCameraTarget)
	{
		updateTargetCamPos();
		slerpToTargetCamPos();
	}
	
	override protected void updateTargetCamPos()
	{
		targetCamPos = GameActorPlayer.instance.myTransform.position + Vector3.up * 5.0f;
		// Backs off 2 units along the fixed view direction.
		targetCamPos += tCam.forward * -2.0f;
	}
	
	override public void onEnter()
	{
		tCam.parent = null;
		tCam.rotation = Quaternion.Euler(60.0f, 45.0f, 0.0f);
		
		GameActorPlayer.instance.setActiveModel(GameActorPlayer.instance.getGameModelThird());
	}
}
