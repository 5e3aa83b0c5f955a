/*
 * Duel opening: it hides the game GUI, fades to the gate view, toggles the gate and plays the
 * prince's dialog. It then fades, moves the player to tPlayerDuel, switches to third-person view,
 * starts the duel, toggles the gate back and has the prince attack.
 */
using UnityEngine;

[AddComponentMenu("CutScenes/CutSceneDuel")]
public class CutSceneDuel : CutScene
{
	public LootChest			chestStoreItems;
	public Gate					gate;
	public Transform			tPlayerDuel;

	public CutSceneDuel()
	{
	}

	protected override void onBeginCutScene()
	{
		hideGameGui();

		// Move from store view to fight view
		addEvent( EvtCameraMode.create( CameraMgr.Mode.Free ) );
		addEvent( EvtFade.create( 2.0f, true, "ViewPrinceGate" ) );
		addEvent( EvtToggleGate.create( gate, true ) );
		addEvent( EvtDelay.create( 2.0f ) );

		addEvent( EvtNpcDialog.create( "Prince Solerinn", "CutPrinceDuel", true ) );

		addEvent( EvtFade.create( 2.0f, false, null ) );

		// Teleport player to proper fighing area
		addEvent( EvtSetActorPositionAndFacing.create( "Player", tPlayerDuel ) );

		// Set third person camera view
		addEvent( EvtCameraMode.create( CameraMgr.Mode.Third ) );

		// Start duel
		addEvent( EvtStartDuel.create( chestStoreItems ) );
		// Runs only after EvtStartDuel reports complete, since events advance strictly in list
		// order.
		addEvent( EvtToggleGate.create( gate, false ) );

		addEvent( EvtDelay.create( 1.0f ) );
		addEvent( EvtNpcAttack.create( "Prince Solerinn", false ) );
	}

	protected override void onEndCutScene()
	{
		// State is not reset to WAITING, so the duel plays only once.
		GameActorPlayer.instance.setMoveSpeedScaleImmediate( 1.0f );
		showGameGui();
	}
}
