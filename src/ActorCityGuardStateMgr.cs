/*
 * Controls a friendly city guard. It sets up like other friendly NPCs and adds a CUSTOM_ACTION1
 * arrest state. It joins combat only when aidPlayerInCombat is set, by taking the player's living
 * target. Outside combat and cutscenes, a criminal player who is not sneaking is arrested within 4
 * units, or chased within 20 units.
 */
using UnityEngine;
using System.Collections;

public class ActorCityGuardStateMgr : ActorStateMgr {

	public bool aidPlayerInCombat = false;
	public AudioClip clipStopThief;
	// Use this for initialization
	void Awake () {
		GameMgr.registerGameBehaviour(this, 0.25f );
		
		m_actor = GetComponent< GameActor >();
		actorController = GetComponent<ActorController>();
        cc = GetComponent<CharacterController>();
	}
		
	public override void onGameInit ( GameBehaviour.InitLevel level )
	{
		if ( level == GameBehaviour.InitLevel.THREE )
		{
			initStateRoutines();
			
			// Maps CUSTOM_ACTION1 to an ActorState built from the string "customAction1", the same
			// name as the coroutine at the end of this class.
			dictStateRoutine.Add(ActorState.StateId.CUSTOM_ACTION1, new ActorState( "customAction1" ));
			
			actorController.seekPos = m_actor.myTransform.position;
			homePos = transform.position;
			
			readyState(currentStateId);
			
			gameObject.layer = MyGameMgr.LAYER_FRIENDLY;
			
			effectLayerList.addLayer(MyGameMgr.LAYER_ENEMY);
			
			if ( m_actor.inventory.hasItemType(ItemDef.ItemType.WEAPON_RANGE) )
			{
				m_actor.asNpc().equipRanged();
			}
			else
			{
				m_actor.asNpc().equipMelee();
			}
		}
	}
	
	public override void onUpdate()
	{		
		if ( !m_actor.isDead() )
		{
			targetEnemy = updateEnemyTarget();
			
			if ( targetEnemy != null )
			{
				readyState(selectCombatState());
			}
			else if ( !CutScene.cutSceneIsRunning && GameActorPlayer.instance.isCriminal() )
			{
				if ( GameActorPlayer.instance.isSneaking )
				{
					
				}
				else
				{
					// The 4-unit check comes first, so a close player is arrested, not chased. At
					// distance 3 this enters CUSTOM_ACTION1, at 12 JOURNEY, and at 25 nothing
					// happens.
					if ( GameActorPlayer.instance.isInRangePosition(m_actor.myTransform.position,4)  )
					{
						if ( currentStateId != ActorState.StateId.CUSTOM_ACTION1)
						{	
							readyState(ActorState.StateId.CUSTOM_ACTION1);
						}
					}
					else if ( GameActorPlayer.instance.isInRangePosition(m_actor.myTransform.position,20)  )
					{
						// Checking the current state stops the clip from replaying and the journey
						// from restarting on every update.
						if ( currentStateId != ActorState.StateId.JOURNEY)
						{	
							if ( clipStopThief != null)
							{
								audio.clip = clipStopThief;
								audio.Play();
							}
							
							ActorStateDataSimple data = new ActorStateDataSimple();
							data.sData = "Player";
							data.fData = 1;
							// The JOURNEY data is stored before the state is readied, so the state
							// starts with it.
							setStateData(ActorState.StateId.JOURNEY, data);
							readyState(ActorState.StateId.JOURNEY);
						}
					}
				}
			}
		}
		
    	processStates();
	}
	
	protected override GameActor findEnemyInRange(float range) 
	{
		if ( !aidPlayerInCombat )
			return null;
		
		// Help is given only when the player is in combat within 10 units and has a living target.
		if ( GameActorPlayer.instance.isInCombat() && GameActorPlayer.instance.isInRangePosition(m_actor.myTransform.position,10) && GameActorPlayer.instance.actorTarget != null && !GameActorPlayer.instance.actorTarget.isDead())
		{
			return GameActorPlayer.instance.actorTarget;
		}
		
		return null;
	}
	
	public override ActorState.StateId getNextState()
	{
		targetEnemy = updateEnemyTarget();
		
		if ( targetEnemy != null && !targetEnemy.isDead() )
		{
			return selectCombatState();
		}
		
		return defaultStateId;
	}
	
	protected GameActor updateEnemyTarget()
	{
		if ( targetEnemy != null )
		{
			if ( targetEnemy.isDead() )
			{
				return null;
			}
			
			// The guard keeps its target up to a fixed 20 units, wider than the 10-unit range used
			// to pick it.
			if ( m_actor.isInRangePosition(targetEnemy.myTransform.position,20))
			{
				return targetEnemy;
			}
			
			return null;
		}
		
		return findEnemyInRange(20);
	}
	public virtual void onActivate()
	{
		// Activation does nothing in combat. Otherwise a sneaking player starts a pickpocket, and
		// anyone else gets a greeting.
		if ( !m_actor.isInCombat() )
		{
			if ( GameActorPlayer.instance.isSneaking )
			{
				GameActorPlayer.instance.startPickpocket(m_actor);
			}
			else
			{
				readyState(ActorState.StateId.GREET);
			}
			
		}
	}
	
	IEnumerator customAction1()
	{
		// Outside a cutscene the guard stops by seeking its own position, then starts the arrest
		// cutscene.
		if ( !CutScene.cutSceneIsRunning )
		{
			actorController.seekPos = m_actor.transform.position;
			CutSceneArrest.instance.initArrest(m_actor.asNpc());
			yield return null;
		}
	}
}
