using UnityEngine;

/// <summary>
/// Variant whose projectile is loaded as soon as the weapon is equipped and reloaded after each
/// shot, with no ready animation.
/// </summary>
public class ActorWeaponRangePreloaded : ActorWeaponRange {
		
	public ActorWeaponRangePreloaded() {
	}

	//===================================
	// ActorWeapon methods
	//===================================
	// Called when weapon is equipped
	public override void configure( GameActor actorOwner ) {
		
		actor = actorOwner;
		
		createPools();
	
		// Configure the animation layers, no need for 'ready' because projectile is already ready
		if ( animation != null ) {
			if ( animation[GameModel.ANIM_IDLE] != null ) {
				animation[GameModel.ANIM_IDLE].layer = 0;
				animation[GameModel.ANIM_IDLE].wrapMode = WrapMode.Loop;
			}
			if ( animation[animNameShoot] != null ) {
				animation[animNameShoot].layer = 1;
				animation[animNameShoot].wrapMode = WrapMode.Once;
			}			
		}
		
		// Set weapon to 'ready' state
		if ( animation != null && animation[GameModel.ANIM_IDLE] != null ) {
			animation.CrossFade( GameModel.ANIM_IDLE );
			animation.clip = animation.GetClip( GameModel.ANIM_IDLE );
			animation.Play();
			// Idle is started at one second into the clip so the weapon appears in its loaded pose
			// at once.
			animation[GameModel.ANIM_IDLE].time = 1.0f;
			animation.Blend( GameModel.ANIM_IDLE, 1.0f );
		}

		ensureProjectile();
	}
	
	/// <summary>
	/// Creates a new projectile when there is none or the previous one was deactivated, for
	/// instance after returning to its pool.
	/// </summary>
	protected void ensureProjectile() {
		if ( objProjectile == null ) {
			print ( "objProjectile is null, create" );
			createProjectile();
		}
		else if ( !objProjectile.active ) {
			print ( "objProjectile is not active, create" );
			createProjectile();
		}
		
		if ( projectile == null ) {
			print ( "projectile is null still" );
		}
		
		
	}
		
	// Called when weapon is prepared. Usually comes before time consuming actions like drawing back, charging up, etc.
	public override void onReady() {
	
		// The projectile should already be created, but x-check that it is created anyway
		ensureProjectile();
		// Set weapon to 'ready' state
		if ( animation != null && animation[GameModel.ANIM_IDLE] != null ) {
			animation.CrossFade( GameModel.ANIM_IDLE );			
		}		
	}
		
	// Called when no longer preparing to fire
	public override void onRelease() {
		
		// A fresh projectile is ensured here in case it was never readied, so firing always has
		// something to release.
		ensureProjectile();

		// Release projectile
		projectile.onFire( this, objProjectile );
	
		// Play 'shoot' animation
		if ( animation != null ) {
			if ( animation[animNameShoot] != null ) {
				animation.CrossFade( animNameShoot, 0.05f );
			}
		}
		
		// Create muzzle flash
		if ( shootEffectPrefab != null ) {
			GameObject objShootEffect = ObjectPoolMgr.instance.retrieveObject( shootEffectPrefab.name );
			objShootEffect.transform.position = tShootEffect.position;
			objShootEffect.transform.rotation = tShootEffect.rotation;
			ObjectPoolMgr.instance.returnObject( objShootEffect, 1.0f, 0.5f );
		}
		
		//----------------
		// Sound
		//----------------
		if ( audio != null && soundReady != null ) {
			audio.clip = soundReady;
			audio.Play( GameUtil.getAudioDelay( soundReadyDelay ) );
		}
				
		// Don't reuse the projectile
		objProjectile = null;
		projectile = null;

		// Prepare for the next time fired
		onActivateWeapon();
		
	}
	
	/// <summary>
	/// Overrides the base reset so the loaded projectile is kept as it is.
	/// </summary>
	public override void onReset() {
		// Do nothing
	}
	
}
