/*
 * Dialog camera mode. Entering shows the first-person model and hangs the camera from its head
 * mount at the control's pose. setDialogTarget then places it beside the speaking actor, and
 * update does nothing, so the camera stays where these calls leave it.
 */
using UnityEngine;

public class CameraModeDialog : CameraMode
{
	protected Vector3 targetLocalPos;
	
	public CameraModeDialog(Camera cam, Transform tCamControl) : base(cam)
	{
		this.tCamControl = tCamControl;
	}
	
	override public void update(Quaternion qCameraTarget)
	{
	}
	
	override public void onEnter()
	{
		GameActorPlayer.instance.setActiveModel(GameActorPlayer.instance.getGameModelFirst());
		
		tCam.position = tCamControl.position;
		tCam.rotation = tCamControl.rotation;
		tCam.parent = GameActorPlayer.instance.getGameModelFirst().getMountPointByName(GameModel.MOUNT_HEAD);
		
		targetLocalPos = tCam.localPosition + tCamControl.forward;
	}
	
	public void setDialogTarget(GameActor actor)
	{
		// Flat unit direction from actor to camera: with the actor at the origin and the camera at
		// (3,1.7,4), the camera moves to (0.6,1.7,0.8).
		Vector3 v1 = tCam.position - actor.myTransform.position;
		v1.y = 0.0f;
		v1.Normalize();
		
		Vector3 target = actor.myTransform.position;
		target.y = tCam.position.y;
		target += v1;
		
		tCam.position = target;
		// Keeps only the yaw, leveling pitch and roll.
		tCam.rotation = Quaternion.Euler(0.0f, tCam.rotation.eulerAngles.y, 0.0f);
	}
	
	override public void onLeave()
	{
	}
}
