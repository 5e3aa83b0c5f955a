/*
 * Third-person dialog camera that holds still in update. Entering unparents the camera, records
 * its pose and shows the third-person model. setDialogTarget jumps it to an over-the-shoulder spot
 * and aims it at the other actor.
 */
using UnityEngine;

public class CameraModeDialogThird : CameraModeThird
{
	protected Vector3 lookAtPos;
	protected Quaternion qRestore;
	protected Vector3 posRestore;
	
	public CameraModeDialogThird(Camera cam, Transform tCamControl) : base(cam, tCamControl)
	{
		
	}
	
	override public void update(Quaternion qCameraTarget)
	{
	}
	
	override protected void updateTargetCamPos()
	{
		
	}
	
	public void setDialogTarget(GameActor actor)
	{
		lookAtPos = actor.myTransform.position + (Vector3.up * 1.5f);
		
		// The spot is 1.5 units up, 0.7 back and 1.4 to the player's left. The look point is 1.5
		// above the actor.
		targetCamPos = GameActorPlayer.instance.myTransform.position + (Vector3.up * 1.5f);
		targetCamPos += GameActorPlayer.instance.myTransform.forward * -0.7f;
		targetCamPos += GameActorPlayer.instance.myTransform.right * -1.4f;
		
		tCam.position = targetCamPos;
		
		tCam.LookAt(lookAtPos);
	}
	
	override public void onEnter()
	{
		tCam.parent = null;
		
		qRestore = tCam.rotation;
		posRestore = tCam.position;
		
		GameActorPlayer.instance.setActiveModel(GameActorPlayer.instance.getGameModelThird());
	}
	
	override public void onLeave()
	{
	}
}
