/*
 * Drives a boss enemy that switches between ground melee and short flights. onGameInit registers
 * three extra named routines and a weighted melee table. selectCombatState sends the actor into
 * ascend every ten seconds, or whenever it is below the marker transform's height. ascend climbs
 * toward a point above that marker, equips the ranged weapon and may fire once, then always hands
 * over to descend. descend glides toward the target, re-equips melee and picks the next combat
 * state. tBaseHeight is shared by all three, so the marker must exist when level THREE init runs.
 */
using UnityEngine;
using System.Collections;

public class ActorDemonLordStateMgr : ActorMeleeEnemyStateMgr
{
	public float swoopMinRange = 10f;
	public float swoopMaxRange = 25f;

	public float swoopMinHeightOffset = 5f;
	public float swoopMaxHeightOffset = 8f;

	public float swoopResetRange = 5f;

	protected Transform tBaseHeight;
	protected Vector3 centerPos;

	protected float timeLastAscend = 0f;

	//=============================================
	//=============================================
	public override 
	void onGameInit(InitLevel level)
	{
		if (level == InitLevel.THREE)
		{
			// The scene must contain this object; selectCombatState, ascend and descend all read
			// tBaseHeight.
			tBaseHeight = GameObject.Find("_tDemonBaseHeight").transform;

			centerPos = new Vector3(4f, 41f, -30f);

			initStateRoutines();
			// Each string names the coroutine in this class that runs for that state id.
			dictStateRoutine.Add(StateId.CUSTOM_ACTION1, new ActorState("ascend"));
			dictStateRoutine.Add(StateId.CUSTOM_ACTION2, new ActorState("descend"));
			dictStateRoutine.Add(StateId.CUSTOM_ATTACK1, new ActorState("fireball"));

			actorController.seekPos = m_actor.myTransform.position;
			
			StateWeightInfo stateInfo = null;
			meleeStateWeightInfoMgr = new StateWeightInfoMgr();
			meleeStateWeightInfoMgr.addInfo(new StateWeightInfo(StateId.LUNGE, meleeStateInfo.lungeWeight));
			meleeStateWeightInfoMgr.addInfo(new StateWeightInfo(StateId.FLURRY, meleeStateInfo.flurryWeight));
			meleeStateWeightInfoMgr.addInfo(new StateWeightInfo(StateId.DEFEND, meleeStateInfo.defendWeight));
			// The dodge weight is split between the two circling directions, and each half gets
			// the same minimum interval between entries.
			stateInfo = new StateWeightInfo(StateId.CIRCLE_LEFT, meleeStateInfo.dodgeWeight / 2);
			stateInfo.minStateInterval = meleeStateInfo.dodgeMinInterval;
			meleeStateWeightInfoMgr.addInfo(stateInfo);
			stateInfo = new StateWeightInfo(StateId.CIRCLE_RIGHT, meleeStateInfo.dodgeWeight / 2);
			stateInfo.minStateInterval = meleeStateInfo.dodgeMinInterval;
			meleeStateWeightInfoMgr.addInfo(stateInfo);
			
			// init AI
			actorController.seekPos = m_actor.myTransform.position;
			homePos = transform.position;
			readyState(currentStateId);
			gameObject.layer = MyGameMgr.LAYER_ENEMY;
			effectLayerList.addLayer(MyGameMgr.LAYER_PLAYER);
			effectLayerList.addLayer(MyGameMgr.LAYER_FRIENDLY);

			m_actor.asNpc().equipMelee();
		}
	}
	
	public override
	void onHit(GameActor actorSource, int damage)
	{
		// A hit from a player without that weapon equipped is fed back as a health change of the
		// damage's absolute size; this happens before the death check.
		if (actorSource != null && actorSource.isPlayer() && !actorSource.asPlayer().hasRavenswordEquipped())
		{
			m_actor.applyHealthChange(Mathf.Abs(damage), null);
		}
		if (m_actor.isDead())
			return;

		if (actorSource == null)
			return;

		// Only the first attacker is adopted; once targetEnemy is set, later hits from others do
		// not retarget.
		if (targetEnemy == null)
		{
			print ("hit by actor: " + actorSource.name);
			attackGameActor(actorSource);
		}
	}

