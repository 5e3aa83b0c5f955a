/*
 * Pairs a spawned NPC's ID with its prefab index in spawns.
 */
using UnityEngine;

public class SpawnInfo
{
	public string id;
	public int spawnIndex;
}
