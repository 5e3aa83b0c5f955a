/*
 * Channelled spray. Trigger callbacks keep the sets of actors and world targets inside the spray
 * current. Once a second, if anything is inside, actors take leveled damage plus a push along the
 * caster's forward, and world targets take a fire hit. Each tick the mana cost grows with the
 * square of the time since activation. When a tick can't be paid, mana is set to zero and the
 * manager removes the effect. onDeactivate releases the particles and empties both target lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class SprayAttack : GameEffect
{
	/// <summary>
	/// The activation time is used by payCostTick to scale the per-tick cost.
	/// </summary>
	protected float timeActivated;
	
	/// <summary>
	/// This holds the trigger from the most recently created particle, or null if that particle had
	/// none, and is used for hit visuals.
	/// </summary>
	protected GameEffectSprayTrigger spray; 
	
	protected List<GameActor> listTargets = new List<GameActor>(); 
	protected List<WorldTarget> listWorldTargets = new List<WorldTarget>(); 
	
	public override bool onActivate()
	{
		createTimer(srcActor, 1); 
		timeActivated = Time.time; 
		
		return true; 
	}
	
	public override bool onFrame()
	{
		if (timerEffect.isReady())
		{
			// The timer resets only after a hit, so the first contact after an idle stretch fires
			// on the next frame.
			if (listTargets.Count > 0 || listWorldTargets.Count > 0)
			{
				foreach(GameActor actor in listTargets)
				{
					actor.onHitAbility(srcActor, -getLeveledPowerRandom(), 5.0f); 

					// Force
					Vector3 dir = srcActor.myTransform.forward; 
					dir.Normalize(); 
					actor.applyForce(dir, 5); 

					if (spray != null)
						spray.createHitEffect(actor.myTransform, spray.collider.ClosestPointOnBounds(actor.myTransform.position + Vector3.up), 2.0f); 
				}
				
				foreach(WorldTarget wt in listWorldTargets)
				{
					// The fire hit lands on the target's collider at the point nearest 1.5 units
					// above the caster.
					wt.onHit(wt.collider.ClosestPointOnBounds(srcActor.myTransform.position + Vector3.up*1.5f), ItemDef.DamageType.FIRE); 
					if (spray != null)
						spray.createHitEffect(wt.transform, wt.collider.ClosestPointOnBounds(spray.transform.position), 2.0f); 
				}
				
				timerEffect.reset();
			}
		}
		
		// This always returns true, so only a failed tick cost or a manager clear ends the spray.
		return true; 
	}
	
	public override bool payCostActivate()
	{
		if (srcActor.payManaCost(srcActor.getManaCost(5)))
		{
			srcActor.recordAttackTime(); 
			return true; 
		}
		else
		{
			return false; 
		}
	}
	
	public override bool payCostTick()
	{
		// The cost passed is 2·t² for t seconds since activation; for example, 1 s gives 2 and 3 s
		// gives 18.
		float factor = Time.time - timeActivated; 
		
		if (srcActor.payManaCost(srcActor.getManaCost(factor*factor*2.0f)))
		{
			srcActor.recordAttackTime(); 
			return true; 
		}
		else
		{
			// Mana is drained to zero on failure, and the false return makes the manager remove
			// the effect.
			srcActor.setCurrentMana(0); 
			return false; 
		}
	}
	
	
	public override void onDeactivate()
	{
		Debug.Log("onDeactivate Spray Attack"); 
		releaseAllParticles(); 
		listWorldTargets.Clear(); 
		listTargets.Clear(); 
	
		// Duration remaining
		timerEffect.setMinDelayFromNow(2.0f); 
	}
	
	
	protected override void onParticleCreate(GameObject objParticle, string particleTag)
	{
		// Each created particle overwrites spray, so hit effects use the last one created.
		spray = objParticle.GetComponent<GameEffectSprayTrigger>(); 
		if (spray != null)
		{
			spray.configure(srcActor, this); 
			spray.onActivate(); 
		}
		
		Debug.Log("particle count: " + listParticles.Count); 
	}

	public override void onTriggerEffectActor(GameActor actor)
	{
		// Triggers may report the same actor more than once, so the list is kept free of
		// duplicates.
		if (!listTargets.Contains(actor))
			listTargets.Add(actor); 
	}
	
	public override void onTriggerEffectActorRemove(GameActor actor)
	{
		listTargets.Remove(actor); 
	}
	
	public override void onTriggerEffect(GameObject obj)
	{
		WorldTarget wt = obj.GetComponent<WorldTarget>(); 
		if (wt != null)
			if (!listWorldTargets.Contains(wt))
				listWorldTargets.Add(wt);
	}
	
	public override void onTriggerEffectRemove(GameObject obj)
	{
		WorldTarget wt = obj.GetComponent<WorldTarget>(); 
		if (wt != null)
			listWorldTargets.Remove(wt);
	}
}
