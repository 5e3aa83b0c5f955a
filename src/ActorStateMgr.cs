// The Actor*StateMgr subclasses name the state enum bare (StateId.LUNGE) as well as ActorState.StateId.
global using StateId = ActorState.StateId;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// NPC brain: a state machine over ActorState. Each state runs as the coroutine its ActorState
/// names; readyState queues the next state and processStates (on update) leaves the old state and
/// starts the new one. A routine that finishes readies the next state itself, usually through
/// readyState(), which asks getNextState.
/// </summary>
public class ActorStateMgr : GameBehaviour
{
	public ActorState.StateId defaultStateId = ActorState.StateId.GUARD;
	public BasicStateData[] basicStateData;
	public List<CustomStateData> listCustomStateData = new List<CustomStateData>();
	public float preferredAttackRange = 2.0f;
	public float turnRateMultiplier = 5.0f;
	public GameActor targetEnemy;
	public LayerList effectLayerList = new LayerList();

	protected GameActor m_actor;
	protected ActorController actorController;
	protected CharacterController cc;
	protected Vector3 homePos;
	protected ActorState.StateId currentStateId = ActorState.StateId.GUARD;
	protected Dictionary<ActorState.StateId, ActorState> dictStateRoutine;
	protected StateWeightInfoMgr meleeStateWeightInfoMgr;
	protected StateWeightInfo selectedStateWeightInfo;

	protected ActorState currentState;
	protected ActorState.StateId nextStateId;
	protected bool hasNextState;
	protected float timeTimeout;

	//---------------------------------------------------------------
	// STATE MACHINE
	//---------------------------------------------------------------
	/// <summary>
	/// Builds the shared routines; subclasses add their own states (custom actions and attacks,
	/// RANGED_ATTACK, TURN) afterwards. The spawn's state data is handed to the states here.
	/// </summary>
	protected void initStateRoutines()
	{
		dictStateRoutine = new Dictionary<ActorState.StateId, ActorState>();
		dictStateRoutine.Add(StateId.GUARD, new ActorState("guard"));
		dictStateRoutine.Add(StateId.ROAM, new ActorStateRoam("roam"));
		dictStateRoutine.Add(StateId.PATROL, new ActorStateRoam("patrol"));
		dictStateRoutine.Add(StateId.WORK, new ActorStateWork("guard"));
		dictStateRoutine.Add(StateId.JOURNEY, new ActorState("journey"));
		dictStateRoutine.Add(StateId.GREET, new ActorState("greet"));
		dictStateRoutine.Add(StateId.TALK, new ActorState("talk"));
		dictStateRoutine.Add(StateId.CLOSE_MELEE, new ActorState("closeMelee"));
		dictStateRoutine.Add(StateId.LUNGE, new ActorState("lunge"));
		dictStateRoutine.Add(StateId.FLURRY, new ActorState("flurry"));
		dictStateRoutine.Add(StateId.DEFEND, new ActorState("defend"));
		dictStateRoutine.Add(StateId.CIRCLE_LEFT, new ActorState("circle"));
		dictStateRoutine.Add(StateId.CIRCLE_RIGHT, new ActorState("circle"));
		dictStateRoutine.Add(StateId.READY_MELEE, new ActorState("readyWeapon"));
		dictStateRoutine.Add(StateId.READY_RANGED, new ActorState("readyWeapon"));
		dictStateRoutine.Add(StateId.RETREAT, new ActorState("flee"));
		dictStateRoutine.Add(StateId.FLEE, new ActorState("flee"));
		dictStateRoutine.Add(StateId.FREEZE, new ActorStateFreeze("freeze"));
		dictStateRoutine.Add(StateId.DEAD, new ActorState("dead"));

		if (basicStateData != null)
		{
			foreach (BasicStateData data in basicStateData)
				setStateData(data.id, data.dataSimple);
		}
		foreach (CustomStateData data in listCustomStateData)
			setStateData(data.id, data.data);
	}

	/// <summary>
	/// Queues a state; it starts on the next processStates. Readying the current state restarts
	/// it. Once the actor is dead only DEAD can be readied.
	/// </summary>
	public void readyState(ActorState.StateId stateId)
	{
		if (m_actor.isDead() && stateId != StateId.DEAD)
			return;
		nextStateId = stateId;
		hasNextState = true;
	}

	public void readyState()
	{
		readyState(getNextState());
	}

