/*
 * ProjectileAttack stays listed, because it and its inherited hooks return true. Each projectile
 * trigger on its particles is configured to report hits back to it, and those hits deal leveled
 * random damage. ProjectileAttackIce costs getManaCost(4) and is instant, but its particles still
 * spawn. Its hit actors take leveled damage, and world targets take an ice hit.
 */
using UnityEngine;

public class ProjectileAttack : GameEffect
{
	public override bool onActivate()
	{
		return true; 
	}
	
	protected override void onParticleCreate(GameObject objParticle, string particleTag)
	{
		GameEffectProjectileTrigger ept = objParticle.GetComponent<GameEffectProjectileTrigger>(); 
		if (ept != null)
		{
			ept.configure(srcActor, this); 
			// The trigger is configured before it is activated, so its first report already knows
			// its caster and effect.
			ept.onActivate(); 
		}
	}
	
	public override void onTriggerEffectActor(GameActor actor)
	{
		actor.onHitAbility(srcActor, -getLeveledPowerRandom(), 5.0f); 
	}
	
	public override void onTriggerEffect(GameObject obj)
	{
	}
}

public class ProjectileAttackIce : GameEffect
{
	public override bool onActivate()
	{
		return false; 
	}
	
	protected override void onParticleCreate(GameObject objParticle, string particleTag)
	{
		GameEffectProjectileTriggerIce ept = objParticle.GetComponent<GameEffectProjectileTriggerIce>(); 
		if (ept != null)
		{
			ept.configure(srcActor, this); 
			ept.onActivate(); 
		}
	}
	
	public override bool payCostActivate()
	{
		return srcActor.payManaCost(srcActor.getManaCost(4));  
	}
	
	public override void onTriggerEffectActor(GameActor actor)
	{
		actor.applyHealthChange(-getLeveledPowerRandom(), srcActor); 
	}
	
	public override void onTriggerEffect(GameObject obj)
	{
		WorldTarget wt = obj.GetComponent<WorldTarget>(); 
		if (wt != null)
			wt.onHit(obj.collider.ClosestPointOnBounds(srcActor.myTransform.position + Vector3.up), ItemDef.DamageType.ICE); 
	}
}
