/*
 * Entering unparents the camera and shows the equipment model. Update does nothing, so the camera
 * keeps whatever pose it had.
 */
using UnityEngine;

public class CameraModeInventory : CameraModeThird
{
	public CameraModeInventory(Camera cam, Transform tCamControl) : base(cam, tCamControl)
	{
		
	}
	
	override public void update(Quaternion qCameraTarget)
	{
	}
	
	override public void onEnter()
	{
		tCam.parent = null;
		
		GameActorPlayer.instance.setActiveModel(GameActorPlayer.instance.getGameModelEquip());
	}
	
	override public void onLeave()
	{
		
	}
}
