using UnityEngine;

//------------------------------------------------------------------------
// This is a custom enemy AI for Phineus Stone which differs from the NPC AI
//  because we don't want to aggro on the player when he does certain actions
//  within his sight.
public class ActorPhineusStateMgr : ActorMeleeAndRangedEnemyStateMgr
{
    public override void onReachedPatrol(Transform t)
    {
        // Reaching the waypoint named Patrol5 switches this enemy to guarding; other patrol points
        // do nothing here.
        if( t.gameObject.name == "Patrol5" )
        {
            readyState(ActorState.StateId.GUARD);
        }
    }
}
