using UnityEngine;
using JsonFx.Json;


//-----------------------------------------------------------------
// contains data to be set when we enter a state (to save having
//  custom routines for states which have simple setup data)
[System.Serializable]
public class BasicStateData
{
    public ActorState.StateId id;
    public ActorStateDataSimple dataSimple;
}

// this is meant for single-set data, not for persistent data like a patrol routine
public class CustomStateData
{
    public ActorState.StateId id;
    public ActorStateData data;
    
    public CustomStateData(ActorState.StateId id, ActorStateData data)
    {
        this.id = id;
        this.data = data;
    }
}

//-----------------------------------------------------------------
[System.Serializable]
public class ActorStateData
{
}

[System.Serializable]
public class ActorStateDataSimple : ActorStateData
{
    // this is usually how important data is conveyed to a state, although some
    //  states require specific classes like Patrol or Job
    public float fData;     // only thing some states need is a time
    public int nData;
    public string sData;
    public bool bData;
    public Component comp;  // useful for passing leftover scripts
}

[System.Serializable]
public class ActorStateDataPos : ActorStateData
{
    public Vector3 pos1;
    public Vector3 pos2;
}

[System.Serializable]
public class ActorStateDataComplex : ActorStateData
{
    public float fData;     // only thing some states need is a time
    public int nData;
    public string sData;
    public Vector3 pos1;
    public Vector3 pos2;
    public GameObject obj1;
    public GameObject obj2;
}

[System.Serializable]
public class ActorStateDataPatrol : ActorStateData
{   
    public float speedFactor = 0.4f;
    public float delayAtEnd = 5.0f;
    public float delayAtPoints;
    /// <summary>
    /// Patrol points are scene transforms, so moving them in the editor changes the route.
    /// </summary>
    public Transform[] tRoutePoints;        // changed this from being the actual waypoints
    
    // finds the closest patrol point
    public int getClosestPatrolIndex(Vector3 currentPos)
    {
        // Returns -1 when the route is empty.
        int closestIndex = -1;
        float closestDistance = 99999;
        for( int i = 0; i < tRoutePoints.Length; i++)
        {
            float d = Vector3.Distance(currentPos,tRoutePoints[i].position);
            if(d < closestDistance )
            {
                closestIndex = i;
                closestDistance = d;
            }
        }
        return closestIndex;
    }

    public bool isBetweenPatrolPoints(Vector3 pos, int index1, int index2)
    {
        Vector3 h1 = (tRoutePoints[index1].position - pos);
        Vector3 h2 = (tRoutePoints[index2].position - pos);
        // A negative dot means the two points lie on opposite sides of pos, so pos is roughly
        // between them.
        if(Vector3.Dot(h1,h2)<0)
            return true;
        return false;
    }
    public bool isAtPatrolPoint(Vector3 currentPos, int index)
    {
        Vector3 posComp = tRoutePoints[index].position;
        // Height is ignored, so a point counts as reached within 1 unit horizontally.
        posComp.y = currentPos.y; // make the height the same for comparison
        if(Vector3.Distance(currentPos,posComp)<1.0f)
            return true;
        return false;
    }
    public Vector3 getNextPatrolPosition(Vector3 currentPos, out bool reachedEnd)
    {
        // first determine if at any points:
        //  otherwise figure out which points we're inbetween, looking for the one
        //  that puts us the curPos within
        int index = 0;
        // Being at a point wins over being between points; at the last point the route wraps to 0
        // and reports reachedEnd.
        for( int i = 0; i < tRoutePoints.Length; i++)
        {
            if(isAtPatrolPoint(currentPos,i))
            {
                // we're at a patrol point, so go to the next one
                if(i >= tRoutePoints.Length-1)
                {
                    index = 0;
                    reachedEnd = true;
                }
                else
                {
                    index = i+1;
                    reachedEnd = false;
                }
                return tRoutePoints[index].position;
            }                   
        }
        
        // The first matching segment wins, and the route heads to its later point.
        for( int i = 0; i < tRoutePoints.Length-1; i++)
        {
            if(isBetweenPatrolPoints(currentPos,i,i+1))
            {
                index = i+1;
                reachedEnd = false;
                return tRoutePoints[index].position;
            }           
        }
        
        // otherwise go to closest, but override to the next if we're at the last point
        index = getClosestPatrolIndex(currentPos);
        // Fallback heads to the point after the closest, wrapping at the end; with an empty route
        // the index is 0 and indexing throws.
        if( index >= tRoutePoints.Length-1)
        {
            index = 0;
            reachedEnd = true;
        }
        else
        {
            index++;
            reachedEnd = false;
        }
        return tRoutePoints[index].position;    
    }
}

//-----------------------------------------------------------------
public class ActorState
{
    public float timeLastEnter;
    protected string routineName;
    protected ActorStateData stateData;
    
    public enum StateId
    {   
        NONE,
        
        // stationary states
        GUARD,  
        ROAM,       // moving within a radius
        PATROL,     // following path        
        
        // dialogue states
        WORK,       // small radius movement w/idle
        CRAFT,
        JOURNEY,    // following defined actors
        LEAD,
        FOLLOW,     
        GREET,
        TALK,
        APPROACH,       // moving to action point
        CUSTOM_ACTION1,
        CUSTOM_ACTION2,
        
