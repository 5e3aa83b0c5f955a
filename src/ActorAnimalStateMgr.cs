/*
 * Makes an animal NPC flee. When hit with no target set, it records the attacker and enters FLEE.
 * Each game tick and each state change, it looks for an actor within fleeRange and flees if that
 * actor's name differs from its own. Activating a living animal makes it the player's target.
 */
using UnityEngine;

public class ActorAnimalStateMgr : ActorStateMgr {

	public float fleeRange = 10;
	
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
			
			actorController.seekPos = m_actor.myTransform.position;
			homePos = transform.position;  
			readyState(currentStateId);
		}
	}
	
	public override void onHit(GameActor actorSource, int damage)
	{
		if ( m_actor.isDead() ) 
			return;
		
		// Only the first attacker is recorded. Later hits while a target is set leave the state
		// unchanged.
		if ( targetEnemy == null )
		{						
			targetEnemy = actorSource;
			print("hit by actor: " + actorSource.name);
			readyState(ActorState.StateId.FLEE);
		}
	}
	
	public override void onGameTick()
	{
		if ( m_actor.isDead() ) 
			return;
		
		
		targetEnemy = findActorInRange(fleeRange);
		// An actor with the same name as this one, including itself if found, does not trigger
		// fleeing.
		if ( targetEnemy != null && targetEnemy.name != m_actor.name)
		{
			readyState(ActorState.StateId.FLEE);
		}
	}
	
	public override ActorState.StateId getNextState()
	{
		targetEnemy = findActorInRange(fleeRange);
		if ( targetEnemy != null )
		{
			if ( targetEnemy.name != m_actor.name)
			{
				return ActorState.StateId.FLEE;
			}
			
			return defaultStateId;
		}
		
		return defaultStateId;
	}
	
	public  void onActivate()
	{
		if ( !m_actor.isDead())
			GameActorPlayer.instance.setTarget(m_actor);
	}
}
