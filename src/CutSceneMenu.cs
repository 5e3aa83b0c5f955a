/*
 * Main menu backdrop: it may always start, frees the camera at CameraPosition, and shows the full
 * or simple menu GUI depending on whether saves exist.
 */
using UnityEngine;

[AddComponentMenu("CutScenes/CutSceneMenu")]
public class CutSceneMenu : CutScene
{
	public CutSceneMenu()
	{
	}

	/// <summary>
	/// Hides every GUI element as soon as the component starts.
	/// </summary>
	private void Start()
	{
		// Hide game gui
		SimpleGUI.instance.hideAllElements();
	}

	public override bool shouldStart()
	{
		return true;
	}

	protected override void onBeginCutScene()
	{
		hideGameGui();
		addEvent( EvtCameraMode.create( CameraMgr.Mode.Free ) );
		addEvent( EvtCameraPosition.create( "CameraPosition" ) );
		if( MainMenuInit.instance.hasSaves )
			addEvent( EvtShowGui.create( MyGameMgr.TAG_GUI_MAIN_MENU, true ) );
		else
			addEvent( EvtShowGui.create( MyGameMgr.TAG_GUI_MAIN_MENU_SIMPLE, true ) );
	}

	protected override void onEndCutScene()
	{
	}
}
