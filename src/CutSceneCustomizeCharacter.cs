using UnityEngine;

[AddComponentMenu("CutScenes/CutSceneCustomizeCharacter")]
public class CutSceneCustomizeCharacter : CutScene
{
	protected string guiGroup;

	public CutSceneCustomizeCharacter()
	{
	}

	private void Start()
	{
	}

	/// <summary>
	/// Freezes the view on the face camera position and waits on the customization gui; the wait
	/// event is made by type name, so it must be a CutSceneEvent subclass of that exact name.
	/// </summary>
	protected override void onBeginCutScene()
	{
		hideGameGui();

		// Position camera and freeze the player
		addEvent( EvtCameraMode.create( CameraMgr.Mode.Free ) );
		addEvent( EvtCameraPosition.create( "CustomizeFace" ) );
		// Delay before changing UI just a little
		addEvent( EvtDelay.create( 1.5f ) );

		// Hide main game gui and show the character customization gui
		addEvent( EvtShowGui.create( "GuiCustomize", false ) );
		addEvent( EvtShowGui.create( "GuiCustomizeFace", false ) );
		// Wait until the character customization gui is closed before finishing the cut scene
		addEvent( CutSceneEvent.fromTypeName( "EvtWaitForGuiCustomize" ) );
	}

	protected override void onEndCutScene()
	{
		// Leaves the camera in first person directly rather than restoring the pushed mode.
		CameraMgr.instance.cameraModeId = CameraMgr.Mode.First;
		showGameGui();
	}
}
