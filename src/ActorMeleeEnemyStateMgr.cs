/*
 * Drives a melee enemy's choice of state and its target. At init level THREE it builds a weighted
 * table of combat states, records its home position, joins the enemy layer and equips a melee
 * weapon. Awake must run first, because this setup uses the components Awake caches. Each update
 * tells the player about aggro while this enemy has a living target, then processes states.
 * getNextState refreshes the target, calls same-layer allies for help and picks a combat state;
 * being hit or called for help sets the target directly through attackGameActor.
 */
using UnityEngine;

public class ActorMeleeEnemyStateMgr : ActorStateMgr
{   
    public MeleeStateInfo meleeStateInfo;
    /// <summary>
    /// Help requests from NPCs farther away than this distance are ignored by onCallForHelp.
    /// </summary>
    public float callHelpRange = 8.0f;
    
    //---------------------------------------------------------------
    // INITIALIZATION
    //---------------------------------------------------------------
    void Awake()
    {
        GameMgr.registerGameBehaviour(this,0.25f);
        // These cached components are used by onGameInit and by every combat method, so onGameInit
        // depends on Awake having run first.
        m_actor = GetComponent<GameActor>();
        actorController = GetComponent<ActorController>();
        cc = GetComponent<CharacterController>();
    }

    public override void onGameInit(InitLevel level)
    {       
        // Only level THREE does any setup; other init levels are ignored.
        if( level == InitLevel.THREE)
        {
            initStateRoutines();
            actorController.seekPos = m_actor.myTransform.position;
            
            StateWeightInfo stateWeightInfo = null;
            
            meleeStateWeightInfoMgr = new StateWeightInfoMgr();
            // The order of addInfo calls sets the roll ranges. With the default MeleeStateInfo
            // weights of 35/35/10/20, lunge gets 0-35, flurry 35-70, defend 70-80, circle left
            // 80-90 and circle right 90-100, for a total of 100.
            meleeStateWeightInfoMgr.addInfo(new StateWeightInfo(ActorState.StateId.LUNGE,meleeStateInfo.lungeWeight,null,0));
            meleeStateWeightInfoMgr.addInfo(new StateWeightInfo(ActorState.StateId.FLURRY,meleeStateInfo.flurryWeight,null,0));
            meleeStateWeightInfoMgr.addInfo(new StateWeightInfo(ActorState.StateId.DEFEND,meleeStateInfo.defendWeight,null,0));
            
            // The dodge weight is split between the two circle directions by integer division, so
            // an odd weight loses a point (21 gives 10 each). A weight of 1 gives 0 each, and
            // addInfo then drops both entries. minStateInterval is the cooldown that
            // verifyInterval checks.
            stateWeightInfo = new StateWeightInfo(ActorState.StateId.CIRCLE_LEFT,meleeStateInfo.dodgeWeight/2,null,0);
            stateWeightInfo.minStateInterval = meleeStateInfo.dodgeMinInterval;
            meleeStateWeightInfoMgr.addInfo(stateWeightInfo);
            
            stateWeightInfo = new StateWeightInfo(ActorState.StateId.CIRCLE_RIGHT,meleeStateInfo.dodgeWeight/2,null,0);
            stateWeightInfo.minStateInterval = meleeStateInfo.dodgeMinInterval;
            meleeStateWeightInfoMgr.addInfo(stateWeightInfo);
            
            actorController.seekPos = m_actor.myTransform.position;
            // Records the spawn point as home before the first state is readied.
            homePos = transform.position;
            
            readyState(currentStateId);
            gameObject.layer = MyGameMgr.LAYER_ENEMY;
            // Marks the player and friendly layers as ones this actor's effects act on.
            effectLayerList.addLayer(MyGameMgr.LAYER_PLAYER);
            effectLayerList.addLayer(MyGameMgr.LAYER_FRIENDLY);
            
            m_actor.asNpc().equipMelee();
        }
    }   

    //---------------------------------------------------------------
    // STATE MACHINE    
    //---------------------------------------------------------------    
    public override void onUpdate()
    {
        // notify the player here so he can turn his meter on
        if(targetEnemy!=null && !m_actor.isDead())
        {
            // Runs on every update while the target is set and this actor is alive, not just once
            // on aggro.
            GameActorPlayer.instance.notifyAggro();
        }
        processStates();
    }   
            
    //---------------------------------------------------------------
    // ENEMY DETECTION
    //---------------------------------------------------------------
    public override void onCallForHelp(GameActorNpc srcActorNpc)
    {
        // The distance is measured from the caller, so only allies within callHelpRange of the NPC
        // asking for help respond.
        if(Vector3.Distance(srcActorNpc.myTransform.position,m_actor.myTransform.position) > callHelpRange)
            return;
        // this is cheesy - only responds if player is NOT sneaking.
        //  since we don't want to pass a GameActor, just attack player:
        if(!GameActorPlayer.instance.isSneaking)
        {
            attackGameActor(GameActorPlayer.instance);
        }
        else
        {
            // move towards the actor who called for help - player already knows
            //  we're here, so no need to spoil the ambush
            actorController.seekPos = getPosFromTarget(srcActorNpc,3.0f);
        }       
    }
    