	protected override 
	StateId selectCombatState()
	{
		// Example: last ascend at 20 s and now 31 s gives 11 > 10, so ascend. timeLastAscend
		// starts at 0, so the first check after ten seconds of game time also ascends; being below
		// the marker forces ascend at any time.
		if (Time.time - timeLastAscend > 10f || m_actor.myTransform.position.y < tBaseHeight.position.y)
		{
			timeLastAscend = Time.time;
			return StateId.CUSTOM_ACTION1;
		}
		else
		{
			return base.selectCombatState();
		}
	}

	protected
	IEnumerator ascend()
	{
		print ("Starting ascend");
		m_actor.gravity = 1f;
		m_actor.moveY = 3f;
		m_actor.moveStateBase = Actor.MoveState.MOVE_FORWARD;

		m_actor.asNpc().equipRanged();
		m_actor.getGameModel().setCurrentAnimMoveGroup( "MoveFly" );

		SoundPoolMgr.instance.getSoundPoolCombatSource(m_actor.getGameModel().combatSourcePoolId).playPoolClip(gameObject, SoundPoolCombatSource.EventId.ATTACK);

		actorController.seekPos = m_actor.myTransform.position;
		// The seek point keeps the current x and z, so the climb aims straight up to five units
		// above the marker.
		actorController.seekPos.y = tBaseHeight.position.y + 5f;

		// The seek point must be reached within 0.1 units, so the four-second timeout is what ends
		// the climb if it is never hit exactly.
		setTimeout(4f);
		while (!isAtSeekPosWithHeight() && !isTimeout())
		{
			m_actor.moveStateBase = Actor.MoveState.MOVE_FORWARD;
			faceTarget(targetEnemy);
			yield return null;
		}
		
		// Vertical movement is zeroed before the attack and the hand-over to descend.
		m_actor.gravity = 0f;
		m_actor.moveY = 0f;
		m_actor.moveStateBase = Actor.MoveState.MOVE_FORWARD;

		// attack on way up
		if (m_actor.timerAttack.isReady() && !CutScene.cutSceneIsRunning)
		{
			m_actor.onAttack();
		}

		readyState(StateId.CUSTOM_ACTION2);
	}

	protected
	IEnumerator descend()
	{
		print ("Starting descend");
		// If the actor is more than ten units from the fixed centre point, it is moved there at
		// once before gliding down.
		if (Vector3.Distance(m_actor.myTransform.position, centerPos) > 10f)
		{
			m_actor.myTransform.position = centerPos;
		}

		m_actor.gravity = -1f;

		m_actor.moveStateBase = Actor.MoveState.MOVE_FORWARD;
		actorController.seekPos = getPosFromTarget(targetEnemy, 3f);
		setTimeout(10f);
		// The glide stops on the first of: reaching the seek point, ten seconds, landing, or
		// dropping to or below the marker height. If it stops strictly below the marker, the
		// selectCombatState call at the end picks ascend again.
		while (!isAtSeekPosWithHeight() && !isTimeout() && !m_actor.getCharacterController().isGrounded && tBaseHeight.position.y < m_actor.myTransform.position.y)
		{
			m_actor.moveStateBase = Actor.MoveState.MOVE_FORWARD;
			faceTarget(targetEnemy);
			yield return null;
		}

		m_actor.asNpc().equipMelee();
		m_actor.getGameModel().setCurrentAnimMoveGroup( "MoveDefault" );

		readyState(selectCombatState());
	}
	
    protected override
    bool isAtSeekPosWithHeight()
    {
		// This uses full 3-D distance, so height must match as well, within 0.1 units.
		if (Vector3.Distance(actorController.seekPos, m_actor.myTransform.position) < 0.1f)
        {
            return true;
        }
        return false;
    }

	protected override 
	GameActor findEnemyInRange(float range)
	{
		// Only the player is considered; a dead or sneaking player is never returned.
		if (m_actor.isInRangePosition(GameActorPlayer.instance.myTransform.position, range))
		{
			if (GameActorPlayer.instance.isDead())
				return null;
			if (GameActorPlayer.instance.isSneaking)
				return null;
			
			return GameActorPlayer.instance;
		}
		return null;
	}

}
