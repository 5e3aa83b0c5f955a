using UnityEngine;

/// <summary>
/// Triggers the specified SpawnNpc nodes to run checkSpawn().
/// </summary>
public class EvtTriggerSpawn : CutSceneEvent
{
	public SpawnNpc[] spawns;	// SpawnNpc objects to trigger

	public static EvtTriggerSpawn create(SpawnNpc[] spawns)
	{
		EvtTriggerSpawn a = (EvtTriggerSpawn)ScriptableObject.CreateInstance(typeof(EvtTriggerSpawn));
		a.spawns = spawns;
		return a;
	}
	
	public override void onActivate(CutScene cs)
	{
		if (spawns != null) {
			for (int i = 0; i < spawns.Length; i++) {
				// Each entry must be non-null; true is passed to checkSpawn for every spawn.
				spawns[i].checkSpawn(true);
			}
		}
		setComplete();
	}
}
