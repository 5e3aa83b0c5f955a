/*
 * Runs an enemy that opens with a set number of ranged shots, then fights in melee. The quota is
 * rolled once in onGameInit. rangedAttack counts every shot into totalRangedAttacks.
 * selectCombatState switches to melee once the target is within switchToMeleeRange or the count
 * reaches the quota. In melee it readies the weapon, closes to preferredAttackRange, then picks
 * from the weighted table.
 */
using UnityEngine;
using System.Collections;

public class ActorMeleeAndRangedEnemyStateMgr : ActorMeleeEnemyStateMgr
{
	//=============================================
	//=============================================
	public int numRangedAttacksMin = 3;
	public int numRangedAttacksMax = 5;
	protected int numRangedAttacksToPerform;
	/// <summary>
	/// This is only ever incremented in this class, so once the quota is reached the actor stays on
	/// the melee branch even at long range.
	/// </summary>
	protected int totalRangedAttacks = 0;

	public float switchToMeleeRange = 5f;

	//=============================================
	//=============================================
	public override 
	void onGameInit(InitLevel level)
	{
		if (level == InitLevel.THREE)
		{
			
			initStateRoutines();
			dictStateRoutine.Add(StateId.RANGED_ATTACK, new ActorState("rangedAttack"));
			
			// Integer Random.Range excludes its maximum, and the +1 makes it inclusive: with the
			// defaults the quota is 3, 4 or 5.
			numRangedAttacksToPerform = Random.Range(numRangedAttacksMin, numRangedAttacksMax + 1);
			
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
	StateId selectCombatState()
	{
		// if too close, melee
		if (m_actor.isInRangePosition(targetEnemy.myTransform.position, switchToMeleeRange) || totalRangedAttacks >= numRangedAttacksToPerform)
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
			else if (!m_actor.isInRangePosition(targetEnemy.myTransform.position, preferredAttackRange))
			{
				// Beyond preferredAttackRange, the actor moves closer before any weighted choice
				// is made.
				return StateId.CLOSE_MELEE;
			}
			else
			{
				if (meleeStateWeightInfoMgr != null)
				{
					selectedStateWeightInfo = null;
					// Up to 50 weighted draws are made, and the first whose minimum interval since
					// its state's last entry has passed is accepted; otherwise the choice falls
					// back to lunge.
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
				return StateId.CLOSE_MELEE;
			}
		}
	}
	
	protected 
	IEnumerator rangedAttack()
	{
		int numAttacks = 1;
		m_actor.moveStateBase = Actor.MoveState.IDLE;
		actorController.seekPos = m_actor.myTransform.position;
		
		while (numAttacks > 0)
		{
			// A shot fires only when the target is in view. Otherwise the actor turns this frame
			// and tries again on the next, so one entry lasts until the target is visible and the
			// timer is ready. Each shot counts toward the quota.
			if (!m_actor.isInView(targetEnemy))
			{
				faceTarget(targetEnemy);
			}
			else if (m_actor.timerAttack.isReady())
			{
				m_actor.onAttack();
				totalRangedAttacks++;
				numAttacks--;
			}
			yield return null;
		}
		readyState();
	}
}
