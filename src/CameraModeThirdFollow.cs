/*
 * Unparented trailing camera. Each update turns it toward the control transform, picks a goal
 * point above the player's camera offset, and eases toward it. It only chases that point outside a
 * distance band and otherwise keeps its place.
 */
using UnityEngine;

public class CameraModeThirdFollow : CameraMode
{
	protected Vector3 targetCamPos;
	protected Vector3 offset;
	
	public CameraModeThirdFollow(Camera cam, Transform tCamControl) : base (cam)
	{
		this.tCamControl = tCamControl;
	}
	
	override public void update(Quaternion qCameraTarget)
	{
		slerpLookAtPlayer();
		updateTargetCamPos();
		slerpToTargetCamPos();
	}
	
	override public void onEnter()
	{
		tCam.parent = null;
		
		GameActorPlayer.instance.setActiveModel(GameActorPlayer.instance.getGameModelThird());
	}
	
	protected virtual void updateTargetCamPos()
	{
		Vector3 pos = GameActorPlayer.instance.myTransform.TransformPoint(GameActorPlayer.instance.cameraOffset);
		pos += tCamControl.up * GameActorPlayer.instance.camHeightWeaponThirdPerson;
		
		// Defaults to the current position, so the move step is idle between 5 and 10 units. At 7
		// units the camera stays; at 3 or 12 it heads for the point.
		targetCamPos = tCam.position;
		if(Vector3.Distance(tCam.position, pos) > 10.0f)
		{
			targetCamPos = pos;	
		}
		else if(Vector3.Distance(tCam.position, pos) < 5.0f)
		{
			targetCamPos = pos;	
		}
	}
	
	public void lookAtPlayer()
	{
		tCam.rotation = Quaternion.LookRotation(tCamControl.position - tCam.position);
	}
	
	public void slerpLookAtPlayer()
	{
		tCam.rotation = Quaternion.Slerp(tCam.rotation, Quaternion.LookRotation(tCamControl.position - tCam.position), GameActorPlayer.instance.rotationalDamping * SimpleGUI.instance.timeDeltaReal);
	}
	
	public void slerpLookToCamControl()
	{
		tCam.rotation = Quaternion.Slerp(tCam.rotation, tCamControl.rotation, Time.deltaTime * GameActorPlayer.instance.rotationalDamping);
	}
	
	public void slerpToTargetCamPos()
	{
		tCam.position = Vector3.Slerp(tCam.position, targetCamPos, Time.deltaTime * GameActorPlayer.instance.positionDamping);
	}
	
	public void slerpToTargetCamPosRealTime()
	{
		tCam.position = Vector3.Slerp(tCam.position, targetCamPos, SimpleGUI.instance.timeDeltaReal * GameActorPlayer.instance.positionDamping);
	}
}
