/*
 * Makes a flying melee enemy that swoops at its target. Init repeats the base melee setup and also
 * registers a CUSTOM_ATTACK1 routine named swoopAttack. While the actor is flying, every combat
 * choice returns that swoop; otherwise the base choice is used. The swoop chases the target,
 * attacks if the attack timer is ready, pauses briefly, then flies to a raised point ahead before
 * a new state is readied. Detection drops the line-of-sight check that the base class uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActorMeleeFlyingEnemyStateMgr : ActorMeleeEnemyStateMgr
{   
    /// <summary>
    /// Minimum and maximum distance ahead of the actor, after the strike, where the pull-out point
    /// is placed.
    /// </summary>
    public float swoopMinRange = 10.0f;
    public float swoopMaxRange = 25.0f;
    /// <summary>
    /// Height range added to the pull-out point so the actor climbs away after striking.
    /// </summary>
    public float swoopMinHeightOffset = 5.0f;
    public float swoopMaxHeightOffset = 8.0f;
    /// <summary>
    /// How close the actor must get to the pull-out point for the swoop to count as finished.
    /// </summary>
    public float swoopResetRange = 5.0f;
    public override void onGameInit(InitLevel level)
    {
        if( level == InitLevel.THREE)
        {
            initStateRoutines();
            // Dictionary.Add throws on a duplicate key, so this relies on CUSTOM_ATTACK1 being
            // absent after initStateRoutines. The name matches the swoopAttack coroutine below.
            dictStateRoutine.Add(ActorState.StateId.CUSTOM_ATTACK1,new ActorState("swoopAttack"));

            actorController.seekPos = m_actor.myTransform.position;
            
            StateWeightInfo stateWeightInfo = null;
            
            meleeStateWeightInfoMgr = new StateWeightInfoMgr();
            meleeStateWeightInfoMgr.addInfo(new StateWeightInfo(ActorState.StateId.LUNGE,meleeStateInfo.lungeWeight,null,0));
            meleeStateWeightInfoMgr.addInfo(new StateWeightInfo(ActorState.StateId.FLURRY,meleeStateInfo.flurryWeight,null,0));
            meleeStateWeightInfoMgr.addInfo(new StateWeightInfo(ActorState.StateId.DEFEND,meleeStateInfo.defendWeight,null,0));
            
            stateWeightInfo = new StateWeightInfo(ActorState.StateId.CIRCLE_LEFT,meleeStateInfo.dodgeWeight/2,null,0);
            stateWeightInfo.minStateInterval = meleeStateInfo.dodgeMinInterval;
            meleeStateWeightInfoMgr.addInfo(stateWeightInfo);
            
            stateWeightInfo = new StateWeightInfo(ActorState.StateId.CIRCLE_RIGHT,meleeStateInfo.dodgeWeight/2,null,0);
            stateWeightInfo.minStateInterval = meleeStateInfo.dodgeMinInterval;
            meleeStateWeightInfoMgr.addInfo(stateWeightInfo);
            
            actorController.seekPos = m_actor.myTransform.position;
            homePos = transform.position;
            
            readyState(currentStateId);
            gameObject.layer = MyGameMgr.LAYER_ENEMY;
            effectLayerList.addLayer(MyGameMgr.LAYER_PLAYER);
            effectLayerList.addLayer(MyGameMgr.LAYER_FRIENDLY);
            
            m_actor.asNpc().equipMelee();
        }
    }   

    protected override ActorState.StateId selectCombatState()
    {
        // Every combat decision made in the air is a swoop; the weighted table is used only when
        // the actor is not flying.
        if( m_actor.isFlying )
        {
            return ActorState.StateId.CUSTOM_ATTACK1;
        }
        
        return base.selectCombatState();
    }   
    
    protected IEnumerator swoopAttack()
    {
        print("Starting swoop attack");
        m_actor.moveStateBase = Actor.MoveState.MOVE_FORWARD;
        actorController.seekPos = targetEnemy.myTransform.position; 
        setTimeout(10.0f);
        // The seek point is refreshed every frame so the dive tracks a moving target, and gives up
        // after 10 seconds.
        while( !m_actor.isInRangePosition(actorController.seekPos,preferredAttackRange) && !isTimeout())
        {
            m_actor.moveStateBase = Actor.MoveState.MOVE_FORWARD;
            actorController.seekPos = targetEnemy.myTransform.position; 
            faceTarget(targetEnemy);
            yield return null;
        }
        
        m_actor.moveStateBase = Actor.MoveState.MOVE_FORWARD;
        m_actor.setMoveSpeedScale(0.0f);
        // If the attack timer is not ready, the swoop passes by without striking.
        if(m_actor.timerAttack.isReady())
        {
            m_actor.onAttack();
        }

        // Example: a roll of 15 becomes 30 against a flying target, pushing the pull-out point
        // farther away.
        float resetRange = Random.Range(swoopMinRange,swoopMaxRange);
        if( targetEnemy.isFlying )
        {
            resetRange *= 2.0f;
        }
        
        // The pull-out point lies along the actor's current facing, measured from where it struck.
        actorController.seekPos = m_actor.myTransform.position
                                    + m_actor.myTransform.forward * resetRange;
        // Move speed scale stays at 0 for this one second while the actor keeps facing the target.
        setTimeout(1.0f);
        while( !isTimeout() )
        {
            faceTarget(targetEnemy);
            yield return null;
        }
        m_actor.setMoveSpeedScale(1.0f);
        // Example: with the defaults, the pull-out point is raised 5 to 8 units.
        actorController.seekPos += Vector3.up * Random.Range(swoopMinHeightOffset,swoopMaxHeightOffset);
        setTimeout(10.0f);
        // Climbs toward the raised point until within swoopResetRange or until 10 seconds pass.
        while( !m_actor.isInRangePosition(actorController.seekPos,swoopResetRange) && !isTimeout() )
        {
            m_actor.moveStateBase = Actor.MoveState.MOVE_FORWARD;
            yield return null;
        }
        readyState();
    }
        
    /// <summary>
    /// Unlike the base class, there is no raycast and no reduced range, so a hidden player is
    /// detected across the full range.
    /// </summary>
    protected override GameActor findEnemyInRange(float range)
    {
        if(m_actor.isInRangePosition(GameActorPlayer.instance.myTransform.position,range))
        {
            if(GameActorPlayer.instance.isDead())
                return null;
            if(GameActorPlayer.instance.isSneaking)
                return null;            
            return GameActorPlayer.instance;
        }               
        return null;
    }
}
