/*
 * Holds the active effects for one owner and drives them through per-frame and per-tick updates.
 * Effects that return false, or fail their tick cost, are collected in listRemove and removed
 * after the loop, because changing listGameEffects while enumerating it would throw. addGameEffect
 * sets targets, charges the activation cost and activates, and it lists the effect only when it
 * stays active. Removal always runs onDeactivate, and clearNonPersistent spares effects flagged
 * persistent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameEffectMgr : MonoBehaviour
{
	public List<GameEffect> listGameEffects = new List<GameEffect>(); 
	/// <summary>
	/// This scratch list is shared by onFrame, onGameTick and clearNonPersistent, and each clears
	/// it before use.
	/// </summary>
	protected List<GameEffect> listRemove = new List<GameEffect>(); 
	
	public void onFrame()
	{
		if (listGameEffects.Count < 1)
			return; 
	
		listRemove.Clear(); 
		foreach(GameEffect ge in listGameEffects)
		{
			if (!ge.onFrame())
				listRemove.Add(ge); 
		}
		
		foreach(GameEffect ge in listRemove)
		{
			removeGameEffect(ge); 
		}
	}
	
	
	public void onGameTick()
	{
		if (listGameEffects.Count < 1)
			return; 
	
		listRemove.Clear(); 
		foreach(GameEffect ge in listGameEffects)
		{
			// Make sure that we can pay for effect first
			if (ge.payCostTick())
			{
				if (!ge.onTick())
					listRemove.Add(ge);
			}
			else
			{
				listRemove.Add(ge); 
			}
		}
		
		foreach(GameEffect ge in listRemove)
		{
			removeGameEffect(ge); 
		}
	}
		
	public void addGameEffect(GameEffect ge, GameActor srcActor, GameActor targetActor)
	{
		// Adding an instance already in the list does nothing, so it is neither charged nor
		// reactivated.
		if (!listGameEffects.Contains(ge))
		{
			ge.setTargetInfo(srcActor, targetActor); 
		
			// A failed cost returns before particles are created, while an instant effect whose
			// onActivate returns false still shows its particles.
			if (ge.payCostActivate())
			{
				if (ge.onActivate())
				{
					listGameEffects.Add(ge); 
				}
			}
			else
			{
				return; 
			}
			
			ge.initParticles(this, srcActor); 
		}
	}
	
	public void createParticlesDelayed(GameEffect ge, GameActor srcActor, ParticleDef def)
	{
		StartCoroutine(doCreateParticlesDelayed(ge, srcActor, def)); 
	}
	
	private IEnumerator doCreateParticlesDelayed(GameEffect ge, GameActor srcActor, ParticleDef def)
	{
		yield return new WaitForSeconds(def.delay); 
		
		ge.createParticle(srcActor, def); 
	}
	
	public void removeGameEffect(GameEffect ge)
	{
		// Only listed effects get onDeactivate, so instant effects never receive it.
		if (listGameEffects.Contains(ge))
		{
			ge.onDeactivate(); 
			listGameEffects.Remove(ge); 
		}
	}
	
	// Won't remove any permanent game effects
	public void clearNonPersistent()
	{
		listRemove.Clear(); 
		foreach(GameEffect ge in listGameEffects)
		{
			if (!ge.isPersistent())
				listRemove.Add(ge); 
		}
		
		foreach(GameEffect ge in listRemove)
		{
			removeGameEffect(ge); 
		}
	}
	
	// Will remove all game effects (resets)
	public void clearAll()
	{
		// Unlike clearNonPersistent, this also deactivates persistent effects such as mounts.
		foreach(GameEffect ge in listGameEffects)
		{
			ge.onDeactivate(); 
		}
		listGameEffects.Clear(); 
	}
}
