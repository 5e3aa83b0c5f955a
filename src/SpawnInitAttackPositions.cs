/*
 * On spawn, copies the configured transforms into a fresh attack-position array on the NPC's state
 * manager, which must be an ActorKavanaughStateMgr or the cast throws.
 */
using UnityEngine;

public class SpawnInitAttackPositions : SpawnInitializer
{
	public Transform[] tPos;
	
    // Use this for initialization
    void Start()
    {

    }

	public override void onSpawn(GameActorNpc actorNpc)
	{
        ActorKavanaughStateMgr kas = (ActorKavanaughStateMgr)actorNpc.getStateMgr();
        kas.tAttackPositions = new Transform[tPos.Length];
        for (int i=0; i<tPos.Length; i++) {

            kas.tAttackPositions[i] = tPos[i];

        }
	}
}
