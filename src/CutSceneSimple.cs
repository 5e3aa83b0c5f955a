/*
 * Builds a scene from inspector data: each active object in objEvents and objFinalEvents
 * contributes the events produced by its CutSceneEventSimple components, in array then component
 * order. Optional default final events fade back, restore the camera mode and pause briefly.
 * onBeginCutSceneSimple then lets subclasses add more events after all of these.
 */
using UnityEngine;

[AddComponentMenu("CutScenes/CutSceneSimple")]
public class CutSceneSimple : CutScene
{
	public bool							addDefaultFinalEvents;
	public GameObject[]					objEvents;
	public GameObject[]					objFinalEvents;

	public bool							showGameGuiWhenDone = true;
	public bool							hideAllGuiElementsWhenDone = true;

	public CutSceneSimple()
	{
	}

	protected override void onBeginCutScene()
	{
		hideGameGui();

		GameActorPlayer.instance.stopMovement();
		
		// Create events
		for( int i = 0; i < objEvents.Length; i++ )
		{
			if( objEvents[ i ] != null && objEvents[ i ].gameObject.active )
			{
				CutSceneEventSimple[] evtSimples = objEvents[ i ].GetComponents< CutSceneEventSimple >();
				for( int j = 0; j < evtSimples.Length; j++ )
				{
					CutSceneEvent evt = evtSimples[ j ].createEvent();
					if( evt != null )
						addEvent( evt );
				}
			}
		}

		// Create final events
		for( int i = 0; i < objFinalEvents.Length; i++ )
		{
			if( objFinalEvents[ i ] != null && objFinalEvents[ i ].gameObject.active )
			{
				CutSceneEventSimple[] evtSimples = objFinalEvents[ i ].GetComponents< CutSceneEventSimple >();
				for( int j = 0; j < evtSimples.Length; j++ )
				{
					CutSceneEvent evt = evtSimples[ j ].createEvent();
					if( evt != null )
						addFinalEvent( evt );
				}
			}
		}

		// Added after any inspector final events, so they run last.
		if( addDefaultFinalEvents )
		{
			// Fade and restore camera mode when complete
			addFinalEvent( EvtFade.create( 1.0f, false, "CamControl" ) );
			addFinalEvent( EvtCameraModeRestore.create() );
			// Delay after cut scene before enabling game again
			addFinalEvent( EvtDelay.create( 0.3f ) );
		}

		onBeginCutSceneSimple();
	}

	// Convenient method for extending classes
	protected virtual void onBeginCutSceneSimple()
	{
	}

	/// <summary>
	/// State stays COMPLETE here, so the scene runs once unless a subclass resets it. Subclasses
	/// that reset it also clear the lists, since otherwise the events would be added a second time.
	/// </summary>
	protected override void onEndCutScene()
	{
		// Hiding runs first, so with both flags set only game-tagged elements end up visible.
		if( hideAllGuiElementsWhenDone )
			SimpleGUI.instance.hideAllElements( true );
		if( showGameGuiWhenDone )
			showGameGui();

		// Stop any animations that might be running on the Camera
		if( Camera.main.gameObject.animation != null )
			Camera.main.gameObject.animation.Stop();
	}
}
