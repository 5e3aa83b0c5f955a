/*
 * Rechecks the start on every physics step while the player stays inside the trigger, not only on
 * entry.
 */
using UnityEngine;

public class CutSceneSimpleContinuous : CutSceneSimple
{
	public CutSceneSimpleContinuous()
	{
	}

	private void OnTriggerStay( Collider other )
	{
		if( other.gameObject.layer != MyGameMgr.LAYER_PLAYER )
			return;
		checkShouldStart();
	}
}
