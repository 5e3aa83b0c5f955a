/*
 * Runs a cut scene as an ordered list of events followed by a list of final events. A coroutine
 * advances one event at a time and updates the current event once per frame until it reports
 * complete. A scene starts from a player trigger or a direct call, may save the game first, and
 * freezes the player. On completion it records an achievement, which makes the default shouldStart
 * refuse later runs. Subclasses fill the lists in onBeginCutScene, and dialog code can splice new
 * events in after the current one through the append index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("CutScenes/CutScene")]
public class CutScene : MonoBehaviour, DialogOptionListener
{
	public enum CutSceneState
	{
		WAITING,
		RUNNING,
		COMPLETE
	}

	public static string				TAG_GUI_CUT_SKIP = "GuiCutSceneSkip";
	public static string				TAG_GUI_CUT_SEQUENCE = "GuiCutSequence";

	public static string				MSG_CUT_SCENE_START = "notifyCutSceneStart";
	public static string				MSG_CUT_SCENE_COMPLETE = "notifyCutSceneComplete";

	/// <summary>
	/// Set when any scene starts and cleared only at the end of runCutScene; subclasses check it to
	/// refuse overlapping scenes.
	/// </summary>
	public static bool					cutSceneIsRunning;
	public static CutScene				currentCutScene;

	public string						cutSceneID = "Unknown";
	public ConditionDef[]				startCondDef;

	public bool							allowSkip;

	protected List<CutSceneEvent>		listEvents = new List<CutSceneEvent>();
	protected List<CutSceneEvent>		listFinalEvents = new List<CutSceneEvent>();
	protected CutSceneState				state;
	/// <summary>
	/// Starts at -1 on each run so that the first nextEvent moves to element 0.
	/// </summary>
	protected int						currentEventIndex;
	protected int						currentFinalEventIndex;
	protected CutSceneEvent				currentEvent;
	protected CutSceneEvent				currentFinalEvent;
	/// <summary>
	/// Insertion point for appendEvent; each append advances it, so inserted events keep the order
	/// in which they were appended.
	/// </summary>
	protected int						appendIndex;

	public GameActorNpc					currentNpc;

	// Not saved to preferences automatically.  This is useful for cut scenes that need to run
	// quicker than the 3 second delay the preferences system requires.
	public bool							disableAutoSave;

	public void addEvent( CutSceneEvent evt )
	{
		listEvents.Add( evt );
	}

	public void resetAppendIndex()
	{
		// Puts appended events directly after the running one; for example, a current index of 2
		// gives insertion at 3.
		appendIndex = currentEventIndex + 1;
	}

	public bool resetAppendIndexDialogOptions()
	{
		// Searches forward from the event after the current one for the next dialog-options event,
		// so that appended events land before it. Returns false and leaves appendIndex unchanged
		// when there is none.
		for( int i = currentEventIndex + 1; i < listEvents.Count; i++ )
		{
			CutSceneEvent evt = listEvents[ i ];
			if( evt is EvtDialogOptions )
			{
				appendIndex = i;
				return true;
			}
		}
		return false;
	}

	public void appendEvent( CutSceneEvent evt )
	{
		// Insert shifts the later events back; while appendIndex is past the current index, the
		// running event keeps its position.
		listEvents.Insert( appendIndex, evt );
		appendIndex++;
	}

	public void addFinalEvent( CutSceneEvent evt )
	{
		listFinalEvents.Add( evt );
	}

	protected void hideGameGui()
	{
		SimpleGUI.instance.hideElementsWithTag( MyGameMgr.TAG_GUI_GAME );
		GameActorPlayer.instance.stopMovement();
	}

	protected void showGameGui()
	{
		SimpleGUI.instance.showOnlyElementsWithTag( MyGameMgr.TAG_GUI_GAME );
	}

	private void OnTriggerEnter( Collider other )
	{
		// Only colliders on the player layer can start the scene.
		if( other.gameObject.layer != MyGameMgr.LAYER_PLAYER )
			return;
		checkShouldStart();
	}

	protected void checkShouldStart()
	{
		// Only a waiting scene starts; subclasses that set state back to WAITING in onEndCutScene
		// become repeatable.
		if( state != CutSceneState.WAITING )
			return;

		if( shouldStart() )
			startCutScene();
	}

	public virtual bool onGUIEvent( SimpleGUIElement elem )
	{
		return true;
	}

	public virtual void onSelectDialogOption( DialogOption option )
	{
		print( "Selected option: " + option.getText() );
		if( option.getChildDialogDef() != null )
		{
			print( "showing child dialog with sections: " + option.getChildDialogDef().getNumSections() );
			option.getChildDialogDef().createCutSceneEvents( this, currentNpc, false, false );
		}
		else
		{
			print( "No child dialog to show" );
		}
	}

	public virtual bool shouldStart()
	{
		// The achievement will exist on the player if this has been run before
		if( GameActorPlayer.instance.achievementMgr.verifyAchievement( getAchievementId() ) )
			return false;
		return isStartConditionsMet();
	}

	protected bool isStartConditionsMet()
	{
		// Null entries are skipped, and ConditionalDataDef decides the combined result.
		ConditionalDataDef condDef = new ConditionalDataDef();
		for( int i = 0; i < startCondDef.Length; i++ )
		{
			if( startCondDef[ i ] != null )
				condDef.addCondition( startCondDef[ i ] );
		}
		return condDef.isConditionsMet();
	}

	public void startCutScene()
	{
		startCutScene( !disableAutoSave );
	}

	public void startCutScene( bool saveGame )
	{
		// The camera mode is pushed before anything runs, so final events can restore it.
		MyGameMgr.getInstance().pushCameraMode();

		cutSceneIsRunning = true;
		currentCutScene = this;

		// Save the game before starting the cut scene
		if( MyGameMgr.globalState == MyGameMgr.GlobalState.PLAY && saveGame )
		{
			// Avoid immediately saving the game if we have just loaded.  This is useful for cut scenes that
			// run immediately after loading, like a flashback.
			if( (Time.time - GameState.timeLastLoadGame) > 3.0f )
			{
				print( "saving game" );
				GameState.saveGame( GameConfig.activeSlotIndex );
			}
		}
		StartCoroutine( runCutScene() );
	}

	protected IEnumerator runCutScene()
	{
		print( "running cut scene: " + gameObject.name );
		GameActorPlayer.instance.stopMovement();
		GameActorPlayer.instance.setMoveSpeedScaleImmediate( 0.0f );

		bool done = false;
		// Per-run reset, so a restarted scene walks both lists from the beginning.
		currentEventIndex = -1;
		currentFinalEventIndex = -1;
		currentEvent = null;
		currentFinalEvent = null;
		state = CutSceneState.RUNNING;
		GuiCutSequence.instance.setCutScene( this );
		// Runs after the reset and before the first nextEvent, which is where subclasses fill
		// listEvents.
		onBeginCutScene();

		if( allowSkip )
			SimpleGUI.instance.showElementsWithTag( TAG_GUI_CUT_SKIP );

		SendMessage( MSG_CUT_SCENE_START, SendMessageOptions.DontRequireReceiver );

		// Start first event
		nextEvent();

		// Run events
		while( !done )
		{
			// A null event means the list ran out or onSkip cleared it. An event that completes in
			// onActivate is passed over in the same frame without an update, so a chain of instant
			// events runs without yielding.
			if( currentEvent == null )
			{
				done = true;
			}
			else if( currentEvent.isComplete() )
			{
				nextEvent();
			}
			else
			{
				currentEvent.onUpdate( this );
				// Yields only after updating an unfinished event, so each pending event gets one
				// onUpdate per frame.
				yield return null;
			}
		}

		done = false;

		// Start first final event
		nextFinalEvent();

		// Final events still run after a skip, because onSkip only clears the main list position.
		while( !done )
		{
			if( currentFinalEvent == null )
			{
				done = true;
			}
			else if( currentFinalEvent.isComplete() )
			{
				nextFinalEvent();
			}
			else
			{
				currentFinalEvent.onUpdate( this );
				yield return null;
			}
		}

		// State is set to COMPLETE before onEndCutScene, so subclasses can override it with
		// WAITING.
		state = CutSceneState.COMPLETE;
		onEndCutScene();
		// Cut scene is complete, hide skip button
		if( allowSkip )
			SimpleGUI.instance.hideElementsWithTag( TAG_GUI_CUT_SKIP );

		// Recorded after onEndCutScene; from then on the base shouldStart returns false for this
		// scene.
		GameActorPlayer.instance.achievementMgr.ensureAchievement( getAchievementId() );
		GameActorPlayer.instance.setMoveSpeedScale( 1.0f );

		// Inform others that the cut scene is complete
		SendMessage( MSG_CUT_SCENE_COMPLETE, SendMessageOptions.DontRequireReceiver );

		cutSceneIsRunning = false;
	}

	protected virtual string getAchievementId()
	{
		return "CutScene_" + cutSceneID;
	}

	protected void nextEvent()
	{
		if( currentEvent != null )
			onEndEvent( currentEvent );

		// At the last element, or with an empty list (-1 >= -1), currentEvent becomes null and the
		// run loop ends.
		if( currentEventIndex >= listEvents.Count - 1 )
		{
			currentEvent = null;
		}
		else
		{
			currentEventIndex++;
			currentEvent = listEvents[ currentEventIndex ];
			onBeginEvent( currentEvent );
		}
	}

	protected void nextFinalEvent()
	{
		if( currentFinalEvent != null )
			onEndEvent( currentFinalEvent );

		if( currentFinalEventIndex >= listFinalEvents.Count - 1 )
		{
			currentFinalEvent = null;
		}
		else
		{
			currentFinalEventIndex++;
			currentFinalEvent = listFinalEvents[ currentFinalEventIndex ];
			onBeginEvent( currentFinalEvent );
		}
	}

	public void onCutSceneContinue()
	{
		if( currentEvent != null )
			currentEvent.onContinue( this );
	}

	public void onSkip()
	{
		// Get current event, and ask if all events should be skipped
		for( int i = currentEventIndex; i < listEvents.Count; i++ )
		{
			CutSceneEvent evt = listEvents[ i ];
			evt.onSkip( this );
		}
		// Every event from the current one onward gets onSkip, and currentEvent is nulled without
		// onEndEvent, so the main loop exits on its next check.
		currentEventIndex = listEvents.Count;
		currentEvent = null;
	}

	protected virtual void onBeginCutScene()
	{
		// Implemented by subclasses
	}

	protected virtual void onBeginEvent( CutSceneEvent evt )
	{
		// The base behaviour activates the event; with the default onActivate it completes
		// immediately.
		evt.onActivate( this );
	}

	protected virtual void onEndEvent( CutSceneEvent evt )
	{
		evt.onDeactivate( this );
	}

	protected virtual void onEndCutScene()
	{
		// Implemented by subclasses
	}
}
