/*
 * Three seconds after a play-mode start, sets the actor's movement animation group once: the
 * forage group while roaming, otherwise the default group.
 */
using UnityEngine;
using System.Collections;

public class AnimalForage : MonoBehaviour
{
	protected ActorStateMgr				stateMgr;

	public AnimalForage()
	{
	}

	private void Start()
	{
		// Outside play mode no coroutine starts and stateMgr stays unassigned.
		if( MyGameMgr.globalState != MyGameMgr.GlobalState.PLAY )
			return;
		stateMgr = GetComponent< ActorStateMgr >();
		StartCoroutine( updateForage() );
	}

	private IEnumerator updateForage()
	{
		yield return new WaitForSeconds( 3 );
		if( stateMgr.getCurrentStateId() == ActorState.StateId.ROAM )
		{
			stateMgr.getActor().getGameModel().setCurrentAnimMoveGroup( "MoveForage" );
		}
		else
		{
			stateMgr.getActor().getGameModel().setCurrentAnimMoveGroup( GameModel.ANIM_GROUP_MOVE_DEFAULT );
		}
	}
}
