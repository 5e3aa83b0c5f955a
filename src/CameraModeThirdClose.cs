/*
 * Base third-person behavior, except that entry changes neither the parent nor the model.
 */
using UnityEngine;

public class CameraModeThirdClose : CameraModeThird
{
	public CameraModeThirdClose(Camera cam, Transform tCamControl) : base(cam, tCamControl)
	{
		
	}
	
	override public void onEnter()
	{
	}
}
