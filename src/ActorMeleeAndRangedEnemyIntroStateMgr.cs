/*
 * Runs an enemy that shoots from a distance and switches to melee once its target is close.
 * findEnemyInRange scans a sphere of meleeStateInfo.aggroRange for colliders on the friendly or
 * player layers. selectCombatState then picks ranged, weighted melee, retreat or close-in states
 * from the target's distance and the inventory. rangedAttack fires a single shot, then calls
 * readyState().
 */
using UnityEngine;
using System.Collections;

public class ActorMeleeAndRangedEnemyIntroStateMgr : ActorMeleeEnemyStateMgr
{
	public float switchToMeleeRange = 5f;
	protected int layerMaskAggro;

	//=============================================
	//=============================================
	public override 
	void onGameInit(InitLevel level)
	{
		if (level == InitLevel.THREE)
		{
			// This builds a bitmask with one bit per layer, so the overlap query sees only
			// friendly and player colliders.
			layerMaskAggro = 1 << MyGameMgr.LAYER_FRIENDLY;
			layerMaskAggro = layerMaskAggro | (1 << MyGameMgr.LAYER_PLAYER);

			initStateRoutines();
			dictStateRoutine.Add(StateId.RANGED_ATTACK, new ActorState("rangedAttack"));
			
			actorController.seekPos = m_actor.myTransform.position;
			
			StateWeightInfo stateInfo = null;
			meleeStateWeightInfoMgr = new StateWeightInfoMgr();
			meleeStateWeightInfoMgr.addInfo(new StateWeightInfo(StateId.LUNGE, meleeStateInfo.lungeWeight));
			meleeStateWeightInfoMgr.addInfo(new StateWeightInfo(StateId.FLURRY, meleeStateInfo.flurryWeight));
			meleeStateWeightInfoMgr.addInfo(new StateWeightInfo(StateId.DEFEND, meleeStateInfo.defendWeight));
			stateInfo = new StateWeightInfo(StateId.CIRCLE_LEFT, meleeStateInfo.dodgeWeight / 2);
			stateInfo.minStateInterval = meleeStateInfo.dodgeMinInterval;
			meleeStateWeightInfoMgr.addInfo(stateInfo);
			stateInfo = new StateWeightInfo(StateId.CIRCLE_RIGHT, meleeStateInfo.dodgeWeight / 2);
			stateInfo.minStateInterval = meleeStateInfo.dodgeMinInterval;
			meleeStateWeightInfoMgr.addInfo(stateInfo);
			
			// init AI
			actorController.seekPos = m_actor.myTransform.position;
			homePos = m_actor.myTransform.position;
			readyState(currentStateId);
			gameObject.layer = MyGameMgr.LAYER_ENEMY;
			effectLayerList.addLayer(MyGameMgr.LAYER_PLAYER);
			effectLayerList.addLayer(MyGameMgr.LAYER_FRIENDLY);
			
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

	protected override 
	GameActor findEnemyInRange(float range)
	{
		// The range argument is ignored. The first live actor in the collider array is returned,
		// and that array is not sorted by distance.
		Collider[] cols = Physics.OverlapSphere(m_actor.myTransform.position, meleeStateInfo.aggroRange, layerMaskAggro);

		for (int i = 0; i < cols.Length; i++)
		{
			GameActor g = cols[i].GetComponent<GameActor>();
			if (!g.isDead())
			{
				return g;
			}
		}
		return null;
	}
	
	protected override 
	StateId selectCombatState()
	{
		// if too close, melee
		if (m_actor.isInRangePosition(targetEnemy.myTransform.position, switchToMeleeRange))
		{
			// melee behaviour
			if (!m_actor.inventory.hasItemType(ItemDef.ItemType.WEAPON_MELEE))
			{
				// run away
				return StateId.RETREAT;
			}
			else if (!m_actor.hasMeleeWeaponEquipped())
			{
				return StateId.READY_MELEE;
			}
			else
			{
				if (meleeStateWeightInfoMgr != null)
				{
					selectedStateWeightInfo = null;
					// Up to 50 weighted draws are made, and the first one whose minimum interval
					// since its state's last entry has passed is accepted. If none passes, or
					// there is no table, the choice falls back to lunge.
					for (int i = 0; i < 50; i++)
					{
						selectedStateWeightInfo = meleeStateWeightInfoMgr.generate();
						// verify that this selection has exceeded minimum interval
						if (selectedStateWeightInfo != null 
						    && selectedStateWeightInfo.verifyInterval(dictStateRoutine[selectedStateWeightInfo.stateId].timeLastEnter))
						{
							return selectedStateWeightInfo.stateId;
						}
					}
				}
				// default to lunge
				return StateId.LUNGE;
			}
			
		}
		else
		{
			if (m_actor.inventory.hasItemType(ItemDef.ItemType.WEAPON_RANGE))
			{
				if (!m_actor.hasRangedWeaponEquipped())
				{
					return StateId.READY_RANGED;
				}
				return StateId.RANGED_ATTACK;
			}
			else
			{
				// Without a ranged weapon, the actor closes the distance instead.
				return StateId.CLOSE_MELEE;
			}
		}
	}
	
	protected 
	IEnumerator rangedAttack()
	{
		// Exactly one shot is fired per entry into this state.
		int numAttacks = 1;
		m_actor.moveStateBase = Actor.MoveState.IDLE;
		actorController.seekPos = m_actor.myTransform.position;
		
		while (numAttacks > 0)
		{
			faceTarget(targetEnemy);

			if (m_actor.timerAttack.isReady())
			{
				m_actor.onAttack();
				numAttacks--;
			}
			yield return null;
		}
		readyState();
	}
}