	protected void processStates()
	{
		if (!hasNextState)
			return;
		hasNextState = false;
		ActorState state;
		if (!dictStateRoutine.TryGetValue(nextStateId, out state))
		{
			print(gameObject.name + " has no routine for state " + nextStateId);
			return;
		}
		if (currentState != null)
		{
			StopCoroutine(currentState.getRoutineName());
			currentState.onLeave(this);
		}
		if (currentStateId == StateId.DEFEND)
			m_actor.setCombatState(GameActor.CombatState.MELEE_IDLE);
		// each routine sets its own way of moving; the controller walks forward from IDLE
		m_actor.moveStateBase = Actor.MoveState.IDLE;
		currentStateId = nextStateId;
		currentState = state;
		state.timeLastEnter = Time.time;
		state.onEnter(this);
		StartCoroutine(state.getRoutineName());
	}

	public override void onUpdate()
	{
		processStates();
	}

	public void setCurrentStateId(ActorState.StateId stateId)
	{
		currentStateId = stateId;
	}

	public ActorState.StateId getCurrentStateId()
	{
		return currentStateId;
	}

	public void setStateData(ActorState.StateId stateId, ActorStateData data)
	{
		ActorState state;
		if (dictStateRoutine.TryGetValue(stateId, out state))
			state.setStateData(data);
	}

	public ActorStateData getStateData(ActorState.StateId stateId)
	{
		ActorState state;
		if (dictStateRoutine.TryGetValue(stateId, out state))
			return state.getStateData();
		return null;
	}

	public GameActor getActor()
	{
		return m_actor;
	}

	public ActorController getActorController()
	{
		return actorController;
	}

	//---------------------------------------------------------------
	// DECISIONS (overridden by the subclasses)
	//---------------------------------------------------------------
	public virtual ActorState.StateId getNextState()
	{
		if (targetEnemy != null && !targetEnemy.isDead())
			return selectCombatState();
		return defaultStateId;
	}

	/// <summary>
	/// Unarmed actors ready a melee weapon if they carry one and flee otherwise; out of range they
	/// close in; in range they draw a weighted melee move whose minimum interval has passed,
	/// defaulting to a lunge.
	/// </summary>
	protected virtual ActorState.StateId selectCombatState()
	{
		if (!m_actor.hasMeleeWeaponEquipped() && !m_actor.hasRangedWeaponEquipped())
		{
			if (m_actor.inventory.hasItemType(ItemDef.ItemType.WEAPON_MELEE))
				return StateId.READY_MELEE;
			return StateId.FLEE;
		}
		if (!isAttackPos())
			return StateId.CLOSE_MELEE;
		if (meleeStateWeightInfoMgr != null)
		{
			for (int i = 0; i < 50; i++)
			{
				selectedStateWeightInfo = meleeStateWeightInfoMgr.generate();
				if (selectedStateWeightInfo.verifyInterval(dictStateRoutine[selectedStateWeightInfo.stateId].timeLastEnter))
					return selectedStateWeightInfo.stateId;
			}
		}
		return StateId.LUNGE;
	}

	protected virtual bool isEnemyNearby()
	{
		return findEnemyInRange(10.0f) != null;
	}

	/// <summary>
	/// First living actor within range on the layers this actor's weapons affect.
	/// </summary>
	protected virtual GameActor findEnemyInRange(float range)
	{
		return findLiveActor(range, effectLayerList.layerMask);
	}

	/// <summary>
	/// First living actor within range, player or NPC of any side.
	/// </summary>
	protected GameActor findActorInRange(float range)
	{
		return findLiveActor(range, (1 << MyGameMgr.LAYER_PLAYER) | (1 << MyGameMgr.LAYER_ENEMY) | (1 << MyGameMgr.LAYER_FRIENDLY));
	}

	protected GameActor findLiveActor(float range, int layerMask)
	{
		Collider[] cols = Physics.OverlapSphere(m_actor.myTransform.position, range, layerMask);
		for (int i = 0; i < cols.Length; i++)
		{
			GameActor actor = cols[i].GetComponent<GameActor>();
			if (actor != null && actor != m_actor && !actor.isDead())
				return actor;
		}
		return null;
	}

	public virtual void attackGameActor(GameActor actor)
	{
		targetEnemy = actor;
		readyState(selectCombatState());
	}

	public virtual void callForHelp()
	{
	}

	public virtual void onCallForHelp(GameActorNpc srcActorNpc)
	{
	}

	/// <summary>
	/// Turns on the first attacker; later hits keep the current target.
	/// </summary>
	public virtual void onHit(GameActor actorSource, int damage)
	{
		if (m_actor.isDead() || actorSource == null)
			return;
		if (targetEnemy == null)
			attackGameActor(actorSource);
	}

	public virtual void onReachedPatrol(Transform t)
	{
	}

