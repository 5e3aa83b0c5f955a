/*
 * Makes a large melee enemy that lunges and turns in place rather than using weighted choices.
 * Init swaps the LUNGE routine for lungeHuge, adds a TURN routine and repeats the base layer and
 * weapon setup. Combat selection looks only at range and facing: LUNGE when the target is close
 * and in view, TURN when it is close but not in view, and CLOSE_MELEE otherwise. lungeHuge closes
 * in, holds still until the attack timer is ready, strikes and waits 2.5 seconds. turn ends by
 * forcing LUNGE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActorMeleeHugeEnemyStateMgr : ActorMeleeEnemyStateMgr
{
    //---------------------------------------------------------------
    // INITIALIZATION
    //---------------------------------------------------------------
   
    public override void onGameInit(InitLevel level)
    {       
        if( level == InitLevel.THREE)
        {
            initStateRoutines();
            // Indexer assignment replaces the existing LUNGE entry without throwing, while TURN
            // uses Add because it must be a new key.
            dictStateRoutine[ActorState.StateId.LUNGE] = new ActorState("lungeHuge");
            dictStateRoutine.Add(ActorState.StateId.TURN,new ActorState("turn"));
                       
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
            homePos = m_actor.myTransform.position;
           
            readyState();

            m_actor.gameObject.layer = MyGameMgr.LAYER_ENEMY;
            effectLayerList.addLayer(MyGameMgr.LAYER_PLAYER);
            effectLayerList.addLayer(MyGameMgr.LAYER_FRIENDLY);
            
            m_actor.asNpc().equipMelee();    
        }
    }   

    //---------------------------------------------------------------
    // COMBAT METHODS
    //--------------------------------------------------------------- 
    protected override ActorState.StateId selectCombatState()
    {
        // Decides by distance and facing only: a close target in view gets LUNGE, a close target
        // out of view gets TURN, and anything farther gets CLOSE_MELEE.
        if( m_actor.isInRangePosition(targetEnemy.myTransform.position,preferredAttackRange) )
        {
            if( m_actor.isPositionInView(targetEnemy.myTransform.position) )
            {
                return ActorState.StateId.LUNGE;
            }
            return ActorState.StateId.TURN;
        }       
        return ActorState.StateId.CLOSE_MELEE;
    }   
    
    protected IEnumerator lungeHuge()
    {
        // so we don't keep stopping, for now we make a unified decision about whether
        //  we should attack
        m_actor.moveStateBase = Actor.MoveState.MOVE_FORWARD;
        // Approaches only when not already in attack position, moving toward a point
        // preferredAttackRange from the target for at most 5 seconds.
        if( !isAttackPos() )
        {
            actorController.seekPos = getPosFromTarget(targetEnemy,preferredAttackRange);
            setTimeout(5.0f);
            while( !isAtSeekPosOrAttackPos() && !isTimeout() )
            {
                m_actor.moveStateBase = Actor.MoveState.MOVE_FORWARD;
                yield return null;
            }
        }       
        
        // should only stop when we're finished with the moves
        m_actor.combatState = GameActor.CombatState.MELEE_IDLE;
        // The seek point is pinned to the actor's own position here and on every frame of the wait
        // below, so it stands still until the attack timer is ready.
        actorController.seekPos = m_actor.myTransform.position;
        m_actor.moveStateBase = Actor.MoveState.IDLE;
        while(!m_actor.timerAttack.isReady())
        {
            actorController.seekPos = m_actor.myTransform.position;
            m_actor.moveStateBase = Actor.MoveState.IDLE;
            yield return null;
        }
        
        m_actor.onAttack();
        // A fixed 2.5 second recovery after the strike before the next state is readied.
        yield return new WaitForSeconds(2.5f);
        
        readyState();
    }

    // makes sure we're facing the target at the end
    protected IEnumerator turn()
    {
        setTimeout(4.0f);
        // Backs up while steering toward the target until it is within the tighter 0.95 view test,
        // or until 4 seconds pass. LUNGE is readied either way.
        while( !isTimeout() && !m_actor.isPositionInView(targetEnemy.myTransform.position,0.95f))
        {
            m_actor.moveStateBase = Actor.MoveState.MOVE_BACK;
            actorController.seekPos = targetEnemy.myTransform.position;
            faceTarget(targetEnemy);
            yield return null;
        }
        readyState(ActorState.StateId.LUNGE);
    }
    
    /// <summary>
    /// Returns the cosine of the horizontal angle between the actor's forward and the direction to
    /// pos: 1 straight ahead, 0 to the side, -1 behind. Only the direction is flattened, so a
    /// tilted forward gives values below 1. It also draws 5-unit debug rays, red along forward and
    /// green toward pos.
    /// </summary>
    public float checkViewDot(Vector3 pos)
    {
        Vector3 cv = pos - m_actor.myTransform.position;
        cv.y = 0;
        Debug.DrawRay(m_actor.myTransform.position,m_actor.myTransform.forward*5,Color.red);
        Debug.DrawRay(m_actor.myTransform.position,cv.normalized*5,Color.green);
        return Vector3.Dot(m_actor.myTransform.forward,cv.normalized);
    }
}
