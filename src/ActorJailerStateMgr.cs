/*
 * Runs a guard who arrests a criminal player and frees an innocent player from a locked cell. Each
 * update first checks for a combat target. Outside combat and cutscenes, it either starts the
 * arrest routine, or releases the jail and greets a non-criminal player standing inside the locked
 * cell. The cell bounds come from the collider of the object found in Awake.
 */
using UnityEngine;
using System.Collections;

public class ActorJailerStateMgr : ActorCityGuardStateMgr
{
	private GameObject objCellArea;

	private void Awake()
	{
		GameMgr.registerGameBehaviour(this, 0.25f);
		m_actor = GetComponent<GameActor>();
		actorController = GetComponent<ActorController>();
		cc = GetComponent<CharacterController>();

		objCellArea = GameObject.Find("_LocJail");
	}
	
	//=============================================
	//=============================================
	public override
	void onUpdate()
	{
		if (!m_actor.isDead())
		{
			targetEnemy = updateEnemyTarget();

			if (targetEnemy != null)
			{
				readyState(selectCombatState());
			}
			else if (!CutScene.cutSceneIsRunning)
			{
				// An arrest needs a criminal, non-sneaking player outside the cell. Within 5 units
				// the guard arrests regardless of facing; within 10 units only if the player is in
				// view. The currentStateId check stops an arrest already under way from
				// restarting.
				if (GameActorPlayer.instance.isCriminal() && !GameActorPlayer.instance.isSneaking)
				{
					if (!objCellArea.collider.bounds.Contains(GameActorPlayer.instance.myTransform.position))
					{
						if (currentStateId != StateId.CUSTOM_ACTION1)
						{
							if (GameActorPlayer.instance.isInRangePosition(m_actor.myTransform.position, 5f))
							{
								readyState(StateId.CUSTOM_ACTION1);
							}
							else if (GameActorPlayer.instance.isInRangePosition(m_actor.myTransform.position, 10f))
							{
								if (m_actor.isPositionInView(GameActorPlayer.instance.myTransform.position, 0f))
								{
									readyState(StateId.CUSTOM_ACTION1);
								}
							}
						}
					}
				}
				else
				{
					// A sneaking criminal also reaches this branch, but fails this test, so
					// nothing happens.
					if (!GameActorPlayer.instance.isCriminal())
					{
						if (GameActorPlayer.instance.isInRangePosition(m_actor.myTransform.position, 8f))
						{
							// securing the jail
							if (objCellArea.collider.bounds.Contains(GameActorPlayer.instance.myTransform.position) && Jail.instance.cellLock.isLocked())
							{
								Jail.instance.onReleaseJail();
								readyState(StateId.GREET);
							}
						}
					}
				}
			}
		}
		
		processStates();
	}

	public override void onActivate()
	{
		if (!m_actor.isInCombat())
		{
			if (GameActorPlayer.instance.isSneaking)
			{
				GameActorPlayer.instance.startPickpocket(m_actor);
			}
			else
			{
				readyState(StateId.GREET);
			}
		}
	}
	
	private
	IEnumerator customAction1()
	{
		if (!CutScene.cutSceneIsRunning)
		{
			actorController.seekPos = transform.position;
			// The player loses 50 reputation and the arrest cutscene starts; the whole routine is
			// skipped while a cutscene runs.
			GameActorPlayer.instance.modifyReputation(-50);
			CutSceneArrest.instance.initArrest(m_actor.asNpc());
			yield return null;
		}
	}
}