	//---------------------------------------------------------------
	// HELPERS
	//---------------------------------------------------------------
	protected virtual bool isAtSeekPosWithHeight()
	{
		return m_actor.isAtPosition(actorController.seekPos);
	}

	protected bool isAttackPos()
	{
		return targetEnemy != null && m_actor.isInRangePosition(targetEnemy.myTransform.position, preferredAttackRange);
	}

	protected bool isAtSeekPosOrAttackPos()
	{
		return m_actor.isAtPositionIgnoreY(actorController.seekPos) || isAttackPos();
	}

	/// <summary>
	/// The point dist away from the target on this actor's side of it, at the target's height.
	/// </summary>
	protected Vector3 getPosFromTarget(GameActor target, float dist)
	{
		Vector3 dir = m_actor.myTransform.position - target.myTransform.position;
		dir.y = 0;
		return target.myTransform.position + dir.normalized * dist;
	}

	protected void faceTarget(GameActor target)
	{
		if (target != null)
			m_actor.turnTowardsPosition(target.myTransform.position);
	}

	protected void setTimeout(float t)
	{
		timeTimeout = Time.time + t;
	}

	protected bool isTimeout()
	{
		return Time.time >= timeTimeout;
	}

	//---------------------------------------------------------------
	// STATE ROUTINES
	//---------------------------------------------------------------
	// GUARD and WORK: hold the spot until an enemy comes near
	protected IEnumerator guard()
	{
		actorController.seekPos = m_actor.myTransform.position;
		while (!isEnemyNearby())
			yield return null;
		readyState();
	}

	// wander to random points within the ROAM radius (fData, default 5) of home, lingering at each
	protected IEnumerator roam()
	{
		ActorStateDataSimple data = getStateData(StateId.ROAM) as ActorStateDataSimple;
		float radius = (data != null && data.fData > 0) ? data.fData : 5.0f;
		while (true)
		{
			actorController.seekPos = homePos + new Vector3(Random.Range(-radius, radius), 0, Random.Range(-radius, radius));
			setTimeout(Random.Range(8.0f, 12.0f));
			while (!isTimeout())
			{
				if (isEnemyNearby())
				{
					readyState();
					yield break;
				}
				yield return null;
			}
		}
	}

	// walk the route from the closest point, waiting delayAtPoints at each and delayAtEnd at the last
	protected IEnumerator patrol()
	{
		ActorStateDataPatrol data = getStateData(StateId.PATROL) as ActorStateDataPatrol;
		if (data == null || data.tRoutePoints == null || data.tRoutePoints.Length == 0)
		{
			readyState(StateId.GUARD);
			yield break;
		}
		m_actor.setMoveSpeedScaleImmediate(data.speedFactor);
		int index = data.getClosestPatrolIndex(m_actor.myTransform.position);
		while (true)
		{
			Transform t = data.tRoutePoints[index];
			actorController.seekPos = t.position;
			// the controller gives up a walk it cannot finish by resetting seekPos to where it stands
			while (!m_actor.isAtPositionIgnoreY(actorController.seekPos))
			{
				if (isEnemyNearby())
				{
					readyState();
					yield break;
				}
				yield return null;
			}
			onReachedPatrol(t);
			bool reachedEnd = index >= data.tRoutePoints.Length - 1;
			yield return new WaitForSeconds(reachedEnd ? data.delayAtEnd : data.delayAtPoints);
			index = reachedEnd ? 0 : index + 1;
		}
	}

	// follow the object named sData up to fData units from it; done on arrival
	protected IEnumerator journey()
	{
		ActorStateDataSimple data = getStateData(StateId.JOURNEY) as ActorStateDataSimple;
		GameObject obj = (data != null) ? GameObject.Find(data.sData) : null;
		while (obj != null && !m_actor.isInRangePosition(obj.transform.position, data.fData + Actor.THRESHHOLD_AT_POSITION))
		{
			Vector3 dir = m_actor.myTransform.position - obj.transform.position;
			dir.y = 0;
			actorController.seekPos = obj.transform.position + dir.normalized * data.fData;
			yield return null;
		}
		readyState();
	}

	// the greeting opens the dialog with this NPC, then the NPC talks until the dialog ends
	protected IEnumerator greet()
	{
		actorController.seekPos = m_actor.myTransform.position;
		if (CutSceneDialog.instance != null && CutSceneDialog.instance.shouldStart())
		{
			CutSceneDialog.instance.initDialog(m_actor.asNpc());
			readyState(StateId.TALK);
		}
		else
		{
			readyState();
		}
		yield break;
	}