        // combat states: charge can be melee or ranged
        CLOSE_MELEE,
        CLOSE_RANGED,
        CLOSE_MAGIC,
        CHARGE,             // forward streamlined movement at player
        FLURRY,             // rapid movements: quick and side to side
        LUNGE,                      // stop and attack
        CUSTOM_ATTACK1,         // dashing attack
        CUSTOM_ATTACK2,         // rising attack
        RANGED_ATTACK,
        MAGIC1,
        MAGIC2,
        MAGIC3,
        DEFEND,
        DEFENSIVE_STANCE,   // block, shield
        CIRCLE_LEFT,            // side-to-side dodging
        CIRCLE_RIGHT,
        READY_MELEE,
        READY_RANGED,
        RETREAT,
        FLEE,       // player tells me to run
        WAIT,       // player tells me to wait around
        
        // idle states
        FORAGE,
        /// <summary>
        /// Set while frozen in ice; see ActorStateFreeze.
        /// </summary>
        FREEZE,
        TURN,
        TAUNT,  // stop and stand facing - used for player's special punishment moves - taunt me and I'll hit thee
        
        DEAD,
        DEAD_REMOVE,    // used for critters:
                                                                        // vermin completely removed, while mice/etc just get small/shrink/whatever
                                                                        // and stay around for a while
        LAST
    }
        
    // so we know how to make the transition later on
    public ActorState(string routineName)
    {
        this.routineName = routineName;
    }
    
    public void setRoutineName(string s)
    {
        routineName = s;
    }
    public string getRoutineName()
    {
        return routineName;
    }
    
    public ActorStateData getStateData()
    {
        return this.stateData;
    }
    public void setStateData(ActorStateData stateData)
    {
        this.stateData = stateData; 
    }
    
    public virtual void onEnter(ActorStateMgr actorStateMgr) {}
    public virtual void onLeave(ActorStateMgr actorStateMgr) {}
    public virtual void onMovementCollide(ControllerColliderHit hit) {}
}

/// <summary>
/// Switches to the work animation group on enter and back to default on leave.
/// </summary>
public class ActorStateWork : ActorState
{
    public ActorStateWork(string routineName) : base (routineName) {}
    
    public override void onEnter(ActorStateMgr actorStateMgr)
    {
        actorStateMgr.getActor().getGameModel().setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_WORK);
    }
    
    public override void onLeave(ActorStateMgr actorStateMgr)
    {
        actorStateMgr.getActor().getGameModel().setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_DEFAULT);
    }
}

public class ActorStateRoam : ActorState
{
    public ActorStateRoam(string routineName) : base (routineName) {}

    public override void onEnter(ActorStateMgr actorStateMgr)
    {
        // Roaming moves at 40% speed; leaving restores full speed.
        actorStateMgr.getActor().setMoveSpeedScaleImmediate(0.4f);
    }
    
    public override void onLeave(ActorStateMgr actorStateMgr)
    {
        actorStateMgr.getActor().setMoveSpeedScaleImmediate(1.0f);
    }
    
}

public class ActorStateFreeze : ActorState
{
    Material matIce;
    Material matSaved;
    string prefabShatterEffectName;
    GameActor actorSource;
    
    public ActorStateFreeze(string routineName) : base (routineName) {}
    
    public override void onEnter(ActorStateMgr actorStateMgr)
    {
        // Expects the FREEZE state data to be simple data whose comp is an ice projectile trigger;
        // otherwise the casts throw.
        ActorStateDataSimple data = (ActorStateDataSimple)actorStateMgr.getStateData(ActorState.StateId.FREEZE);
        matIce = ((GameEffectProjectileTriggerIce)data.comp).matIce;
        prefabShatterEffectName = ((GameEffectProjectileTriggerIce)data.comp).prefabIceShatterEffect.name;
        // The material is saved only when not already ice, so re-freezing does not overwrite the
        // saved original with ice.
        if(actorStateMgr.getActor().getGameModel().getSkinnedMeshRenderer().material != matIce)
        {
            matSaved = actorStateMgr.getActor().getGameModel().getSkinnedMeshRenderer().material;
            actorStateMgr.getActor().getGameModel().getSkinnedMeshRenderer().material = matIce;
        }
        actorStateMgr.getActor().setMoveSpeedScaleImmediate(0.0f);
    }
    
    public override void onLeave(ActorStateMgr actorStateMgr)
    {
        actorStateMgr.getActor().setMoveSpeedScaleImmediate(1.0f);
        // The shatter effect comes from the pool at the character controller centre and is handed
        // back for return after a delay.
        GameObject obj = ObjectPoolMgr.instance.retrieveObject(prefabShatterEffectName);
        obj.transform.position = actorStateMgr.getActor().myTransform.position + actorStateMgr.getActor().getCharacterController().center;
        ObjectPoolMgr.instance.returnObject(obj,2.0f,1.0f);
        actorStateMgr.getActor().getGameModel().getSkinnedMeshRenderer().material = matSaved;
        // return material and re-enable animations:
        if(!actorStateMgr.getActor().isDead())
            actorStateMgr.getActor().getGameModel().getModelAnimation().enabled = true;
    }
}
