/*
 * Rechecks while the player stays in the trigger and ignores the achievement, so only the start
 * conditions and WAITING state decide.
 */
using UnityEngine;

public class CutSceneSimpleContinuousAlways : CutSceneSimple
{
	public CutSceneSimpleContinuousAlways()
	{
	}

	private void OnTriggerStay( Collider other )
	{
		if( other.gameObject.layer != MyGameMgr.LAYER_PLAYER )
			return;
		checkShouldStart();
	}

	public override bool shouldStart()
	{
		return isStartConditionsMet();
	}
}
