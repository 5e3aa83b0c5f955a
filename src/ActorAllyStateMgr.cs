/*
 * Controls a friendly NPC that fights enemies near it. Awake registers the component with GameMgr
 * at a 0.25 interval. At init level THREE it sets up its states, puts itself on the friendly layer
 * and equips a ranged weapon if one is carried, otherwise melee. Each update picks an enemy target
 * and forces a combat state while a target exists.
 */
using UnityEngine;

public class ActorAllyStateMgr : ActorStateMgr {

	public float aggroRange = 15;
	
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
			
			// The seek position starts at the actor's own position, so the controller begins with
			// no travel.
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
		}
		
    	processStates();
	}
	
	protected override GameActor findEnemyInRange(float range) 
	{
		// Shifting 1 by the enemy layer index builds a mask that tests only that layer. The first
		// living actor in collider order is returned, not the nearest.
		Collider[] hitColliders = Physics.OverlapSphere(m_actor.myTransform.position , range, 1 << MyGameMgr.LAYER_ENEMY);
		for ( int i = 0;i < hitColliders.Length;i++)
		{
			var actor = hitColliders[i].GetComponent<GameActor>();
			if ( !actor.isDead() )
			{
				return actor;
			}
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
		if ( CutScene.cutSceneIsRunning )
		{
			return null;
		}
		
		// A current target is kept while it is alive and within aggroRange. Once it dies or
		// leaves, null is returned for this call, so a new enemy is searched for only on the next
		// call.
		if ( targetEnemy != null )
		{
			if ( targetEnemy.isDead() )
			{
				return null;
			}
			
			if ( m_actor.isInRangePosition(targetEnemy.myTransform.position,aggroRange))
			{
				return targetEnemy;
			}
			
			return null;
		}
		
		return findEnemyInRange(aggroRange);
	}
	
	public  void onActivate()
	{
		
	}
}