    // this npc begging all nearby npc of same type to come to his aid
    public override void callForHelp()
    {
        // Visits every registered NPC and passes the request to those that are active, alive, on
        // this actor's own layer, and not this actor. Each receiver then applies its own range
        // check in onCallForHelp.
        foreach(GameActorNpc curNpc in GameActorNpc.listAllNpc)
        {
            if( curNpc.gameObject.active &&
                curNpc.gameObject.layer == this.m_actor.gameObject.layer &&
                !curNpc.isDead() &&
                curNpc != m_actor)
            {
                curNpc.getStateMgr().onCallForHelp(m_actor.asNpc());
            }
        }
    }
    
    // determine whether we should activate
    protected override bool isEnemyNearby()
    {       
        if( CutScene.cutSceneIsRunning )
        {
            return false;
        }
        
        // findEnemyInRange returns a GameActor, which is tested here through Unity's implicit
        // object-to-bool conversion: it is true only for a live, non-null object.
        if(findEnemyInRange(meleeStateInfo.aggroRange))
        {
            return true;
        }       
        return false;
    }
        
    //---------------------------------------------------------------
    // GAME CALLBACKS
    //---------------------------------------------------------------
    public override ActorState.StateId getNextState()
    {
        // The target is recomputed each time a next state is chosen. A null result clears it, and
        // the actor falls back to its default state.
        targetEnemy = updateEnemyTarget();
        if(targetEnemy!=null)
        {
            // Allies are called on every choice made while a target exists, not only on first
            // aggro.
            callForHelp();
            return selectCombatState();
        }
        return defaultStateId;
    }   

    public override void onHit(GameActor actorSource, int damage)
    {
        if(m_actor.isDead())
            return;
        // Damage with no source actor does not cause aggro or a call for help.
        if(actorSource==null)
            return;
        // if we're not already aggro'ed, then aggro on the person who hit us:
        if(targetEnemy==null)
        {
            print("hit by actor: "+actorSource.name);
            attackGameActor(actorSource);
        }
        callForHelp(); 
    }       
    
    //---------------------------------------------------------------
    // COMBAT METHODS
    //---------------------------------------------------------------
    public override void attackGameActor(GameActor actor)
    {
        targetEnemy = actor;
        // Readies the combat state at once instead of waiting for the current state to end.
        readyState(selectCombatState());
    }
        
    /// <summary>
    /// Keeps the current target while it is alive and within 140 units, which is far wider than the
    /// default aggro range of 10. When the target is dropped, null is returned without searching,
    /// so a new search only happens on the next call after targetEnemy is cleared.
    /// </summary>
    protected virtual GameActor updateEnemyTarget()
    {
        if( CutScene.cutSceneIsRunning )
        {
            return null;
        }
        
        if(targetEnemy!=null)
        {
            if(targetEnemy.isDead())
                return null;
            if(m_actor.isInRangePosition(targetEnemy.myTransform.position,140))
            {
                return targetEnemy; 
            }           
            else
            {
                return null;
            }           
        }           
        return findEnemyInRange(meleeStateInfo.aggroRange);
    }   
    
    /// <summary>
    /// Only the player is ever considered. A dead or sneaking player is never detected. Without
    /// line of sight the detection range shrinks to a third: with aggroRange 10, a visible player
    /// is found within 10 units but a hidden one only within 3.3.
    /// </summary>
    protected override GameActor findEnemyInRange(float range)
    {
        if(m_actor.isInRangePosition(GameActorPlayer.instance.myTransform.position,range))
        {
            if(GameActorPlayer.instance.isDead())
                return null;
            if(GameActorPlayer.instance.isSneaking)
                return null;
           
            // if not visible, reduce the range
            if(!m_actor.isInViewWithRaycast(GameActorPlayer.instance,range))
            {
                if(m_actor.isInRangePosition(GameActorPlayer.instance.myTransform.position,range*0.33f))
                {
                    return GameActorPlayer.instance;
                }
                return null;
            }   
                
            return GameActorPlayer.instance;
        }               
        return null;
    }
    
    //--------------------------------------------------------
    // ACTIONS        
    //--------------------------------------------------------
    public void onActivate()
    {       
        print("activated ActorEnemyStateMgr: "+gameObject.name);
        if(!m_actor.isDead())
        {
            GameActorPlayer.instance.setTarget(m_actor);
        }
    }   
}
