/*
 * Base for every effect: a ScriptableObject created by class name from an EffectDef and driven by
 * GameEffectMgr. The manager calls setTargetInfo, payCostActivate and onActivate, then
 * initParticles. While the effect is listed, the manager calls onFrame, payCostTick and onTick,
 * and it calls onDeactivate on removal. This base provides level-scaled power rolls, sphere
 * queries for enemies and world objects, and particle creation that tracks each spawned object for
 * release. Subclasses override the hooks, and trigger components call back through the
 * onTriggerEffect methods.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameEffect : ScriptableObject
{
	public int effectLevel = 1; 
	public EffectDef def; 
	protected GameActor srcActor; 
	protected GameActor targetActor; 
	protected List<GameObject> listParticles = new List<GameObject>(); 
	protected ActionTimer timerEffect; 
	
	public enum EffectType
	{
		Basic, 
		Actor, 
		Area, 
		Special, 
	}
	
	public static GameEffect createGameEffectInstance(EffectDef def)
	{
		// def.className must name a GameEffect subclass; otherwise the cast yields null and the
		// next line throws.
		GameEffect ge = ScriptableObject.CreateInstance(def.className) as GameEffect; 
		ge.def = def; 
		return ge; 
	}
	
	public void setTargetInfo(GameActor srcActor, GameActor targetActor)
	{
		this.srcActor = srcActor; 
		this.targetActor = targetActor; 
	}
	
	/// <summary>
	/// Subclasses that test timerEffect in onFrame must call this during onActivate, or the field
	/// is still null.
	/// </summary>
	protected void createTimer(GameActor srcActor, float interval)
	{
		this.timerEffect = new ActionTimer(srcActor, interval); 
	}
	
	public virtual EffectType getEffectType()
	{
		return EffectType.Basic; 
	}

	/// <summary>
	/// clearNonPersistent keeps effects that return true here; clearAll removes them anyway.
	/// </summary>
	public virtual bool isPersistent()
	{
		return false; 
	}

	/// <summary>
	/// Returning true keeps the effect in the manager's list; returning false makes it instant,
	/// though the manager still creates its particles.
	/// </summary>
	public virtual bool onActivate()
	{
		return true; 
	}
	
	public virtual void onDeactivate()
	{
	}

	public virtual bool onFrame()
	{
		return true; 
	}

	public virtual bool onTick()
	{
		return true; 
	}
	
	public virtual bool payCostActivate()
	{
		return true; 
	}
	
	public virtual bool payCostTick()
	{
		return true; 
	}
	
	
	/// <summary>
	/// One scratch field is shared by both power getters, and each overwrites it before use.
	/// </summary>
	private float scratchPower; 
	public int getLevelMinPower()
	{
		// Power is level times the def's minPower, scaled by skill power and the magic damage
		// factor, then truncated; for example, level 2, minPower 10, skill 1.5 and factor 1.2 give
		// 36.
		scratchPower = effectLevel*def.minPower; 
		if (srcActor != null)
		{
			scratchPower *= MyGameMgr.getSkillPower(srcActor, Attribute.AttributeId.MAGIC); 
			scratchPower *= srcActor.attMgr.getAttributeValueAsPercentFactor(Attribute.AttributeId.MAGIC_DAMAGE_BONUS); 
		}
		
		return (int)scratchPower; 
	}
	
	public int getLeveledMaxPower()
	{
		scratchPower = effectLevel*def.maxPower; 
		if (srcActor != null)
		{
			scratchPower *= MyGameMgr.getSkillPower(srcActor, Attribute.AttributeId.MAGIC); 
			scratchPower *= srcActor.attMgr.getAttributeValueAsPercentFactor(Attribute.AttributeId.MAGIC_DAMAGE_BONUS); 
		}
		
		return (int)scratchPower; 
	}
	
	public int getLeveledPowerRandom()
	{
		// Random.Range with int arguments excludes its upper bound, so the +1 makes the maximum
		// reachable; for example, 36 and 50 roll from 36 through 50.
		return Random.Range(getLevelMinPower(), getLeveledMaxPower()+1); 
	}
	
	protected virtual void onParticleCreate(GameObject objParticle, string particleTag)
	{
	}
	
	public List<GameActor> getEnemyActorsInArea(Vector3 pos, float radius)
	{
		List<GameActor> actors = new List<GameActor>(); 
		Collider[] colliders = Physics.OverlapSphere(pos,radius); 
		foreach(Collider c in colliders)
		{
			// Colliders on child objects are resolved to the actor on their root, so one actor
			// with several colliders is added only once.
			GameActor actor = c.transform.root.GetComponent<GameActor>();
			if (actor != null)
			{
				// The filter uses the caster's weapon effect layers, so srcActor must already be
				// set by setTargetInfo.
				if (srcActor.getWeaponEffectLayerList().containsLayer(actor.gameObject.layer))
					if (!actors.Contains(actor))
						actors.Add(actor); 
			}
		}
		
		return actors; 
	}
	
	public List<GameObject> getObjectsInArea(Vector3 pos, float radius, int layerMask)
	{
		List<GameObject> bodies = new List<GameObject>(); 
		// This does no de-duplication, so each collider found adds its own GameObject.
		Collider[] colliders = Physics.OverlapSphere(pos,radius, layerMask); 
		foreach(Collider c in colliders)
		{
			bodies.Add(c.gameObject); 
		}
		
		return bodies; 
	}
	
	public virtual void onTriggerEffect(GameObject obj)
	{
	}

	public virtual void onTriggerEffectRemove(GameObject obj)
	{
	}
	
	public virtual void onTriggerEffectActor(GameActor actor)
	{
	}
	
	public virtual void onTriggerEffectActorRemove(GameActor actor)
	{
	}
	
	public virtual void initParticles(GameEffectMgr gameEffectMgr, GameActor actor)
	{
		foreach(ParticleDef pdef in this.def.listParticles)
		{
			// Particles with a delay are handed to the manager's coroutine; the rest are created
			// immediately.
			if (pdef.delay == 0) 
				createParticle(actor, pdef); 
			else
				gameEffectMgr.createParticlesDelayed(this, actor, pdef);  
		}
	}
	
	public GameObject createParticle(GameActor actor, ParticleDef particle)
	{ 
		GameObject obj = ObjectPoolMgr.instance.retrieveAutoObject(ParticleDef.RESOURCE_BASE + particle.particlePrefab); 
		// There are three placements: a named mount point on the actor's model; "none", which
		// means unparented at the actor's world pose; or null, which means a child at the actor's
		// origin.
		if (particle.attachMount != null && particle.attachMount != "none")
		{
			actor.getGameModel().mountObject(particle.attachMount, obj, GameModel.TAG_PARTICLE_EFFECT); 
		}
		else if (particle.attachMount == "none")
		{
			obj.transform.parent = null; 
			obj.transform.position = actor.myTransform.position; 
			obj.transform.rotation = actor.myTransform.rotation; 
		}
		else
		{
			obj.transform.parent = actor.myTransform; 
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity; 
		}
		
		// Every spawned object is recorded so releaseAllParticles can return it to the pool.
		this.listParticles.Add(obj); 
		
		// Give object mgr
		onParticleCreate(obj, particle.tag); 
		
		// Pre-destroy complete so that we can fade them out
		if (particle.duration > 0)
		{
			// The fade value is half the duration, or duration minus 2 s for durations over 4 s;
			// for example, 3 s gives 1.5 and 6 s gives 4.
			float fadeTime = particle.duration*0.5f; 
			if (particle.duration > 4)
				fadeTime = particle.duration - 2.0f; 
		
			ObjectPoolMgr.instance.returnObjectSaveParent(obj, particle.duration, fadeTime); 
		}
		
		return obj; 
	}
	
	protected ParticleDef getParticleDefByTag(string tagParticle)
	{
		foreach(ParticleDef pdef in this.def.listParticles)
		{
			if (pdef.tag == tagParticle)
				return pdef; 
		}
		
		// Only the first particle with the tag is used, and null comes back if none matches.
		return null; 
	}
	
	protected void releaseAllParticles()
	{
		foreach(GameObject obj in listParticles)
		{
			ObjectPoolMgr.instance.returnObjectSaveParent(obj, 2.0f, 0);
			
			Debug.Log("Returning particle: " + obj.name); 
		}
		// Clearing the list means a second call does not return the same objects again.
		listParticles.Clear(); 
	}
}
