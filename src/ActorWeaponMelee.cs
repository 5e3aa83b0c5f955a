using UnityEngine;

/// <summary>
/// Melee weapon: plays a swing sound, shows its trail for a fixed window and spawns pooled hit
/// effects where it strikes.
/// </summary>
public class ActorWeaponMelee : ActorWeapon {
	protected TrailRenderer trail;
	protected string tmpHitPoolName;
	
	public ActorWeaponMelee() {
	}
	private void Awake() {
		
		myTransform = transform;
	}

	//===================================
	// ActorWeapon methods
	//===================================
	
	public override WeaponType getWeaponType() {
		return WeaponType.MELEE;
	}
	
	// Called when weapon is equipped
	public override void configure( GameActor actorOwner ) {
		
		actor = actorOwner;
		
		// Trail may be absent; onSwing then skips both the sound and the trail timers.
		trail = (TrailRenderer)GetComponentInChildren( typeof(TrailRenderer) );
		
		// Pools are keyed by prefab name, so weapons sharing a prefab share one pool of four that
		// grows on demand.
		if ( hitEffectPrefab != null ) {
			// Create it on start.
			// Size the object pool according to what is currently supported.
			ObjectPool hitEffectPool = ObjectPoolMgr.instance.createObjectPool( hitEffectPrefab.name, hitEffectPrefab, 4 );
			hitEffectPool.autoExpand = true;
			hitEffectPool.reset();
		}
		if ( hitWorldPrefab != null ) {
			// Create it on start.
			// Size the object pool according to what is currently supported.
			ObjectPool hitEffectPool = ObjectPoolMgr.instance.createObjectPool( hitWorldPrefab.name, hitWorldPrefab, 4 );
			hitEffectPool.autoExpand = true;
			hitEffectPool.reset();
		}
		
	}
	
	// Called when just before an attack, normally you would play an animation
	public override void onSwing() {
		
		// Start the trail
		if ( trail != null ) {
			if ( audio != null ) {
				audio.Play();
			}
			
			// Allow some time to start the trail and extend it the same amount as the attack duration. This way it only appears on the 
			// beginHit/hit/finishHit time of the attack.
			Invoke( "startTrail", 0.2f );
			// The trail shows only between 0.2 and 0.4 seconds after the swing starts, matching
			// the hit window of the attack.
			Invoke( "stopTrail", 0.4f );
			
		}
	}
	
	// Called if the weapon has hit someone. Be sure to call actorHit.onHit(this) from here to apply damage to
	// the actor.
	public override void onHit( GameActor actorHit, Vector3 hitPos ) {
			
		if ( actorHit != null ) {
			actorHit.onHit( this );
		}
		
		// If hit an actor then create the hit effect defined in the weapon, 
		// otherwise if we hit a world object create the world hit effect, or
		// otherwise show no effect
		if ( actorHit != null ) {
			// An actor hit takes priority over the world effect, and only actor hits activate the
			// weapon.
			tmpHitPoolName = getHitEffectPoolName();
			onActivateWeapon();
		}
		else if ( hitWorldPrefab != null ) {
			tmpHitPoolName = hitWorldPrefab.name;
		}
		else {
			tmpHitPoolName = null;
		}

		// With no actor hit and no world prefab nothing is spawned.
		if ( tmpHitPoolName != null ) {
			GameObject objHitEffect = ObjectPoolMgr.instance.retrieveObject( tmpHitPoolName );
			objHitEffect.transform.position = hitPos;
			// Each effect goes back to its pool after two seconds, so rapid hits rely on
			// autoExpand.
			ObjectPoolMgr.instance.returnObject( objHitEffect, 2.0f );
		}

	}

	//===================================
	// Custom methods
	//===================================
	public void startTrail() {
		// A trail time of zero hides the trail and one second shows it, so these two calls switch
		// it on and off.
		trail.time = 1.0f;	
	}

	public void stopTrail() {
		trail.time = 0.0f;
	}
			
}
