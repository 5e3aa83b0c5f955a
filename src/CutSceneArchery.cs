/*
 * Archery tournament: it requires the start conditions and an equipped bow, then builds a scripted
 * sequence. The sequence shows the target, places the player, and three times waits for a shot,
 * views the target and shows a score caption. The score is recomputed from the target's recorded
 * hits whenever the caption text is produced, and ending the scene resets it so it can be
 * replayed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("CutScenes/CutSceneArchery")]
public class CutSceneArchery : CutScene
{
	/// <summary>
	/// Used both as the camera animation destination and, by its object name, as the camera
	/// position to show after each shot.
	/// </summary>
	public Transform				tViewTarget;

	public WorldTarget				hitTarget;
	public int						totalScore;

	public CutSceneArchery()
	{
	}

	private void Start()
	{
	}

	public override bool shouldStart()
	{
		// Skips the base achievement check, so the tournament can be started again after
		// finishing.
		if( !isStartConditionsMet() )
			return false;
		if( GameActorPlayer.instance.hasBowEquipped() )
			return true;
		MyGameMgr.getInstance().showMessage( "You need to equip a bow." );
		return false;
	}

	protected override void onBeginCutScene()
	{
		totalScore = 0;
		hideGameGui();
		GameActorPlayer.instance.setMoveSpeedScaleImmediate( 0.0f );

		addEvent( EvtCameraMode.create( CameraMgr.Mode.Free ) );
		addEvent( EvtCameraPosition.create( "startViewArcheryTarget" ) );
		addEvent( EvtCreateAnimation.create( "viewArcheryTarget", 2.0f, CameraMgr.instance.camMain.gameObject, tViewTarget.gameObject, true ) );

		// Start hit targets fresh
		hitTarget.reset();
		// Gives the target view animation time to play before the player is placed.
		addEvent( EvtDelay.create( 3.0f ) );
		addEvent( EvtSetActorPositionAndFacing.create( "Player", GameObject.Find( "_ArcheryPlayerPosition" ).transform ) );
		addEvent( EvtCameraMode.create( CameraMgr.Mode.First ) );

		//
		// Shot 1
		//
		addEvent( EvtWaitForAttack.create( true ) );
		addEvent( EvtDelay.create( 1.0f ) );
		addEvent( EvtCameraMode.create( CameraMgr.Mode.Free ) );
		addEvent( EvtCameraPosition.create( tViewTarget.gameObject.name ) );
		// getScoreText is handed over as a method rather than a string, so the event produces the
		// score text instead of this line.
		addEvent( EvtShowTextGenerated.create( getText( 1 ), getScoreText, 2.0f ) );
		addEvent( EvtDelay.create( 1.0f ) );

		//
		// Shot 2
		//
		addEvent( EvtCameraMode.create( CameraMgr.Mode.First ) );
		addEvent( EvtDelay.create( 1.0f ) );
		addEvent( EvtWaitForAttack.create( true ) );
		addEvent( EvtDelay.create( 1.0f ) );
		addEvent( EvtCameraMode.create( CameraMgr.Mode.Free ) );
		addEvent( EvtCameraPosition.create( tViewTarget.gameObject.name ) );
		addEvent( EvtShowTextGenerated.create( getText( 2 ), getScoreText, 2.0f ) );
		addEvent( EvtDelay.create( 1.0f ) );

		//
		// Shot 3
		//
		addEvent( EvtCameraMode.create( CameraMgr.Mode.First ) );
		addEvent( EvtDelay.create( 1.0f ) );
		addEvent( EvtWaitForAttack.create( true ) );
		addEvent( EvtDelay.create( 1.0f ) );
		addEvent( EvtCameraMode.create( CameraMgr.Mode.Free ) );
		addEvent( EvtCameraPosition.create( tViewTarget.gameObject.name ) );
		addEvent( EvtShowTextGenerated.create( getText( 3 ), getScoreText, 2.0f ) );
		addEvent( EvtDelay.create( 1.0f ) );

		addEvent( EvtCameraModeRestore.create() );
	}

	protected string getScoreText()
	{
		return "Total Score: " + calcScore();
	}

	protected string getText( int shot )
	{
		return "Shot " + shot + " of 3\n";
	}

	protected int calcScore()
	{
		// Rebuilt from zero on every call, so repeated captions do not accumulate.
		totalScore = 0;

		// Iterate through target hits to calculate score
		List< WorldTargetHitInfo > info = hitTarget.getHits();
		// At most the first three hits count; missing hits add nothing.
		for( int i = 0; i < 3; i++ )
		{
			if( i < info.Count )
			{
				// Center the position on the target in the x,z plane
				Vector3 dart = info[ i ].pos;
				// Only x is replaced by the target centre's x, so the distance below comes from
				// the y and z offsets.
				dart.x = hitTarget.transform.position.x;

				// Calculate the distance of the dart from the center of the target
				float d = Vector3.Distance( dart, hitTarget.transform.position );
				SphereCollider c = (SphereCollider)hitTarget.collider;
				// The score falls linearly with distance over the collider radius: a hit at 0.25
				// of the radius gives s = 0.75 and 75 points. A hit outside the radius gives a
				// negative value that lowers the total.
				float s = 1 - (d / c.radius);
				int r = (int)( s * 100 );
				totalScore += r;
				Debug.Log( "Scored value: " + r );
			}
		}

		return totalScore;
	}

	/// <summary>
	/// Resets to WAITING with emptied lists so the tournament can be replayed without repeating
	/// events; a total of 50 or more grants the tournament achievement.
	/// </summary>
	protected override void onEndCutScene()
	{
		state = CutSceneState.WAITING;
		listEvents.Clear();
		listFinalEvents.Clear();
		GameActorPlayer.instance.setMoveSpeedScaleImmediate( 1.0f );
		showGameGui();

		// Uses the total left by the most recent calcScore call.
		if( totalScore >= 50 )
		{
			MyGameMgr.getInstance().showMessage( "Good shooting!" );
			GameActorPlayer.instance.achievementMgr.ensureAchievement( "TournamentComplete" );
		}
	}
}
