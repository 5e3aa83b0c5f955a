using UnityEngine;

/// <summary>
/// Shows the player's control elements in the SimpleGUI so the player can take control.
/// </summary>
public class EvtShowGuiIntro : CutSceneEvent
{

	public static EvtShowGuiIntro create()
	{
		return (EvtShowGuiIntro)ScriptableObject.CreateInstance(typeof(EvtShowGuiIntro));
	}
	
	public override void onActivate(CutScene cs)
	{

		SimpleGUIElement[] guiList = new SimpleGUIElement[5];
		guiList[0] = GameActorPlayer.instance.getVirtualStick();
		guiList[1] = GameActorPlayer.instance.attackButton;
		guiList[2] = GameActorPlayer.instance.jumpButton;
		guiList[3] = GameActorPlayer.instance.getSwipeLook();
		// Requires an object named BtnCameraMode with a SimpleGUIElement in the scene, or this
		// throws.
		SimpleGUIElement btnCam = GameObject.Find("BtnCameraMode").GetComponent<SimpleGUIElement>();
		guiList[4] = btnCam;
		SimpleGUI.instance.showElements(guiList);
		
		setComplete();
	}
}
