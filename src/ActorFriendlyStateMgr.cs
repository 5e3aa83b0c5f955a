/*
 * Runs an allied NPC that fights only alongside the player. Each update refreshes targetEnemy
 * through updateEnemyTarget and, if one exists, readies a combat state before processStates runs;
 * getNextState uses the same refresh. Targets come only from the player's own current target, and
 * only when aidPlayerInCombat is set. Interacting outside combat starts a pickpocket if the player
 * is sneaking, and a greeting otherwise.
 */
using UnityEngine;

public class ActorFriendlyStateMgr : ActorStateMgr
{
	public bool aidPlayerInCombat = false;

	private void Awake()
	{
		GameMgr.registerGameBehaviour(this, 0.25f);
		// Caches the components that the other methods reach through m_actor, actorController and
		// cc.
		m_actor = GetComponent<GameActor>();
		actorController = GetComponent<ActorController>();
		cc = GetComponent<CharacterController>();
	}
	
	//=============================================
	//=============================================
	public override 
	void onGameInit(InitLevel level)
	{
		if (level == InitLevel.THREE)
		{

			initStateRoutines();

			actorController.seekPos = m_actor.myTransform.position;
			
			// init AI
			homePos = transform.position;
			readyState(currentStateId);
			gameObject.layer = MyGameMgr.LAYER_FRIENDLY;
			effectLayerList.addLayer(MyGameMgr.LAYER_ENEMY);

			// Weapon choice follows the inventory: any ranged weapon item wins over melee.
			if (m_actor.inventory.hasItemType(ItemDef.ItemType.WEAPON_RANGE))
			{
				m_actor.asNpc().equipRanged();
			}
			else
			{
				m_actor.asNpc().equipMelee();
			}
		}
	}

	public
	override void onUpdate()
	{		
		if (!m_actor.isDead())
		{
			targetEnemy = updateEnemyTarget();

			if (targetEnemy != null)
			{
				readyState(selectCombatState());
			}
		}
		
		processStates();
	}
	
	//=============================================
	//=============================================
	protected override 
	GameActor findEnemyInRange(float range)
	{
		if (!aidPlayerInCombat)
			return null;
		// The range argument is ignored. The ally joins only when the player is in combat, within
		// 10 units of this actor, and has a live target.
		if (GameActorPlayer.instance.isInCombat() && GameActorPlayer.instance.isInRangePosition(m_actor.myTransform.position, 10f) && GameActorPlayer.instance.actorTarget != null && !GameActorPlayer.instance.actorTarget.isDead())
		{
			return GameActorPlayer.instance.actorTarget;
		}
		else
		{
			return null;
		}
	}
	
	//=============================================
	//=============================================
	public override
	ActorState.StateId getNextState()
	{
		targetEnemy = updateEnemyTarget();

		if (targetEnemy != null && !targetEnemy.isDead())
		{
			return selectCombatState();
		}
		else
		{
			return defaultStateId;
		}
	}

	//=============================================
	//=============================================
	protected
	GameActor updateEnemyTarget()
	{
		// A held target is dropped when it is dead or more than 20 units away. That call returns
		// null instead of searching, so a new target can only be found on the next call.
		if (targetEnemy != null)
		{
			if (targetEnemy.isDead())
			{
				return null;
			}

			// lost target
			if (m_actor.isInRangePosition(targetEnemy.myTransform.position, 20f))
			{
				return targetEnemy;
			}
			return null;
		}
		else
		{
			return findEnemyInRange(20f);
		}
	}
	
    //=============================================
    //=============================================
	public void onActivate()
	{
		// While this actor is in combat, activation does nothing.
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
}
