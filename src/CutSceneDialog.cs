using UnityEngine;

[AddComponentMenu("CutScenes/CutSceneDialog")]
public class CutSceneDialog : CutScene
{
	/// <summary>
	/// Shared entry point for NPC conversations; the last instance to wake wins.
	/// </summary>
	public static CutSceneDialog		instance;

	protected DialogDef					currentDialogDef;

	public CutSceneDialog()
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
	/// Started by the player, so no save is made and only a running scene blocks it; the panel
	/// offers trade and train from the NPC's roles.
	/// </summary>
	public void initDialog( GameActorNpc npc )
	{
		// Assume this has been called because the player specified it and we should
		// ignore any checks for proximity
		if( !shouldStart() )
			return;

		currentNpc = npc;
		GuiDialogOptionPanel.instance.configure( this, currentNpc.isMerchant(), currentNpc.isTrainer(), true );
		startCutScene( false );
	}

	public override bool shouldStart()
	{
		if( cutSceneIsRunning )
			return false;
		return true;
	}

	/// <summary>
	/// The id depends on currentNpc, so it must be set before the scene ends.
	/// </summary>
	protected override string getAchievementId()
	{
		return "DialogNpc_" + currentNpc.getNpcDef().id;
	}

	/// <summary>
	/// The component is reused for each NPC, so both lists are rebuilt from empty every time.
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

		// Delay after cut scene before enabling game again
		addFinalEvent( EvtDelay.create( 0.3f ) );
	}

	/// <summary>
	/// A null dialog def is ignored and adds no events.
	/// </summary>
	public void createDialogCutSceneEvents( DialogDef def )
	{
		if( def == null )
			return;

		def.createCutSceneEvents( this, currentNpc, true, true );
	}

	/// <summary>
	/// Trade and train add their event at the end of the main list; returns false for unknown
	/// buttons.
	/// </summary>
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
	
	/// <summary>
	/// Without a child dialog the NPC's current dialog is shown again, which keeps the conversation
	/// going until the player leaves.
	/// </summary>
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
		currentNpc.getStateMgr().readyState();
		GameActorPlayer.instance.setMoveSpeedScaleImmediate( 1.0f );
		listEvents.Clear();
		listFinalEvents.Clear();
		showGameGui();
	}
}
