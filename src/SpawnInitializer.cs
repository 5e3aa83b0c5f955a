/*
 * Base hook called on spawn; this default leaves the NPC unchanged.
 */
using UnityEngine;

public class SpawnInitializer : MonoBehaviour
{

	public virtual void onSpawn(GameActorNpc actorNpc)
	{
		
	}
}
