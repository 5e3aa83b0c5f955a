/*
 * When the player casts it, this effect picks up to three enemy-layer NPCs within 10 units and
 * marks only them for damage. After the caster's own particles appear, an "enemy"-tagged particle
 * is scheduled over each target, 0.3 s apart. Each particle hands its spray trigger back to this
 * effect and shakes the camera. Targets are chosen in onActivate and read in initParticles and
 * onTriggerEffectActor, so activation must come first, as GameEffectMgr.addGameEffect does.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaAttack : GameEffect
{
	List<GameActor> listTargets = new List<GameActor>(); 

	public override bool onActivate()
	{
		int maxTargets = 3; 
		float maxDist = 10; 

		// The same instance can be activated again, so old targets are cleared first and don't
		// pile up across casts.
		listTargets.Clear(); 
		
		// Only for player right now
		if (this.srcActor.isPlayer())
		{
			// Targets are taken in the order of listAllNpc, not by distance, and the loop keeps
			// scanning after three without adding more.
			foreach(GameActorNpc npc in GameActorNpc.listAllNpc)
			{
				if (npc.gameObject.layer == MyGameMgr.LAYER_ENEMY)
				{
					if (Vector3.Distance(npc.myTransform.position, srcActor.myTransform.position) < maxDist)
					{
						if (listTargets.Count < maxTargets)
							listTargets.Add(npc); 
					}
				}
			}
		}
		
		return true; 
	}
	
	public override void initParticles(GameEffectMgr effectMgr, GameActor actor)
	{
		foreach(ParticleDef pdef in this.def.listParticles)
		{
			// Particles other than "enemy" ones are created at once on the caster, and their delay
			// field is not used.
			if (pdef.tag != "enemy")
				createParticle(srcActor, pdef); 
		}
		
		int tnum = 0;
		float delayPer = 0.3f; 
		foreach(GameActor target in listTargets)
		{
			// Each target gets its own staggered callback, for example at 0, 0.3 and 0.6 s for
			// three targets.
			MyGameMgr.getInstance().invokeCallbackGameObject(tnum*delayPer, new CallbackGameObject(particleCallback), target.gameObject); 
			tnum++; 
		}
	}
	
	public void particleCallback(GameObject objTarget)
	{
		GameObject objP = this.createParticle(objTarget.GetComponent<GameActor>(), this.getParticleDefByTag("enemy")); 
		// The particle is lifted 2 units above the target and detached, so it stays where it was
		// placed rather than following the target.
		objP.transform.position = objTarget.transform.position + Vector3.up*2.0f; 
		objP.transform.parent = null; 
	}
	
	protected override void onParticleCreate(GameObject objParticle, string particleTag)
	{
		GameEffectSprayTrigger spt = objParticle.GetComponent<GameEffectSprayTrigger>(); 
		if (spt != null)
		{
			spt.configure(srcActor, this); 
			spt.onActivate(); 
		}
		
		CameraMgr.instance.shakeCamera(objParticle.transform.position, 0.5f, 0.3f); 
	}
	
	public override void onTriggerEffectActor(GameActor actor)
	{
		// An actor touched by the spray but not chosen at activation takes no damage.
		if (listTargets.Contains(actor))
		{
			actor.onHitAbility(srcActor, -getLeveledPowerRandom(), 5); 
			
			actor.onKnockdown(5); 
		}
	}
}
