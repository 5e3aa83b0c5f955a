using UnityEngine;

[AddComponentMenu("CutScenes/CutSceneArrest")]
public class CutSceneArrest : CutScene
{
	/// <summary>
	/// Set in Awake, so the last arrest scene to wake is the one other code reaches.
	/// </summary>
	public static CutSceneArrest			instance;

	public CutSceneArrest()
	{
	}

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Skips the base achievement check, so an arrest can play any number of times; it only refuses
	/// while another scene runs.
	/// </summary>
	public void initArrest( GameActorNpc npc )
	{
		// Assume this has been called because the player was in an arrestable state, and
		// we should check that this cut scene should start regardless of proximity checks
		if( !shouldStart() )
			return;

		currentNpc = npc;
		// Dialog panel is set with all three flags false, so trade and train options are not
		// offered during an arrest.
		GuiDialogOptionPanel.instance.configure( this, false, false, false );
		startCutScene( true );
	}

	public override bool shouldStart()
	{
		if( cutSceneIsRunning )
			return false;
		return true;
	}

	protected override string getAchievementId()
	{
		return "DialogNpc_" + currentNpc.getNpcDef().id;
	}

	/// <summary>
	/// Lists are cleared first because the same component is reused for every arrest and would
	/// otherwise replay old events.
	/// </summary>
	protected override void onBeginCutScene()
	{
		hideGameGui();
		GameActorPlayer.instance.setMoveSpeedScaleImmediate( 0.0f );

		listEvents.Clear();
		listFinalEvents.Clear();

		addEvent( EvtCameraMode.create( CameraMgr.Mode.Free ) );
		addEvent( EvtFade.create( 1.0f, false, null ) );

		EvtNpcDialog evt = EvtNpcDialog.create( currentNpc, currentNpc.getNpcDef().getCurrentDialogId() );
		evt.setAutoConfigure( false );
		addEvent( evt );

		// Hide and restore when cut scene is finished
		addFinalEvent( EvtHideGui.create( new string[] { string.Empty }, true ) );

		// Fade and restore camera mode when complete
		addFinalEvent( EvtFade.create( 1.0f, false, "CamControl" ) );
		addFinalEvent( EvtCameraModeRestore.create() );
		addFinalEvent( EvtSendToJail.create() );
		// The jail teleport is added only when an object named _LocJail exists in the scene.
		GameObject objLocJail = GameObject.Find( "_LocJail" );
		if( objLocJail != null )
		{
			Transform locJail = objLocJail.transform;
			addFinalEvent( EvtSetActorPositionAndFacing.create( "Player", locJail ) );
		}

		// Delay after cut scene before enabling game again
		addFinalEvent( EvtDelay.create( 0.3f ) );
	}

	public void createDialogCutSceneEvents( DialogDef def )
	{
		if( def == null )
			return;

		def.createCutSceneEvents( this, currentNpc, true, true );
	}

	public override bool onGUIEvent( SimpleGUIElement elem )
	{
		if( elem.elemData1 == "Bye" )
		{
			// Player selected Bye
			return true;
		}
		else if( elem.elemData1 == "Trade" )
		{
			addEvent( EvtNpcTrade.create( currentNpc ) );
			return true;
		}
		else if( elem.elemData1 == "Train" )
		{
			addEvent( EvtNpcTrain.create( currentNpc ) );
			return true;
		}
		return false;
	}
	
	public override void onSelectDialogOption( DialogOption option )
	{
		// If there is a child dialog, go ahead and show it
		if( option.getChildDialogDef() != null )
		{
			createDialogCutSceneEvents( option.getChildDialogDef() );
		}
		else
		{
			createDialogCutSceneEvents( DialogDefMgr.getDialogDef( currentNpc.getNpcDef().getCurrentDialogId() ) );
		}
	}

	protected override void onEndCutScene()
	{
		state = CutSceneState.WAITING;
		// The arresting NPC is returned to its guard state, unlike the plain dialog scene.
		currentNpc.getStateMgr().readyState( ActorState.StateId.GUARD );
		GameActorPlayer.instance.setMoveSpeedScaleImmediate( 1.0f );
		// Cleared again at the end so events appended during the dialog do not carry into the next
		// arrest.
		listEvents.Clear();
		listFinalEvents.Clear();
		showGameGui();
	}
}
