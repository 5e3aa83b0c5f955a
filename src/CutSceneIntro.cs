/*
 * Opening scene: it frees the camera at ViewStart and builds a camera animation named pan through
 * Intro1 and Intro2. It plays that animation once and waits a second, then ends in third-person
 * camera mode.
 */
using UnityEngine;

[AddComponentMenu("CutScenes/CutSceneIntro")]
public class CutSceneIntro : CutScene
{
	public CutSceneIntro()
	{
	}

	protected override void onBeginCutScene()
	{
		hideGameGui();

		addEvent( EvtCameraMode.create( CameraMgr.Mode.Free ) );
		addEvent( EvtCameraPosition.create( "ViewStart" ) );

		EvtCreateMultiAnimation pan = EvtCreateMultiAnimation.create
			( "pan",
			Camera.main.gameObject,
			false,
			false );
		pan.addDestKey( GameObject.Find( "Intro1" ), 2.0f );
		pan.addDestKey( GameObject.Find( "Intro2" ), 4.0f );
		addEvent( pan );

		// Plays the clip built by the preceding event, so these two events must keep this order.
		addEvent
			( EvtPlayAnimation.create( "pan", Camera.main.gameObject, false, 0, 1.0f, WrapMode.Once, false ) );

		addEvent( EvtDelay.create( 1.0f ) );
	}

	protected override void onEndCutScene()
	{
		CameraMgr.instance.cameraModeId = CameraMgr.Mode.Third;
		showGameGui();
	}
}
