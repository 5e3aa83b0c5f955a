/*
 * Runs a ranged enemy that shoots, then teleports. selectCombatState never picks melee: with a
 * ranged weapon in the inventory it readies or fires it, otherwise it flees. rangedAttack fires
 * one or two shots and hands over to customAction1. customAction1 dissolves the model out, moves
 * the actor to a random transform from tAttackPositions and dissolves it back in before calling
 * readyState().
 */
using UnityEngine;
using System.Collections;

public class ActorKavanaughStateMgr : ActorMeleeEnemyStateMgr
{
	//=============================================
	//=============================================
	public 
	Transform[] tAttackPositions;
	
	//=============================================
	//=============================================
	public override 
	void onGameInit(InitLevel level)
	{
		if (level == InitLevel.THREE)
		{
			
			initStateRoutines();
			dictStateRoutine.Add(StateId.RANGED_ATTACK, new ActorState("rangedAttack"));
			dictStateRoutine.Add(StateId.CUSTOM_ACTION1, new ActorState("customAction1"));
			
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
		if (m_actor.inventory.hasItemType(ItemDef.ItemType.WEAPON_RANGE))
		{
			if (!m_actor.hasRangedWeaponEquipped())
			{
				return StateId.READY_RANGED;
			}
			else
			{
				return StateId.RANGED_ATTACK;
			}
		}
		else
		{
			return StateId.FLEE;
		}
	}
	
	protected 
	IEnumerator rangedAttack()
	{
		// Integer Random.Range excludes its maximum, so this gives 1 or 2 shots.
		int numAttacks = Random.Range(1, 3);
		m_actor.moveStateBase = Actor.MoveState.IDLE;
		actorController.seekPos = m_actor.myTransform.position;

		while (numAttacks > 0)
		{
			faceTarget(targetEnemy);
			
			// Shots fire only as the attack timer allows; between them the loop waits frame by
			// frame, turning to face the target.
			if (m_actor.timerAttack.isReady())
			{
				m_actor.onAttack();
				numAttacks--;
			}
			yield return null;
		}

		yield return new WaitForSeconds(1f);

		readyState(StateId.CUSTOM_ACTION1);
	}
	
	protected 
	IEnumerator customAction1()
	{
		// tAttackPositions needs at least one entry, and any entry can be drawn, including the one
		// the actor already stands on.
		Transform tDest = tAttackPositions[Random.Range(0, tAttackPositions.Length)];
		
		// teleport away
		m_actor.getGameModel().setModelShader(m_actor.getGameModel().getDeathShader());
		m_actor.getGameModel().setModelShaderFloat(GameModel.PROP_DISSOLVE_POWER, 1f);
		m_actor.getGameModel().setModelShaderColor(GameModel.PROP_DISSOLVE_COLOR, m_actor.getGameModel().getDeathColor());
		float timeElapsed = 0f;
		bool done = false;
		float totalTime = 1f;
		while (!done)
		{
			timeElapsed += Time.deltaTime;
			// Example with totalTime 1: at 0.5 s, t is 0.5 and the dissolve power is 0.5. The loop
			// ends once t reaches 1.1, after about 1.1 s, leaving the power at -0.1.
			float t = timeElapsed / totalTime;
			if (t >= 1.1f)
			{
				t = 1.1f;
				done = true;
			}
			
			m_actor.moveStateBase = Actor.MoveState.IDLE;
			m_actor.getGameModel().setModelShaderFloat(GameModel.PROP_DISSOLVE_POWER, 1f - t);
			yield return null;
		}
		// The move happens while the model is fully dissolved.
		m_actor.myTransform.position = tDest.position;
		m_actor.myTransform.rotation = tDest.rotation;
		
		// teleport in
		done = false;
		timeElapsed = 0f;
		while (!done)
		{
			timeElapsed += Time.deltaTime;
			float t = timeElapsed / totalTime;
			if (t >= 1.1f)
			{
				t = 1.1f;
				done = true;
			}
			
			m_actor.moveStateBase = Actor.MoveState.IDLE;
			// This mirrors the fade-out: the power rises from -0.1 to 1.0, so at 0.5 s it is 0.4.
			m_actor.getGameModel().setModelShaderFloat(GameModel.PROP_DISSOLVE_POWER, t - 0.1f);
			yield return null;
		}
		
		readyState();
	}

}
