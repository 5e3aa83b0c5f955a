/*
 * Detonates an explosive projectile when it strikes world geometry or an actor on the owner's
 * weapon effect layers. processHit decides whether to explode and where to place the projectile.
 * It then starts createExplosion as a coroutine. That coroutine spawns the effect and shoves
 * physics bodies in range. It knocks down and hits each affected actor, damages world targets a
 * frame later, and releases ragdolls after 0.3 seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameTriggerProjectileExplosive : GameTriggerProjectile
{
	protected override void processHit(Collider other, Vector3 hitPos)
	{
		// Without an owner there is no layer list to test hits against, so the hit is ignored.
		if (actorOwner == null)
		{
			return;
		}

		if (other.gameObject == actorOwner.gameObject)
		{
			// skip self
			return;
		}

		GameActor actorHit = null;

		bool bExplode = false;
		print ("projectile " + gameObject.name + " hit: " + other.gameObject.name + " root object: "
		      + ObjectPoolMgr.findRootObject(other.gameObject).name);
	    if (other.gameObject.layer == MyGameMgr.LAYER_WORLD ||
	        other.gameObject.layer == MyGameMgr.LAYER_WORLD_OBJECT)
	    {
	        bExplode = true;
	        // move projectile to surface of object 
            Vector3 moveDir = collider.bounds.center - myTransform.position;            
	        // moveDir is the offset from the projectile's pivot to its collider centre, so
	        // subtracting it puts the collider centre on the hit point, e.g. hitPos (5,0,0) with
	        // offset (0.5,0,0) gives (4.5,0,0).
	        myTransform.position = hitPos - moveDir;
	    }
	    else
		{
			// find the actor owning the colliding object
			actorHit = other.transform.root.gameObject.GetComponent<GameActor> ();

		}

		if (actorHit != null)
		{
		    // Catches child colliders of the owner, which the earlier self check misses because it
		    // only compares the hit object itself.
		    if (actorHit == actorOwner)
		    {
		        bExplode = false;
		    }

		    else if (actorOwner.getWeaponEffectLayerList().containsLayer(actorHit.gameObject.layer))
		    {
				bExplode = true;				

				myTransform.position = hitPos;
			}
		}

		if (bExplode)
		{
			StartCoroutine (createExplosion ());
		}
	}

	protected IEnumerator createExplosion()
	{

		List<GameActor> listActors = new List<GameActor> ();

		if (weapon.getHitWorldPoolName () != null) {
			weapon.createHitEffect (weapon.getHitWorldPoolName (), myTransform.position, 1.0f);
		}


		// The weapon's range doubles as the blast radius.
		float damageRadius = weapon.getItemDefWeapon().range;
		Collider[] cols = Physics.OverlapSphere(myTransform.position, damageRadius);
		for (int i = 0; i < cols.Length; i++) {
			if (cols[i].gameObject.layer == MyGameMgr.LAYER_WORLD ||
                cols[i].gameObject.layer == MyGameMgr.LAYER_WORLD_OBJECT)
            {				
                // push loose physics objects

                Vector3 forcePos = cols[i].ClosestPointOnBounds(myTransform.position);
                if(cols[i].gameObject.rigidbody != null)
                {
                    if(cols[i].gameObject.rigidbody.isKinematic && cols[i].gameObject.rigidbody.tag == MyGameMgr.TAG_WAKE_ON_FORCE)
                    {
                        cols[i].gameObject.rigidbody.isKinematic = false;
                    }

                    if(!cols[i].gameObject.rigidbody.isKinematic) 
                    {
                        // The impulse follows the projectile's own velocity scaled by 0.1, not the
                        // direction away from the blast.
                        cols[i].gameObject.rigidbody.AddForceAtPosition(rigidbody.velocity * 0.1f, forcePos, ForceMode.Impulse);
                    }
                }

                weapon.createHitEffect(forcePos, 2.0f);
					
			}
            else
            {
                GameActor actorHit = cols[i].transform.root.gameObject.GetComponent<GameActor>();
                // An actor with several colliders appears once per collider, so the list keeps one
                // entry per actor.
                if (actorHit != null && actorOwner.getWeaponEffectLayerList().
                    containsLayer(actorHit.gameObject.layer) && !listActors.Contains(actorHit))
                {
                    listActors.Add(actorHit);
                }
            }

		}

		foreach (GameActor actor in listActors) {

			Vector3 scratchDiff = actor.myTransform.position - myTransform.position;
			// Zero distance is skipped to avoid dividing by zero and normalising a zero vector.
			if (scratchDiff.magnitude > 0.0f) {
				// Power falls off with distance: 2 units gives 5, 0.5 gives 20 clamped to 15, and
				// 5 gives 2 raised to 3.
				float explosionPower = Mathf.Clamp (10.0f / scratchDiff.magnitude, 3.0f, 15.0f);
				actor.applyForce (scratchDiff.normalized, explosionPower);
				print ("apply force to : " + gameObject.name);
			}

			actor.moveY = 4.0f;
			if (!actor.isDead ()) {
				actor.setRagdoll (true);

				actor.setKnockdownTime(Time.time - 1.5f);
				weapon.onHit (actor, actor.myTransform.position);
			}
		}

		// reset before wait
		resetProjectile(1.0f);

		// Waits one frame after the reset before world targets take damage.
		yield return null;

        // apply damage on targets
        for (int i = 0; i < cols.Length; i++)
        {
            WorldTarget worldTarget = cols[i].gameObject.GetComponent<WorldTarget>();
            if (worldTarget != null)
            {                
                worldTarget.onHit(myTransform.position, weapon.getItemDefWeapon().damageType);
            }
        }

		yield return new WaitForSeconds (0.3f);

		foreach (GameActor actor in listActors) {

			// Only actors still alive and ragdolled are stood back up.
			if (!actor.isDead () && actor.isRagdoll()) {
				actor.setRagdoll (false, 0.3f);				
			}
		}

	}
}