	// faces the player; CutSceneDialog readies the next state when the dialog ends
	protected IEnumerator talk()
	{
		actorController.seekPos = m_actor.myTransform.position;
		while (true)
		{
			faceTarget(GameActorPlayer.instance);
			yield return null;
		}
	}

	protected IEnumerator closeMelee()
	{
		setTimeout(5.0f);
		while (targetEnemy != null && !isAttackPos() && !isTimeout())
		{
			actorController.seekPos = getPosFromTarget(targetEnemy, preferredAttackRange * 0.5f);
			yield return null;
		}
		readyState();
	}

	protected IEnumerator lunge()
	{
		return pressAttack(1, 1.0f);
	}

	protected IEnumerator flurry()
	{
		return pressAttack(Random.Range(2, 4), 0.3f);
	}

	// stays on the target and attacks whenever in range and the attack timer allows, then pauses
	protected IEnumerator pressAttack(int numAttacks, float pause)
	{
		setTimeout(5.0f);
		while (targetEnemy != null && numAttacks > 0 && !isTimeout())
		{
			actorController.seekPos = getPosFromTarget(targetEnemy, preferredAttackRange * 0.5f);
			faceTarget(targetEnemy);
			if (isAttackPos() && m_actor.timerAttack.isReady())
			{
				m_actor.onAttack();
				numAttacks--;
			}
			yield return null;
		}
		yield return new WaitForSeconds(pause);
		readyState();
	}

	// block with a shield (or parry) for a moment; processStates drops the guard on leaving
	protected IEnumerator defend()
	{
		actorController.seekPos = m_actor.myTransform.position;
		m_actor.setCombatState(m_actor.hasShieldEquipped() ? GameActor.CombatState.BLOCK : GameActor.CombatState.PARRY);
		setTimeout(Random.Range(1.0f, 2.0f));
		while (!isTimeout())
		{
			faceTarget(targetEnemy);
			yield return null;
		}
		readyState();
	}

	// CIRCLE_LEFT / CIRCLE_RIGHT: sidestep while facing the target
	protected IEnumerator circle()
	{
		bool left = currentStateId == StateId.CIRCLE_LEFT;
		setTimeout(Random.Range(1.0f, 2.0f));
		while (targetEnemy != null && !isTimeout())
		{
			m_actor.moveStateBase = left ? Actor.MoveState.STRAFE_LEFT : Actor.MoveState.STRAFE_RIGHT;
			actorController.seekPos = m_actor.myTransform.position + m_actor.myTransform.right * (left ? -3.0f : 3.0f);
			faceTarget(targetEnemy);
			yield return null;
		}
		readyState();
	}

	// READY_MELEE / READY_RANGED
	protected IEnumerator readyWeapon()
	{
		actorController.seekPos = m_actor.myTransform.position;
		if (currentStateId == StateId.READY_RANGED)
			m_actor.asNpc().equipRanged();
		else
			m_actor.asNpc().equipMelee();
		yield return new WaitForSeconds(0.5f);
		readyState();
	}

	// FLEE / RETREAT: run from the target until 15 units away or 5 seconds pass
	protected IEnumerator flee()
	{
		setTimeout(5.0f);
		while (targetEnemy != null && m_actor.isInRangePosition(targetEnemy.myTransform.position, 15.0f) && !isTimeout())
		{
			Vector3 away = m_actor.myTransform.position - targetEnemy.myTransform.position;
			away.y = 0;
			actorController.seekPos = m_actor.myTransform.position + away.normalized * 5.0f;
			yield return null;
		}
		readyState();
	}

	// frozen in place for fData seconds; ActorStateFreeze swaps the material and restores it
	protected IEnumerator freeze()
	{
		ActorStateDataSimple data = (ActorStateDataSimple)getStateData(StateId.FREEZE);
		actorController.seekPos = m_actor.myTransform.position;
		m_actor.getGameModel().getModelAnimation().enabled = false;
		yield return new WaitForSeconds(data.fData);
		readyState();
	}

	// the corpse is looted through a pooled container at it, holding the NPC's inventory
	protected IEnumerator dead()
	{
		actorController.seekPos = m_actor.myTransform.position;
		targetEnemy = null;
		if (!m_actor.inventory.isLootEmpty())
		{
			GameObject objLoot = ObjectPoolMgr.instance.retrieveObject(LootDefMgr.POOL_LOOT_CONTAINER);
			objLoot.transform.position = m_actor.collider.bounds.center;
			objLoot.GetComponent<LootContainer>().setInventory(m_actor.inventory);
		}
		yield break;
	}
}
