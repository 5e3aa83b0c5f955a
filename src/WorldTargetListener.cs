/*
 * Base class whose empty hooks a WorldTarget calls on hit, destroy and restore; subclasses
 * override only the hooks they need.
 */
using UnityEngine;

public class WorldTargetListener : MonoBehaviour 
{
	public virtual void onWorldTargetHit()
	{
	}
	
	public virtual void onWorldTargetDestroy()
	{
	}
	
	public virtual void onWorldTargetRestore()
	{
	}
}
