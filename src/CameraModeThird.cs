/*
 * Base third-person follow camera. Each update builds a goal point from the player's camera offset
 * and distance, shoulder and height values, pulls it in front of blocking geometry, then eases the
 * camera to it. Entering parents the camera to the control with no local rotation, so it turns
 * with the control. Subclasses reuse the look and move helpers.
 */
using UnityEngine;

public class CameraModeThird : CameraMode
{
	protected Vector3 targetCamPos;
	protected Vector3 offset;
	protected float dCam;
	
	protected Vector3 vDiff;
	protected RaycastHit hit;
	
	public CameraModeThird(Camera cam, Transform tCamControl) : base (cam)
	{
		this.tCamControl = tCamControl;
	}
	
	override public void update(Quaternion qCameraTarget)
	{
		updateTargetCamPos();
		slerpToTargetCamPos();
	}
	
	override public void onEnter()
	{
		tCam.parent = tCamControl;
		tCam.localRotation = Quaternion.identity;
		
		GameActorPlayer.instance.setActiveModel(GameActorPlayer.instance.getGameModelThird());
	}
	
	protected virtual void updateTargetCamPos()
	{
		targetCamPos = GameActorPlayer.instance.myTransform.TransformPoint(GameActorPlayer.instance.cameraOffset);
		
		// Knocked down uses the weapon shoulder and height values and 1.5 times the weapon
		// distance back.
		if(GameActorPlayer.instance.isKnockedDown())
		{
			targetCamPos += tCamControl.forward * -1.5f * GameActorPlayer.instance.camDistanceWeaponThirdPerson;
			targetCamPos += tCamControl.right * GameActorPlayer.instance.camOffsetShoulderWeapon;
			targetCamPos += tCamControl.up * GameActorPlayer.instance.camHeightWeaponThirdPerson;
		}
		else if(!GameActorPlayer.instance.isInCombat() || !GameActorPlayer.instance.hasMeleeWeaponEquipped())
		{
			// Out of combat or without a melee weapon; melee combat takes the weapon values below.
			targetCamPos += tCamControl.forward * -GameActorPlayer.instance.camDistanceThirdPerson;
			targetCamPos += tCamControl.right * GameActorPlayer.instance.camOffsetShoulder;
			targetCamPos += tCamControl.up * GameActorPlayer.instance.camHeightThirdPerson;
		}
		else
		{
			targetCamPos += tCamControl.forward * -GameActorPlayer.instance.camDistanceWeaponThirdPerson;
			targetCamPos += tCamControl.right * GameActorPlayer.instance.camOffsetShoulderWeapon;
			targetCamPos += tCamControl.up * GameActorPlayer.instance.camHeightWeaponThirdPerson;
		}
		
		dCam = Vector3.Distance(targetCamPos, tCamControl.position);
		
		vDiff = targetCamPos - tCamControl.position;
		// The cast stops at the goal's distance, so only geometry between the control and the goal
		// counts.
		if(Physics.Raycast(tCamControl.position, vDiff.normalized, out hit, dCam, MyGameMgr.layerMaskWorldAndActivatable))
		{
			// Stops 0.3 short of the hit: a hit 2 units out leaves the goal 1.7 units from the
			// control.
			targetCamPos = hit.point - (vDiff.normalized * 0.3f);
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
		// Moves a damped share of the remaining way each frame. Slerp clamps the fraction, so a
		// fraction of 1 or more lands on the goal.
		tCam.position = Vector3.Slerp(tCam.position, targetCamPos, Time.deltaTime * GameActorPlayer.instance.positionDamping);
	}
	
	public void slerpToTargetCamPosRealTime()
	{
		// Same move, timed by SimpleGUI's timeDeltaReal instead of Time.deltaTime.
		tCam.position = Vector3.Slerp(tCam.position, targetCamPos, SimpleGUI.instance.timeDeltaReal * GameActorPlayer.instance.positionDamping);
	}
	
	override public void onReset()
	{
		// Snaps straight to the goal with no easing.
		updateTargetCamPos();
		
		tCam.position = targetCamPos;
	}
}
