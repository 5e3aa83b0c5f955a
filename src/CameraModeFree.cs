/*
 * Third-person mode whose update, leave and reset do nothing, so after entry unparents the camera
 * and shows the third-person model, the camera holds still.
 */
using UnityEngine;

public class CameraModeFree : CameraModeThird
{
	public CameraModeFree(Camera cam, Transform tCamControl) : base(cam, tCamControl)
	{
		
	}
	
	override public void update(Quaternion qCameraTarget)
	{
	}
	
	override public void onEnter()
	{
		tCam.parent = null;
		
		GameActorPlayer.instance.setActiveModel(GameActorPlayer.instance.getGameModelThird());
	}
	
	override public void onLeave()
	{
	}
	
	override public void onReset()
	{
	}
}
