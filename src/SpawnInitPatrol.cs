/*
 * Adds the configured patrol data as custom PATROL state data on each NPC it initializes; when
 * selected in the editor, it draws the route as lines joining consecutive points.
 */
using UnityEngine;

public class SpawnInitPatrol : SpawnInitializer
{
	public ActorStateDataPatrol patrol;
	
	// Use this for initialization
	void Start ()
	{
	
	}

	public override void onSpawn(GameActorNpc actorNpc)
	{
		print ("setting patrol state data!!!!!!");
		actorNpc.getStateMgr().listCustomStateData.Add(new CustomStateData(ActorState.StateId.PATROL, patrol));
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.white;
		
		
		for (int i=0; i<patrol.tRoutePoints.Length-1; i++) {
			Gizmos.DrawLine(patrol.tRoutePoints[i].transform.position, patrol.tRoutePoints[i+1].transform.position);
		}
		
		
	}
	
}
