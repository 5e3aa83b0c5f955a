/*
 * Instant melee ability. It requires a melee weapon and getManaCost(4), hands itself to a living
 * player's onPowerAttack and returns false, so the manager only creates its particles. A particle
 * tagged "Ravensword" appears only when the player has that weapon equipped. It is detached and
 * configured as a ground projectile trigger whose hits deal 200 damage credited to the player.
 */
using UnityEngine;

public class PowerAttack : GameEffect
{
	public override bool onActivate()
	{
		if (!srcActor.isDead() && srcActor.isPlayer())
		{
			srcActor.asPlayer().onPowerAttack(this); 
		}
		
		return false; 
	}
	
	public override bool payCostActivate()
	{
		if (!srcActor.hasMeleeWeaponEquipped())
		{
			if (srcActor.isPlayer())
				GameEventLog.instance.onGameEvent("You need a melee weapon."); 
			// The weapon check comes before the mana payment, so a refused activation spends
			// nothing.
			return false; 
		}
	
		return srcActor.payManaCost(srcActor.getManaCost(4));  
	}
	
	public override void initParticles(GameEffectMgr effectMgr, GameActor actor)
	{
		Debug.Log("Creating particles for power attack!!!!!!!!!!!"); 
	
		// Need special handling for Ravensword
		foreach(ParticleDef pdef in def.listParticles)
		{
			// A "Ravensword" particle is skipped entirely for non-players or when that weapon
			// isn't equipped.
			if (pdef.tag == "Ravensword")
			{
				if (actor.isPlayer() && actor.asPlayer().hasRavenswordEquipped())
				{
					if (pdef.delay == 0) 
						createParticle(actor, pdef); 
					else
						effectMgr.createParticlesDelayed(this, actor, pdef);  
				}
			}
			else
			{
				if (pdef.delay == 0) 
					createParticle(actor, pdef); 
				else
					effectMgr.createParticlesDelayed(this, actor, pdef);  
			}
		}
	}
	
	protected override void onParticleCreate(GameObject objParticle, string particleTag)
	{
		if (particleTag == "Ravensword")
		{
			// Detaching the particle lets the ground projectile travel independently of the actor.
			objParticle.transform.parent = null; 
			GameEffectProjectileGroundTrigger ept = objParticle.GetComponent<GameEffectProjectileGroundTrigger>(); 
			ept.configure(GameActorPlayer.instance, this); 
			ept.onActivate(); 
		}
	}
	
	public override void onTriggerEffectActor(GameActor actor)
	{
		// The damage is fixed and ignores effectLevel and the power scaling.
		actor.applyHealthChange(-200, GameActorPlayer.instance); 
	}
}
