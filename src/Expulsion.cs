/*
 * Gathers enemy actors and world-layer colliders in a 4-unit sphere centred 2 units in front of
 * the caster, then waits 0.3 s. When the timer is ready, onFrame calls applyEffect and returns
 * false. applyEffect knocks living, force-receiving actors into ragdoll away from the caster and
 * gives loose rigidbodies an impulse. The false return makes the manager remove the effect, which
 * calls onDeactivate; that lifts ragdoll from surviving targets and returns the particles.
 * Activation costs getManaCost(10), which is paid before onActivate runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Expulsion : GameEffect
{
	protected Vector3 dir; 
	List<GameActor> listTargetActors = new List<GameActor>(); 
	List<GameObject> listBodies = new List<GameObject>(); 
	GameEffectSprayTrigger spray; 
	
	public override bool onActivate()
	{
		listTargetActors = getEnemyActorsInArea(srcActor.myTransform.position + srcActor.myTransform.forward*2.0f, 4.0f); 
		listBodies = getObjectsInArea(srcActor.myTransform.position + srcActor.myTransform.forward*2.0f, 4.0f, MyGameMgr.layerMaskWorld); 
	
	
		createTimer(srcActor, 0.3f); 
		// Resetting here starts the 0.3 s wait from the moment of activation.
		this.timerEffect.reset();
		return true; 
	}
	
	public override bool payCostActivate()
	{
		return srcActor.payManaCost(srcActor.getManaCost(10));  
	}
	
	protected override void onParticleCreate(GameObject objParticle, string particleTag)
	{
	}	
	public override void onDeactivate()
	{
		foreach (GameActor target in listTargetActors)
		{
			// Only targets that are still alive and still in ragdoll are stood back up; dead ones
			// keep their ragdoll.
			if (!target.isDead() && target.isRagdoll())
				target.setRagdoll(false, 0.5f); 
		}
		
		releaseAllParticles(); 
	}
	
	public override bool onFrame()
	{
		if (timerEffect.isReady())
		{
			applyEffect(); 
			return false; 
		}
	
		return true; 
	}
	
	protected void applyEffect()
	{
		foreach (GameActor target in listTargetActors)
		{
			if (target.isDead())
				continue;
			
			if (!target.canReceiveForce)
				continue; 
			
			// Apply knockback effect to force it into ragdoll
			target.setRagdoll(true); 
			if (target.getStateMgr() != null)
				target.getStateMgr().onHit(srcActor, 0); 

			// The push direction runs from caster to target, and a target at the caster's exact
			// position has zero length, so it skips the force.
			dir = target.myTransform.position - srcActor.myTransform.position; 
			if (dir.magnitude > 0)
			{
				dir.Normalize(); 
				target.applyForce(dir, 15); 
				
				Debug.Log("Applying expulsion to : " + target.name); 
			}
			
			// The upward motion and knockdown time are set even when no directional force was
			// applied.
			target.moveY = 6; 
			target.setKnockdownTime(Time.time); 
		}
		
		// Now set the same thing in motion for any environmental objects
		foreach (GameObject body in listBodies)
		{
			if (body.rigidbody == null)
				continue;
			if (body.rigidbody.isKinematic)
				continue; 
			
			dir = body.transform.position - srcActor.myTransform.position; 
			if (dir.magnitude > 0)
			{
				dir = dir / dir.magnitude; 
				// After normalising, y is overwritten, so the vector is no longer unit length; for
				// example (1,0,0) becomes (1,0.3,0) and the impulse becomes (25,7.5,0).
				dir.y = 0.3f; 
				body.rigidbody.AddForce(dir * 25, ForceMode.Impulse); 
			}
		}
	}
}
